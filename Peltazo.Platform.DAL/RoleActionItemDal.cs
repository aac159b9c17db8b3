/*
 * Data access for RoleActionItemEntity keyed by int. UpdateAction, reached only through
 * IRoleActionItemDal, merges the entity's state into the current session.
 */
using Peltazo.Platform.Entities;
using Peltazo.Platform.IDAL;
using NHibernate;

namespace Peltazo.Platform.DAL
{
    public class RoleActionItemDal : BaseDal<RoleActionItemEntity, int>, IRoleActionItemDal
    {
        #region IRoleActionItemDal 成员

        void IRoleActionItemDal.UpdateAction(RoleActionItemEntity entity)
        {
            this.Session.Merge<RoleActionItemEntity>(entity);
        }

        #endregion
    }
}
