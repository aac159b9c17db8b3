/*
 * Rules for the district tree, in which each district points to its parent through ParentID.
 * Covers child and descendant lookups, a depth check before adding a child, code-uniqueness
 * checks, and generating a new child's code and sort position.
 */
using System;
using System.Collections.Generic;
using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;
using System.Collections;
using Peltazo.Platform.IDAL;
namespace Peltazo.Platform.BLL
{
    public class DistrictBll : BaseBll<DistrictEntity, int>, IDistrictBll
    {
        public IList GetDistrictByParentID(int pid)
        {
            List<QuerySetHelper> value = new List<QuerySetHelper>();
            value.Add(new QuerySetHelper { SetName = "pid", SetType = typeof(int), SetValue = pid.ToString() });
            return base.BaseDal.FindAll("from DistrictEntity where ParentID=:pid ", value);
        }

        /// <summary>
        /// Returns the district itself together with its direct children.
        /// </summary>
        public IList GetSubDistrictByID(int id)
        {
            List<QuerySetHelper> value = new List<QuerySetHelper>();
            value.Add(new QuerySetHelper { SetName = "id", SetType = typeof(int), SetValue = id.ToString() });
            return base.BaseDal.FindAll("from DistrictEntity where ParentID=:id or ID=:id", value);
        }

        /// <summary>
        /// Collects the district, its children, grandchildren and great-grandchildren; deeper
        /// levels are not fetched. lstId first holds the child IDs, and their children are appended
        /// to the result. IDs added from index firstLevel on are the grandchildren, whose children
        /// form the last level. Further lookups go through BllFactory.DistrictBll.
        /// </summary>
        public IList GetAllSubDistrictByID(int id)
        {
            List<QuerySetHelper> value = new List<QuerySetHelper>();
            value.Add(new QuerySetHelper { SetName = "id", SetType = typeof(int), SetValue = id.ToString() });
            IList lstResult = base.BaseDal.FindAll("from DistrictEntity where ParentID=:id or ID=:id", value);
            List<int> lstId = new List<int>();
            foreach (DistrictEntity item in lstResult)
            {
                if (item.Id != id && !(lstId.Contains(item.Id))) lstId.Add(item.Id);
            }
            foreach (int itemId in lstId)
            {
                IList tmpResult = BllFactory.DistrictBll.GetDistrictByParentID(itemId);
                foreach (DistrictEntity item in tmpResult)
                {
                    lstResult.Add(item);
                }

            }
            // IDs before firstLevel are the children already queried. The Contains check keeps
            // them from being added twice, so GetRange returns only the grandchildren.
            int firstLevel = lstId.Count;
            foreach (DistrictEntity item in lstResult)
            {
                if (item.Id != id && !(lstId.Contains(item.Id))) lstId.Add(item.Id);
            }
            foreach (int itemId in lstId.GetRange(firstLevel, lstId.Count - firstLevel))
            {
                IList tmpResult = BllFactory.DistrictBll.GetDistrictByParentID(itemId);
                foreach (DistrictEntity item in tmpResult)
                {
                    lstResult.Add(item);
                }


            }
            return lstResult;
        }

        /// <summary>
        /// Same walk as the department check, but the limit is level &gt; 4. A chain of up to three
        /// districts (id plus two ancestors) still returns true; four found gives level 5 and
        /// false.
        /// </summary>
        public bool IsParentAdd(int id)
        {
            int level = 1;
            int pid = id;
            do
            {
                DistrictEntity entity = base.BaseDal.FindById(pid);
                if (entity != null)
                {
                    level = level + 1;
                    pid = entity.ParentID;
                }
                else pid = 0;
            } while (pid != 0);
            if (level > 4)
            {
                return false;
            }
            return true;
        }

        public bool IsAdd(string code)
        {
            List<QuerySetHelper> value = new List<QuerySetHelper>();
            value.Add(new QuerySetHelper { SetName = "code", SetType = typeof(string), SetValue = code });
            if (base.BaseDal.FindByQuery("from DistrictEntity where Code=:code", value) != null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Variant for edits: the district with this id is excluded, so a district may keep its own
        /// code.
        /// </summary>
        public bool IsAdd(string code,int id)
        {
            List<QuerySetHelper> value = new List<QuerySetHelper>();
            value.Add(new QuerySetHelper { SetName = "code", SetType = typeof(string), SetValue = code });
            value.Add(new QuerySetHelper { SetName = "id", SetType = typeof(int), SetValue = id.ToString() });
            if (base.BaseDal.FindByQuery("from DistrictEntity where Code=:code and Id<>:id", value) != null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The new code is the largest sibling code plus one, e.g. siblings 1101 and 1102 give
        /// "1103". With no sibling, "01" is appended to the parent's code, e.g. "11" gives "1101";
        /// if the parent is missing, the code is just "01".
        /// </summary>
        public string GetNewCode(int parentID,ref int Sort)
        {
            string code = "";
            List<QuerySetHelper> value = new List<QuerySetHelper>();
            value.Add(new QuerySetHelper { SetName = "pid", SetValue = parentID.ToString(), SetType = typeof(int) });
            object obj = base.BaseDal.FindObject("select max(Code) from DistrictEntity where ParentID=:pid", value);
            if (obj != null)
            {
                code = (Convert.ToInt32(obj) + 1).ToString();
            }
            else
            {
                value.Clear();
                value.Add(new QuerySetHelper { SetName = "id", SetValue = parentID.ToString(), SetType = typeof(int) });
                object newobj = base.BaseDal.FindObject("select Code from DistrictEntity where ID=:id", value);
                code = newobj + "01";
            }
            // Sort is set only when siblings exist, as the new code's last two digits plus one
            // ("1103" gives 4); otherwise the caller's value is kept.
            if (obj!=null) Sort = Convert.ToInt32(code.Remove(0, code.Length - 2)) + 1; 
            return code;
        }
    }
}
