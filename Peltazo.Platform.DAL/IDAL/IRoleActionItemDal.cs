/*
 * Adds UpdateAction to the int-keyed RoleActionItemEntity Dal.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IDAL
{
    public interface IRoleActionItemDal : IBaseDal<RoleActionItemEntity, int>
    {
        void UpdateAction(RoleActionItemEntity entity);
    }
}
