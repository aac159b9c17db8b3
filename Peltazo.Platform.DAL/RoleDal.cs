/*
 * Data access for RoleEntity keyed by int. An Update call made through the interface merges the
 * entity into the session, while a call on the class type still runs BaseDal.Update.
 */
using Peltazo.Platform.Entities;
using Peltazo.Platform.IDAL;
using NHibernate;

namespace Peltazo.Platform.DAL
{
    public class RoleDal : BaseDal<RoleEntity, int>, IRoleDal
    {
        #region IBaseDal<RoleEntity,int> 成员

        /// <summary>
        /// 修改实体
        /// </summary>
        /// <param name="entity"></param>
        void IBaseDal<RoleEntity, int>.Update(RoleEntity entity)
        {
            this.Session.Merge<RoleEntity>(entity);
        }

        #endregion
    }
}
