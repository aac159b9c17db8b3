/*
 * Business operations on configuration entries, run through the inherited BaseDal using query
 * strings with named ':param' placeholders whose values are passed as QuerySetHelper items.
 * Entries carry a current value and a default, an OrderID position, a show flag and an
 * initial-value flag, and the reset, reorder and default-capture methods work on those columns.
 * Reads return either a nested Hashtable of values by key and customer, or one page of a DataTable
 * from a stored procedure that also reports the total row count.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;
using System.Collections;
using Peltazo.Platform.IDAL;
namespace Peltazo.Platform.BLL
{
    public class ConfigBll : BaseBll<ConfigEntity, int>, IConfigBll
    {
        /// <summary>
        /// Resets configValue, configType and IsShow from the default columns for every row flagged
        /// IsInitialValue=1, and returns the number of affected rows.
        /// </summary>
        public int Restore()
        {
            string sql = "update Lims_Config set configValue=defaultValue,configType=DefaultType,IsShow=1 where IsInitialValue=1";
            return base.BaseDal.ExecteNonQuery(sql, null);
        }
        public int Delete_ByIsInitialValue()
        {
            // Removes every entry whose IsInitialValue is 0 and returns the deleted row count.
            string sql = "delete from ConfigEntity  where IsInitialValue=0";
            return base.BaseDal.ExecteNonQuery(sql, null);
        }

        public int UpdateIsShow(int ID, bool isShow)
        {
            string sql = "update ConfigEntity set IsShow=:isShow where ID=:ID";
            List<QuerySetHelper> lSet = new List<QuerySetHelper>();
            lSet.Add(new QuerySetHelper { SetName = "isShow", SetType = typeof(bool), SetValue = isShow });
            lSet.Add(new QuerySetHelper { SetName = "ID", SetType = typeof(int), SetValue = ID });
            return base.BaseDal.ExecteNonQuery(sql, lSet);
        }


        public bool DeleteList(string configIDlist)
        {
            // configIDlist must be comma-separated integers such as "3,7,12", which become a
            // List<int> bound to the IN list. Any piece int.Parse rejects, including the single
            // empty piece from an empty string, throws before the delete runs. The result is true
            // when at least one row was deleted.
            string sql = "delete from ConfigEntity  where ID in (:configIDlist)";
            List<QuerySetHelper> lSet = new List<QuerySetHelper>();
            lSet.Add(new QuerySetHelper { SetName = "configIDlist", SetType = typeof(List<int>), SetValue = new List<int>(Array.ConvertAll(configIDlist.Split(','), int.Parse)) });
            return base.BaseDal.ExecteNonQuery(sql, lSet) > 0;
        }

        public ConfigEntity GetModelByKey(string key)
        {
            // Returns the entry with a matching ConfigKey, or null when there is none; Add_Update
            // relies on that null to detect a free key.
            string sql = " from ConfigEntity where ConfigKey=:ConfigKey";
            List<QuerySetHelper> value = new List<QuerySetHelper>();
            value.Add(new QuerySetHelper { SetName = "ConfigKey", SetType = typeof(string), SetValue = key });
            return base.BaseDal.FindByQuery(sql, value);
        }

        public int UpdateOrderIDbyOrderID(int OrderID)
        {
            // Moves every entry at or after the given position down one slot, which frees that
            // position for an insert: OrderIDs 1,2,3 with OrderID=2 become 1,3,4, leaving 2
            // unused.
            string sql = "update ConfigEntity set OrderID=OrderID+1 where OrderID>=:orderid";
            List<QuerySetHelper> value = new List<QuerySetHelper>();
            value.Add(new QuerySetHelper { SetName = "orderid", SetType = typeof(int), SetValue = OrderID });
            return base.BaseDal.ExecteNonQuery(sql, value);
        }

        public int GetMaxOrderID()
        {
            // A null result from FindObject converts to 0.
            return Convert.ToInt32(base.BaseDal.FindObject("select max(OrderID) from ConfigEntity", null));
        }

        public int RestoreByConfigID(int ConfigID)
        {
            // Copies only the default back into configValue for one entry; unlike Restore, it
            // leaves type and visibility unchanged.
            string sql = "update ConfigEntity set configValue= DefaultValue where ID=:ID";
            List<QuerySetHelper> value = new List<QuerySetHelper>();
            value.Add(new QuerySetHelper { SetName = "ID", SetType = typeof(int), SetValue = ConfigID });
            return base.BaseDal.ExecteNonQuery(sql, value);
        }

        public int UpdateDefalutValueByID(int ConfigID, string DefaultValue)
        {
            string sql = "update ConfigEntity set DefaultValue=:DefaultValue where ID=:ID";
            List<QuerySetHelper> lSet = new List<QuerySetHelper>();
            lSet.Add(new QuerySetHelper { SetName = "DefaultValue", SetType = typeof(string), SetValue = DefaultValue });
            lSet.Add(new QuerySetHelper { SetName = "ID", SetType = typeof(int), SetValue = ConfigID });
            return base.BaseDal.ExecteNonQuery(sql, lSet);
        }


        public int UpdateDefalutValueByID(int ConfigID)
        {
            // Stores the entry's current value as its new default, so a later RestoreByConfigID
            // returns to this value.
            string sql = "update ConfigEntity set DefaultValue=configValue where ID=:ID";
            List<QuerySetHelper> value = new List<QuerySetHelper>();
            value.Add(new QuerySetHelper { SetName = "ID", SetType = typeof(int), SetValue = ConfigID });
            return base.BaseDal.ExecteNonQuery(sql, value);
        }

        public IList GetConfitType()
        {
            string sql = "select distinct T.ConfigType from ConfigEntity T order by T.ConfigType desc ";
            return base.BaseDal.FindAll(sql, null);
        }

        public int Add_Update(ConfigEntity entity)
        {
            // Key uniqueness is checked only for entries with neither a positive CustomerID nor a
            // positive RelevanceID. An insert (ID 0 or less) gets -2 if any entry already has the
            // key; an update gets -2 only if that entry is a different row, so saving a row under
            // its own key passes.
            if (entity.CustomerID <= 0 && entity.RelevanceID <= 0)
            {
                ConfigEntity configEntity = GetModelByKey(entity.ConfigKey);
                if (entity.ID > 0)
                {
                    if (configEntity != null && configEntity.ID != entity.ID)
                    {
                        return -2;
                    }
                }
                else
                {
                    if (configEntity != null)
                    {
                        return -2;
                    }
                }
            }
            if (entity.ID > 0) base.BaseDal.Update(entity); else base.BaseDal.Insert(entity);
            return 1;
        }

        public Hashtable GetListByPage(string strWhere, string orderby)
        {
         
            StringBuilder sb = new StringBuilder();
            sb.Append(" from ConfigEntity where 1=1 ");
            
            // strWhere is appended after "where 1=1", so a non-empty filter must start with a
            // connective such as "and". Both arguments must be non-null because Trim is called on
            // them. Without an order clause, rows are sorted by OrderID.
            if (!string.IsNullOrEmpty(strWhere.Trim()))
            {
                sb.Append(" " + strWhere);
            }
            if (!string.IsNullOrEmpty(orderby.Trim()))
            {
                sb.Append(" order by " + orderby);
            }
            else
            {
                sb.Append(" order by OrderID asc");
            }
            IList<ConfigEntity> listEntity = base.BaseDal.FindAllList(sb.ToString(), null);
            // Result shape is ConfigKey -> (customer ID string -> ConfigValue); rows ("A",0,"x")
            // and ("A",5,"y") give ht["A"] = {"0":"x","5":"y"}.
            Hashtable htConfigValue = new Hashtable();
            foreach (ConfigEntity item in listEntity)
            {
                BindHt(item, ref htConfigValue);
            }
            return htConfigValue;
        }

        private void BindHt(ConfigEntity item, ref Hashtable ht)
        {
            // Hashtable.Add throws ArgumentException when two rows share both ConfigKey and
            // customer ID string.
            if (ht.Contains(item.ConfigKey))
            {
                Hashtable childht = (Hashtable)ht[item.ConfigKey];
                childht.Add(item.CustomerID.ToString() == "" ? "0" : item.CustomerID.ToString(), item.ConfigValue);
            }
            else
            {
                Hashtable childht = new Hashtable();
                childht.Add(item.CustomerID.ToString() == "" ? "0" : item.CustomerID.ToString(), item.ConfigValue);
                ht.Add(item.ConfigKey, childht);
            }
        }

        public DataTable GetListByPage(int CustomerID, string strWhere, string orderby, out int Count, int PageIndex,int PageSize)
        {
            Count = 0;
            // A CustomerID of 0 is passed to pro_ConfigList as -1.
            CustomerID = CustomerID == 0 ? -1 : CustomerID;
            List<QuerySetHelper> value = new List<QuerySetHelper>();
            value.Add(new QuerySetHelper { SetName = "CustomerID", SetType = typeof(int), SetValue = CustomerID });
            value.Add(new QuerySetHelper { SetName = "StrWhere", SetType = typeof(string), SetValue = strWhere });
            value.Add(new QuerySetHelper { SetName = "PageIndex", SetType = typeof(int), SetValue = PageIndex });
            value.Add(new QuerySetHelper { SetName = "PageSize", SetType = typeof(int), SetValue = PageSize });
            // Count is an output parameter. The list is passed by ref so the DAL can write the
            // value back, and the loop below then reads it from the list.
            value.Add(new QuerySetHelper { SetName = "Count", SetType = typeof(int), DType = DbType.Int32, PDirection = ParameterDirection.Output });
            DataTable dt = base.BaseDal.GetDataByProudure(ref value, "pro_ConfigList");
              foreach (QuerySetHelper q in value)
              {
                  if (q.SetName == "Count" && q.SetValue != null && q.SetValue.ToString() != "")
                  {
                      // Count stays 0 when the procedure leaves the output null or empty.
                      Count = int.Parse(q.SetValue.ToString());
                  }
              }

            return dt;
        }

    }
}
