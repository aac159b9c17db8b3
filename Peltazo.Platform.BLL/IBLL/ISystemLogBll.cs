/*
 * Adds nothing to IBaseBll; it gives BllFactory a string-keyed SystemLogEntity interface to proxy.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IBLL
{
    public interface ISystemLogBll : IBaseBll<SystemLogEntity, string>
    {
    }
}
