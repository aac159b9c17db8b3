/*
 * Declares the int-keyed RoleEntity Dal, adding nothing to IBaseDal.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IDAL
{
    public interface IRoleDal : IBaseDal<RoleEntity, int>
    {
    }
}
