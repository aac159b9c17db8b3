using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;

namespace Peltazo.Platform.BLL
{
    /// <summary>
    /// SystemLog业务逻辑实现类
    /// </summary>
    public class SystemLogBll : BaseBll<SystemLogEntity, string>, ISystemLogBll
    {
        #region 扩展方法
        #endregion
    }
}
