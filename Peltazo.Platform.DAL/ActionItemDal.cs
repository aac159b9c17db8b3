/*
 * Data access for ActionItemEntity keyed by int; an update made through the interface merges the
 * entity into the current session.
 */
using Peltazo.Platform.Entities;
using Peltazo.Platform.IDAL;

namespace Peltazo.Platform.DAL
{
    public class ActionItemDal : BaseDal<ActionItemEntity, int>, IActionItemDal
    {
        #region IBaseDal<ActionItemEntity,int> 成员

        void IBaseDal<ActionItemEntity, int>.Update(ActionItemEntity entity)
        {
            this.Session.Merge<ActionItemEntity>(entity);
        }
        #endregion
    }
}
