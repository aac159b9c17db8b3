/*
 * Declares the int-keyed UserGroupEntity Dal, adding nothing to IBaseDal.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IDAL
{
    public interface IUserGroupDal : IBaseDal<UserGroupEntity, int>
    {
    }
}
