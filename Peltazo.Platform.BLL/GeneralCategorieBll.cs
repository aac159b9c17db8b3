/*
 * Reads and checks records of a category tree stored as GeneralCategorieEntity rows linked through
 * Parentid, where 0 marks a top-level row. Lookups go through BaseDal as parameterized HQL
 * queries, and each parameter is passed as a QuerySetHelper with a name, type and value.
 * Descendant lists are built by the private recursive walk, which calls GetGeneralCategorieByPid
 * for each node in turn. TreeGeneralCategories takes rows from a stored procedure instead and
 * reorders them in memory so each child row sits below its parent.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Peltazo.Platform.IBLL;
using Peltazo.Platform.IDAL;
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.BLL
{
    public class GeneralCategorieBll : BaseBll<GeneralCategorieEntity, int>, IGeneralCategorieBll
    {
        /// <summary>
        /// 当前的category是否有空间添加子节点
        /// 判断标准：检索当前的父节点总个数，算上自己，必须小于6个
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsParentAdd(int id)
        {
            // count starts at 1 and gains one for each record found while walking up from id, the
            // node itself included. When a lookup finds nothing, the walk stops and count is left
            // unchanged. Example: node 5 whose parent is 3, with 3 at the top (Parentid 0), gives
            // count 3, so a child may be added.
            int count = 1;
            int pid = id;
            GeneralCategorieEntity p = null;
            do
            {
                p = this.BaseDal.FindById(pid);
                if (p != null)
                {
                    //循环次数加1
                    count++;
                    //获取父节点的pid
                    pid = p.Parentid;
                }
                else
                {
                    //终止
                    pid = 0;
                }
            }
            while (pid != 0);
            // A false result means the node and its ancestors together number five or more.
            if (count >= 6)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据父节点ID获取子类别
        /// </summary>
        /// <param name="pid"></param>
        /// <returns></returns>
        public IList GetGeneralCategorieByPid(int pid)
        {
            List<QuerySetHelper> setValue = new List<QuerySetHelper>();
            setValue.Add(new QuerySetHelper { SetValue = pid.ToString(), SetType = typeof(Int32), SetName = "pid" });
            // Only direct children are returned, in Sort order; grandchildren need further calls,
            // as the recursive helper makes.
            return this.BaseDal.FindAll("from GeneralCategorieEntity where Parentid=:pid order by Sort", setValue);
        }

        /// <summary>
        /// 根据代码，判断代码是否可以存储
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool IsAdd(string code)
        {
            List<QuerySetHelper> setValue = new List<QuerySetHelper>();
            setValue.Add(new QuerySetHelper { SetName = "code", SetType = typeof(String), SetValue = code });
            if (this.BaseDal.FindByQuery("from GeneralCategorieEntity where Code=:code", setValue) != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据Code符合Id排查,判断代码是否可以存储
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool IsAdd(string code, int id)
        {
            List<QuerySetHelper> setValue = new List<QuerySetHelper>();
            setValue.Add(new QuerySetHelper { SetName = "code", SetType = typeof(String), SetValue = code });
            setValue.Add(new QuerySetHelper { SetName = "id", SetType = typeof(Int32), SetValue = id.ToString() });
            // The record with this id is left out of the check, so an entity being edited may keep
            // its own code but may not take the code of any other row.
            if (this.BaseDal.FindByQuery("from GeneralCategorieEntity where Code=:code and Id<>:id", setValue) != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据Code查找
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public IList GetGeneralCategorieByCode(string code)
        {
            List<QuerySetHelper> setValue = new List<QuerySetHelper>();
            setValue.Add(new QuerySetHelper { SetName = "code", SetType = typeof(String), SetValue = code });
            List<GeneralCategorieEntity> gce = new List<GeneralCategorieEntity>();
            GeneralCategorieEntity entity = this.BaseDal.FindByQuery("from GeneralCategorieEntity where Code=:code", setValue);
            // The matched node itself is left out and only its descendants are listed; a code with
            // no match lists nothing.
            if (entity != null) this.CreateGeneralCategorieEntity(gce, entity, false);
            return gce;
        }

        /// <summary>
        /// 根据Code查询
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public IList GetAllGeneralCategorieByCode(string code)
        {
            // Matches code as a substring of either Code or Name, and only among rows whose parent
            // is 3; entities are returned, not ids.
            return this.BaseDal.FindAll("from GeneralCategorieEntity where (Code like '%'||:code||'%' or Name like '%'||:code||'%') and ParentID=3 ", new List<QuerySetHelper> { new QuerySetHelper { SetName = "code", SetType = typeof(string), SetValue = code } });
        }

        /// <summary>
        /// 根据字段查询ID
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public int GetCategorieByCode(string code)
        {
            int result = 0;
            List<QuerySetHelper> setValue = new List<QuerySetHelper>();
            // The SQL text is built here and run by the pro_ExecSql procedure; single quotes in
            // code are doubled so they stay inside the quoted literal, and a null code is
            // formatted as empty text.
            string sql = string.Format("select * from S00_GeneralCategories where Code='{0}' or name='{0}'", code == null ? null : code.Replace("'", "''"));
            setValue.Add(new QuerySetHelper { SetName = "Sql", SetValue = sql, SetType = typeof(string) });
            var dt = this.BaseDal.GetDataByProudure(ref setValue, "pro_ExecSql");
            if (dt.Rows.Count > 0)
            {
                // When several rows match by Code or name, the ID of the first returned row is
                // used; no match gives 0.
                result = Convert.ToInt32(dt.Rows[0]["ID"]);
            }
            return result;
        }

        #region help
        /// <summary>
        /// 读取树形结构集合，方便数据绑定
        /// </summary>
        /// <param name="list"></param>
        /// <param name="gce"></param>
        private void CreateGeneralCategorieEntity(IList list, GeneralCategorieEntity gce, bool includeParent = true)
        {
            //循环调用对该节点进行筛选
            IList clist = this.GetGeneralCategorieByPid(gce.Id);
            // The node is added before its children, giving a depth-first list in which each
            // parent precedes its subtree and siblings follow Sort order. Recursive calls use the
            // default true, so only the top call can leave its node out.
            if (includeParent) list.Add(gce);
            foreach (GeneralCategorieEntity entity in clist)//获取完了剩下找子类别   
                CreateGeneralCategorieEntity(list, entity);
        }
        #endregion

        /// <summary>
        /// 根据代码获取ID
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public int GetCeneralIdByCode(string code)
        {
            // A null or empty code returns 0 without a query; 0 is also the result when no row has
            // this Code.
            if (string.IsNullOrEmpty(code)) return 0;
            //获取当前父级编码
            List<QuerySetHelper> setValue = new List<QuerySetHelper>();
            setValue.Add(new QuerySetHelper { SetName = "code", SetType = typeof(String), SetValue = code });
            GeneralCategorieEntity entity = this.BaseDal.FindByQuery("from GeneralCategorieEntity where Code=:code", setValue);
            return entity == null ? 0 : entity.Id;
        }

        /// <summary>
        /// 生成树形分类
        /// </summary>
        /// <param name="code"></param>
        /// <param name="isSub">是否读取子类</param>
        /// <returns></returns>
        public System.Data.DataTable TreeGeneralCategories(string code, bool isSub)
        {
            List<QuerySetHelper> setValue = new List<QuerySetHelper>();
            setValue.Add(new QuerySetHelper { SetName = "Code", DType = System.Data.DbType.String, SetValue = code });
            setValue.Add(new QuerySetHelper { SetName = "IsSub", DType = System.Data.DbType.Boolean, SetValue = isSub });
            var dt = BaseDal.GetDataByProudure(ref setValue, "sp_S00_GeneralCategories_ListByCode");
            // Clone copies only the columns, so dt1 starts empty and is filled in tree order.
            System.Data.DataTable dt1 = dt.Clone();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                int pid = (int)dt.Rows[i]["Parentid"];
                // The first row and every root row (Parentid 0) are appended in their arrival
                // order.
                if (i == 0 || pid == 0)
                {
                    dt1.ImportRow(dt.Rows[i]);
                    continue;
                }
                // The procedure's rows must list a parent before its children: a non-root row
                // whose parent has not yet been copied finds no match here and is left out of the
                // result.
                for (int j = 0; j < dt1.Rows.Count; j++)
                {
                    if (pid == (int)dt1.Rows[j]["Id"])
                    {
                        System.Data.DataRow dr = dt1.NewRow();
                        dr.ItemArray = dt.Rows[i].ItemArray;
                        // Each child goes directly after its parent, ahead of siblings placed
                        // earlier, so siblings come out in reverse order. Example: rows 1 (root),
                        // 2 and 3 (parent 1), and 4 (parent 2) arrive in that order; dt1 grows
                        // [1], [1,2], [1,3,2], then 4 lands after 2 to give [1,3,2,4].
                        dt1.Rows.InsertAt(dr, j + 1);
                        break;
                    }
                }
            }
            // With no code and isSub set, a leading root row is dropped so only the rows below it
            // remain.
            if (string.IsNullOrEmpty(code) && isSub && dt1.Rows.Count > 0 && Convert.ToInt32(dt1.Rows[0]["Parentid"]) == 0)
                dt1.Rows.RemoveAt(0);
            return dt1;
        }
    }
}
