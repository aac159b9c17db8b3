/*
 * Declares the int-keyed ConfigEntity Dal, adding nothing to IBaseDal.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IDAL
{
    public interface IConfigDal : IBaseDal<ConfigEntity, int>
    {
    }
}
