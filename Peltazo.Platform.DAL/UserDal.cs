/*
 * Data access for UserEntity keyed by int. Calls made through the interface replace two inherited
 * behaviours. Update merges detached state into the session. The paging query with a separate
 * count clears the session after listing, so the returned users come back detached.
 */
using System.Collections.Generic;
using Peltazo.Platform.Entities;
using Peltazo.Platform.IDAL;
using NHibernate;
using System.Collections;
using NHibernate.Criterion;

namespace Peltazo.Platform.DAL
{
    public class UserDal : BaseDal<UserEntity, int>, IUserDal
    {

        #region IBaseDal<UserEntity,int> 成员

        /// <summary>
        /// 修改实体
        /// </summary>
        /// <param name="entity"></param>
        void IBaseDal<UserEntity, int>.Update(UserEntity entity)
        {
            this.Session.Merge<UserEntity>(entity);
        }
        #endregion

        #region IBaseDal<UserEntity,int> 成员


        IList IBaseDal<UserEntity, int>.FindAll(string countItem, string query, string queryCount, int first, int max, out int count, List<QuerySetHelper> list)
        {
            IQuery iCountQuery = this.Session.CreateQuery("select count(" + countItem + ") " + queryCount);
            SetQueryString(ref iCountQuery, list);
            count = (int)iCountQuery.UniqueResult<long>();
            IQuery iQuery = this.Session.CreateQuery(query);
            SetQueryString(ref iQuery, list);
            IList result = iQuery.SetFirstResult((first - 1) * max).SetMaxResults(max).List();
            // Clear detaches every entity the session tracks, not only these results, and drops
            // any of their changes that have not yet been flushed.
            this.Session.Clear();
            return result;
        }

        #endregion
    }
}
