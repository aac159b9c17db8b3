/*
 * Generic NHibernate data access base for the entity DAL classes, where T is the mapped entity
 * type and K its key type. Most methods take an HQL string and a list of QuerySetHelper entries.
 * They create the query on the Spring-managed Session, bind the entries through SetQueryString,
 * and then list, count or execute it. Simple load, save, update and delete go through
 * HibernateTemplate instead. GetDataByProudure is the one path that leaves HQL: it runs a stored
 * procedure on a separate session and writes output parameter values back into the caller's helper
 * objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spring.Data.NHibernate.Support;
using Peltazo.Platform.Entities;
using NHibernate;

namespace Peltazo.Platform.DAL
{
    /// <summary>
    /// 数据访问层通用处理。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="K"></typeparam>
    public class BaseDal<T, K> : HibernateDaoSupport
    {
        /// <summary>
        /// 获得所有实体
        /// </summary>
        /// <returns></returns>
        public IList FindAll()
        {
            // Loads every row mapped to T with no filter or paging, so the whole table comes back
            // in one untyped list.
            return this.HibernateTemplate.LoadAll(typeof(T));
        }

        /// <summary>
        /// 根据主键查询
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public T FindById(K id)
        {
            // Get returns null when no row has the key, so callers must check the result before
            // using it.
            return (T)this.HibernateTemplate.Get(typeof(T), id);
        }

        /// <summary>
        /// 保存实体
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public T Insert(T entity)
        {
            // Save makes the entity persistent and, for generated keys, assigns its identifier;
            // the same instance is returned so callers can read that key from it.
            this.HibernateTemplate.Save(entity);
            return entity;
        }


        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="query"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public IList<T> FindAllList(string query, List<QuerySetHelper> list)
        {
            IQuery iQuery = this.Session.CreateQuery(query);
            SetQueryString(ref iQuery, list);
            // Results are typed as T, so the HQL must select whole T entities rather than a
            // projection of columns.
            return iQuery.List<T>();
        }

        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="query"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public int ExecteNonQuery(string query, List<QuerySetHelper> list)
        {
            IQuery iQuery = this.Session.CreateQuery(query);
            SetQueryString(ref iQuery, list);
            // ExecuteUpdate runs an HQL bulk update or delete and returns the number of affected
            // rows; entities already loaded in the session are not refreshed by it.
            return iQuery.ExecuteUpdate();
        }

        /// <summary>
        /// 更新实体
        /// </summary>
        /// <param name="entity"></param>
        public void Update(T entity)
        {
            this.HibernateTemplate.Update(entity);
        }

        /// <summary>
        /// 删除实体
        /// </summary>
        /// <param name="entity"></param>
        public void Delete(T entity)
        {
            this.HibernateTemplate.Delete(entity);
        }


        /// <summary>
        /// 设置查询条件
        /// </summary>
        /// <param name="iQuery"></param>
        /// <param name="list"></param>
        public void SetQueryString(ref IQuery iQuery, List<QuerySetHelper> list)
        {
            //插入参数
            if (list != null && list.Count > 0)
            {
                // Only int, string, bool and List<int> types are bound; any other SetType is skipped
                // silently, leaving that parameter unbound.
                for (int i = 0; i < list.Count; i++)
                {
                    // An int value goes through ToString and int.Parse, so a boxed int and a
                    // numeric string such as "42" both bind. A bool value must already be a boxed
                    // bool or the cast throws. A List<int> binds as a parameter list for an in
                    // (:name) clause.
                    if (list[i].SetType == typeof(int))
                    { iQuery.SetInt32(list[i].SetName, int.Parse(list[i].SetValue.ToString())); }
                    else if (list[i].SetType == typeof(string))
                    { iQuery.SetString(list[i].SetName, list[i].SetValue.ToString()); }
                    else if (list[i].SetType == typeof(bool))
                    { iQuery.SetBoolean(list[i].SetName, (bool)list[i].SetValue); }
                    else if (list[i].SetType == typeof(List<int>))
                    { iQuery.SetParameterList(list[i].SetName, (List<int>)list[i].SetValue); }
                }
            }
        }

        /// <summary>
        /// 获取分页数据
        /// </summary>
        /// <param name="query"></param>
        /// <param name="first"></param>
        /// <param name="max"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public IList FindAll(string countItem, string query,
                               int first, int max, out int count, List<QuerySetHelper> list)
        {
            // The count query is made by prefixing the list query, so query must start at its from
            // clause. For example, countItem "u.Id" with query "from UserEntity u where u.Name =
            // :name" gives "select count(u.Id) from UserEntity u where u.Name = :name". Both
            // queries receive the same list, so each must declare every parameter name in it.
            IQuery iCountQuery = this.Session.CreateQuery("select count(" + countItem + ") " + query);
            SetQueryString(ref iCountQuery, list);
            // HQL count returns a long, which is narrowed to int for the out parameter.
            count = (int)iCountQuery.UniqueResult<long>();
            IQuery iQuery = this.Session.CreateQuery(query);
            SetQueryString(ref iQuery, list);
            // first is a 1-based page number. For example, first 3 with max 10 skips 20 rows and
            // returns rows 21 to 30, and first 1 starts at row 0.
            return iQuery.SetFirstResult((first - 1) * max).SetMaxResults(max).List();
        }

        /// <summary>
        /// 获取分页数据（列表和总数分开查询）
        /// </summary>
        /// <param name="query"></param>
        /// <param name="first"></param>
        /// <param name="max"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public IList FindAll(string countItem, string query, string queryCount,
                               int first, int max, out int count, List<QuerySetHelper> list)
        {
            // Unlike the overload above, the count is built from queryCount, so query may carry
            // its own select clause, which prefixing with "select count(...)" would break. Both
            // queries are still bound from the same parameter list.
            IQuery iCountQuery = this.Session.CreateQuery("select count(" + countItem + ") " + queryCount);
            SetQueryString(ref iCountQuery, list);
            count = (int)iCountQuery.UniqueResult<long>();
            IQuery iQuery = this.Session.CreateQuery(query);
            SetQueryString(ref iQuery, list);
            return iQuery.SetFirstResult((first - 1) * max).SetMaxResults(max).List();
        }

        /// <summary>
        /// 根据sql取实体
        /// </summary>
        /// <param name="query"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public IList FindAll(string query, List<QuerySetHelper> list)
        {
            IQuery iQuery = this.Session.CreateQuery(query);
            SetQueryString(ref iQuery, list);
            try
            {
                return iQuery.List();
            }
            catch (Exception)
            {
                return iQuery.List();
            }
        }

        /// <summary>
        /// 根据Sql取实体
        /// </summary>
        /// <param name="query"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public T FindByQuery(string query, List<QuerySetHelper> list)
        {
            IQuery iQuery = this.Session.CreateQuery(query);
            SetQueryString(ref iQuery, list);
            // UniqueResult gives null when no row matches and throws when more than one does.
            return iQuery.UniqueResult<T>();
        }

        /// <summary>
        /// 执行sql取返回object
        /// </summary>
        /// <param name="query"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public object FindObject(string query, List<QuerySetHelper> list)
        {
            IQuery iQuery = this.Session.CreateQuery(query);
            SetQueryString(ref iQuery, list);
            // Returns the single value or row the HQL yields, such as a scalar aggregate, or null
            // when there is none.
            return iQuery.UniqueResult();

        }

        /// <summary>
        /// 执行sql
        /// </summary>
        /// <param name="query"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public void ExecteQuery(string query, List<QuerySetHelper> list)
        {
            IQuery iQuery = this.Session.CreateQuery(query);
           SetQueryString(ref iQuery, list);
            // The result is discarded, but UniqueResult still throws when the query yields more
            // than one row.
            iQuery.UniqueResult();

        }

        /// <summary>
        /// 根据Sql取实体
        /// </summary>
        /// <param name="query"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public IList GetByQuery(string query, List<QuerySetHelper> list)
        {
            IQuery iQuery = this.Session.CreateQuery(query);
            SetQueryString(ref iQuery, list);
            // Untyped list of whatever the HQL selects: entities, or object[] rows when several
            // columns are projected.
            return iQuery.List();
        }

        /// <summary>
        /// 执行存储过程取得返回结果,输出参数为最后一个参数（单一情况特例）
        /// </summary>
        /// <param name="list">参数集合</param>
        /// <param name="commandText">存储过程名</param>
        /// <returns>存储过程返回相应参数结果</returns>
        public System.Data.DataTable GetDataByProudure(ref List<QuerySetHelper> list, string commandText)
        {
            // Opens a new session outside the managed one, so this command does not share its
            // connection or transaction; the session, command and reader are disposed on return.
            using NHibernate.ISession session = SessionFactory.OpenSession();
            using System.Data.IDbCommand command = session.Connection.CreateCommand();
            // The table starts empty. Its columns are built from the reader's schema below, so an
            // empty result set still yields the columns.
            System.Data.DataTable result = new System.Data.DataTable("Table");
            //设置存储过程名
            command.CommandText = commandText;
            //指定连接中的Command对象是存储过程
            command.CommandType = System.Data.CommandType.StoredProcedure;
            // Every helper becomes a command parameter. PDirection and Size are nullable and are
            // applied only when set; otherwise the provider defaults, including input direction,
            // are kept.
            foreach (QuerySetHelper model in list)
            {
                System.Data.IDbDataParameter para = command.CreateParameter();
                para.ParameterName = model.SetName;//参数名称
                para.DbType = model.DType;//参数变量类型
                para.Value = model.SetValue;//参数值
                if (model.PDirection != null)
                {
                    para.Direction = (System.Data.ParameterDirection)model.PDirection;//参数方向
                }
                if (model.Size != null)
                {
                    para.Size = (int)model.Size;//参数长度
                }
                command.Parameters.Add(para);
            }
            using System.Data.IDataReader odr = command.ExecuteReader();
            if (odr != null)
            {
                #region 将reader里的所有条目读进一个DataTable中
                // Columns are added in schema order so that reader ordinal i maps to table column
                // i in the copy loop below. A result set with two columns of the same name makes
                // Columns.Add throw.
                foreach (System.Data.DataRow dr in odr.GetSchemaTable().Rows)
                {
                    result.Columns.Add(dr["ColumnName"].ToString(), (System.Type)dr["DataType"]);
                }

                while (odr.Read())
                {
                    System.Data.DataRow row = result.NewRow();
                    for (int i = 0; i < odr.FieldCount; i++)
                    {
                        row[i] = odr[i];
                    }
                    result.Rows.Add(row);
                }
                // The reader is closed before output parameters are read, because ADO.NET
                // providers generally fill output values only after the reader is closed.
                odr.Close();
                #endregion
            }
            //要输出的参数
            foreach (QuerySetHelper model in list)
            {
                // Only Output parameters are copied back, not InputOutput or ReturnValue ones.
                // Each value is stored as a string, and a database null becomes an empty string
                // through DBNull.ToString.
                if (model.PDirection == System.Data.ParameterDirection.Output && model.PDirection != null)
                {
                    foreach (System.Data.IDbDataParameter para in command.Parameters)
                    {
                        if (para.ParameterName == model.SetName)
                        {
                            // The list is passed by ref but never reassigned. The caller sees the
                            // new value because the helper object itself is updated.
                            model.SetValue = para.Value.ToString();
                        }
                    }
                }
            }

            return result;
        }

    }
}
