/*
 * Adds nothing to IBaseBll; it gives BllFactory a string-keyed SystemSettingEntity interface to
 * proxy.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IBLL
{
    public interface ISystemSettingBll : IBaseBll<SystemSettingEntity, string>
    {
    }
}
