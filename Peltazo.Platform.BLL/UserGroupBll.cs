using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;

namespace Peltazo.Platform.BLL
{
    /// <summary>
    /// UserGroup业务逻辑实现类
    /// </summary>
    public class UserGroupBll : BaseBll<UserGroupEntity, int>, IUserGroupBll
    {
        #region 自定义方法
        #endregion
    }
}
