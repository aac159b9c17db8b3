/*
 * Adds UpdateAction, matching IRoleActionItemDal's, to the RoleActionItemEntity Bll.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IBLL
{
    public interface IRoleActionItemBll : IBaseBll<RoleActionItemEntity, int>
    {
        void UpdateAction(RoleActionItemEntity entity);
    }
}
