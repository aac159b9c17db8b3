/*
 * Declares the int-keyed UserEntity Dal, adding nothing to IBaseDal.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IDAL
{
    public interface IUserDal : IBaseDal<UserEntity, int>
    {
    }
}
