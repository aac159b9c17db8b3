/*
 * Declares the calls shared by all the Bll interfaces here, each of which extends it with its own
 * entity type T and key type K.
 */
using System.Collections;
using System.Collections.Generic;
using Ext.Net;
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IBLL
{
    /// <summary>
    /// The generic entity handling every Bll offers through BaseBll.
    /// </summary>
    public interface IBaseBll<T, K>
    {
        IList FindAll();

        IList FindAll(string query, List<QuerySetHelper> list);

        IList FindAll(string countItem, string query, int first, int max, out int count, List<QuerySetHelper> list);

        IList FindAll(string countItem, string query, string queryCount, int first, int max, out int count, List<QuerySetHelper> list);

        T FindById(K id);

        T Insert(T entity);

        void Update(T entity);

        void Delete(T entity);

        /// <summary>
        /// ChangeRecords&lt;T&gt; carries the created, updated and deleted entities of one grid
        /// save.
        /// </summary>
        void SaveAll(ChangeRecords<T> entities);
    }
}
