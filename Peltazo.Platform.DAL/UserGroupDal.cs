/*
 * Data access for UserGroupEntity keyed by int; an update made through the interface merges the
 * entity into the current session.
 */
using Peltazo.Platform.Entities;
using Peltazo.Platform.IDAL;

namespace Peltazo.Platform.DAL
{
    public class UserGroupDal : BaseDal<UserGroupEntity, int>, IUserGroupDal
    {
        #region IBaseDal<UserGroupEntity,int> 成员

        void IBaseDal<UserGroupEntity, int>.Update(UserGroupEntity entity)
        {
            this.Session.Merge<UserGroupEntity>(entity);
        }

        #endregion
    }
}
