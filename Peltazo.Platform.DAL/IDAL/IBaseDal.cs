/*
 * Declares, for entity T keyed by K, the reads, the raw query and procedure execution, and the
 * writes. BllFactory casts each BaseDal to this interface before setting it as the Bll's BaseDal.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IDAL
{
    /// <summary>
    /// The data access a Bll calls, as BaseDal provides it.
    /// </summary>
    public interface IBaseDal<T, K>
    {
        IList FindAll();

        IList FindAll(string query, List<QuerySetHelper> list);

        IList FindAll(string countItem, string query, int first, int max, out int count, List<QuerySetHelper> list);

        IList FindAll(string countItem, string query, string queryCount, int first, int max, out int count, List<QuerySetHelper> list);

        /// <summary>
        /// Unlike the FindAll overloads, it returns a typed IList&lt;T&gt; rather than a plain
        /// IList.
        /// </summary>
        IList<T> FindAllList(string query, List<QuerySetHelper> list);

        T FindById(K id);

        T FindByQuery(string query, List<QuerySetHelper> list);

        object FindObject(string query, List<QuerySetHelper> list);

        IList GetByQuery(string query, List<QuerySetHelper> list);

        int ExecteNonQuery(string query, List<QuerySetHelper> list);

        /// <summary>
        /// The list goes by ref, so the caller's variable may come back pointing at a different
        /// list.
        /// </summary>
        DataTable GetDataByProudure(ref List<QuerySetHelper> list, string commandText);

        T Insert(T entity);

        void Update(T entity);

        void Delete(T entity);
    }
}
