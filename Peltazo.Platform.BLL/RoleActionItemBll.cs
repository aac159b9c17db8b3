/*
 * Passes role-to-action-item updates straight to the data layer's UpdateAction; BaseDal must
 * implement IRoleActionItemDal, because otherwise the as-cast yields null.
 */
using Peltazo.Platform.IBLL;
using Peltazo.Platform.IDAL;
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.BLL
{
    public class RoleActionItemBll : BaseBll<RoleActionItemEntity, int>, IRoleActionItemBll
    {
        /// <summary>
        /// 更新或修改
        /// </summary>
        /// <param name="entity"></param>
        public void UpdateAction(RoleActionItemEntity entity)
        {
            (this.BaseDal as IRoleActionItemDal).UpdateAction(entity);
        }
    }
}
