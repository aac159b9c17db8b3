/*
 * Data access for SystemSettingEntity with string keys, using only inherited BaseDal operations.
 */
using Peltazo.Platform.Entities;
using Peltazo.Platform.IDAL;

namespace Peltazo.Platform.DAL
{
    public class SystemSettingDal : BaseDal<SystemSettingEntity, string>, ISystemSettingDal
    {
    }
}
