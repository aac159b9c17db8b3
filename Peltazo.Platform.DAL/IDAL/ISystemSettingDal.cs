/*
 * Declares the string-keyed SystemSettingEntity Dal, adding nothing to IBaseDal.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IDAL
{
    public interface ISystemSettingDal : IBaseDal<SystemSettingEntity, string>
    {
    }
}
