/*
 * Wraps a data-access object of type IBaseDal<T, K> as a business layer for entity type T keyed by
 * K. The data-access object must be assigned through BaseDal before any method is called, since
 * every method forwards to it. Insert and Update pass the entity through SCharFilter.Filter<T>
 * first, while Delete forwards it unchanged. The paged FindAll overloads turn a row offset into a
 * 1-based page number. SaveAll replays a batch of changes through Update, Insert and Delete.
 */
using System.Collections;
using System.Collections.Generic;
using Peltazo.Platform.IDAL;
using Peltazo.Platform.Entities;
using Ext.Net;
namespace Peltazo.Platform.BLL
{
    /// <summary>
    /// BaseBll<T,K>
    /// </summary>
    public class BaseBll<T,K>
    {
        #region siginalton
        /// <summary>
        /// Null until assigned, so any method called before then fails with a
        /// NullReferenceException.
        /// </summary>
        private IBaseDal<T, K> instanceBaseDal;
        public IBaseDal<T, K> BaseDal
        {
            get { return instanceBaseDal; }
            set { instanceBaseDal = value; }
        }
        #endregion

        #region "Common Function"
        /// <summary>
        /// FindAll
        /// </summary>
        public IList FindAll()
        {
            return BaseDal.FindAll();
        }

        /// <summary>
        /// FindAll
        /// </summary>
        public IList FindAll(string query, List<QuerySetHelper> list)
        {
            return BaseDal.FindAll(query, list);
        }

        /// <summary>
        /// FindAll
        /// </summary>
        public IList FindAll(string countItem, string query, int first, int max, out int count, List<QuerySetHelper> list)
        {
            // Integer division maps the starting row offset to a 1-based page number: first 20
            // with max 10 gives page 3, and offset 25 also gives 3. A max of 0 throws
            // DivideByZeroException.
            first = (first / max) + 1;
            return this.BaseDal.FindAll(countItem, query, first, max, out count, list);
        }

        /// <summary>
        /// FindAll
        /// </summary>
        public IList FindAll(string countItem, string query, string queryCount, int first, int max, out int count, List<QuerySetHelper> list)
        {
            // Same offset-to-page conversion as the overload above.
            first = (first / max) + 1;
            return this.BaseDal.FindAll(countItem, query, queryCount, first, max, out count, list);
        }

        /// <summary>
        /// FindById
        /// </summary>
        public T FindById(K id)
        {
            return BaseDal.FindById(id);
        }


        /// <summary>
        /// Insert
        /// </summary>
        public T Insert(T entity)
        {
            return BaseDal.Insert(Peltazo.Framwork.SCharFilter.Filter<T>(entity));
        }

        /// <summary>
        /// Update
        /// </summary>
        public void Update(T entity)
        {
            BaseDal.Update(Peltazo.Framwork.SCharFilter.Filter<T>(entity));
        }

        /// <summary>
        /// Delete
        /// </summary>
        public void Delete(T entity)
        {
            BaseDal.Delete(entity);
        }

        /// <summary>
        /// SaveAll
        /// </summary>
        public void SaveAll(ChangeRecords<T> entities)
        {
            // Updates run before inserts and deletes. If any call throws, the records after it are
            // not processed.
            foreach (T updated in entities.Updated)
            {
                Update(updated);
            }
            foreach (T created in entities.Created)
            {
                Insert(created);
            }
            foreach (T deleted in entities.Deleted)
            {
                Delete(deleted);
            }
        }
        #endregion
    }

}
