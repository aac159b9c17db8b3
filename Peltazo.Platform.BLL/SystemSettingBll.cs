using Peltazo.Platform.IDAL;
using Peltazo.Platform.IBLL;
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.BLL
{
    /// <summary>
    /// 系统基本设置
    /// </summary>
    public class SystemSettingBll : BaseBll<SystemSettingEntity, string>, ISystemSettingBll
    {

    }
}
