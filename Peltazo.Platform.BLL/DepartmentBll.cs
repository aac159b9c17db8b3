/*
 * Department rules: a depth check before adding a child, plus lookups by district or by a filter
 * the caller supplies.
 */
using System.Collections.Generic;
using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;
using System.Collections;

namespace Peltazo.Platform.BLL
{
    public class DepartmentBll : BaseBll<DepartmentEntity, int>, IDepartmentBll
    {
        /// <summary>
        /// Walks up the Parentid chain from id, adding 1 for each department found, and stops at a
        /// missing department or a zero parent. If id has a parent and a top-level grandparent,
        /// level reaches 4 and the child is refused. A top-level id gives 2, so the child is
        /// allowed.
        /// </summary>
        public bool IsParentAdd(int id)
        {
            int level = 1;
            int pid = id;
            do
            {
                DepartmentEntity entity = base.BaseDal.FindById(pid);
                if (entity != null)
                {
                    level = level + 1;
                    pid = entity.Parentid;
                }
                else pid = 0;
            } while (pid != 0);
            if (level >= 4)
            {
                return false;
            }
            return true;
        }

        public IList GetDepartmentByDistrictId(int id)
        {
            List<QuerySetHelper> value = new List<QuerySetHelper>();
            value.Add(new QuerySetHelper { SetName = "did", SetType = typeof(int), SetValue = id.ToString() });
            return base.BaseDal.FindAll("from DepartmentEntity where District.Id=:did", value);
        }
        public IList GetDeptsByCondition(string strWhere)
        {
            List<QuerySetHelper> value = new List<QuerySetHelper>();

            string sql = string.Format("from DepartmentEntity where 1=1 {0}", strWhere);
            return base.BaseDal.FindAll(sql, value);

        }
    }
}
