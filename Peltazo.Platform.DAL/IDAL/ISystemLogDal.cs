/*
 * Declares the string-keyed SystemLogEntity Dal, adding nothing to IBaseDal.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IDAL
{
    public interface ISystemLogDal : IBaseDal<SystemLogEntity, string>
    {
    }
}
