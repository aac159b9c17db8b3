/*
 * Queries roles by system code, optionally narrowed to a district, lists the action item ids
 * granted to a role, and saves a batch of grid changes. Saving runs updates, then inserts, then
 * deletes. For each deleted role, it clears the role's action items through ActionItemBll before
 * deleting the role itself.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Peltazo.Platform.IBLL;
using Peltazo.Platform.IDAL;
using Peltazo.Platform.Entities;
using Ext.Net;

namespace Peltazo.Platform.BLL
{
    public class RoleBll : BaseBll<RoleEntity, int>, IRoleBll
    {
        /// <summary>
        /// 根据系统代码获取角色集合
        /// </summary>
        /// <param name="systemCode"></param>
        /// <returns></returns>
        public IList GetRoleBySystemCode(string systemCode)
        {
            List<QuerySetHelper> setValue = new List<QuerySetHelper>();
            setValue.Add(new QuerySetHelper { SetName = "scode", SetValue = systemCode, SetType = typeof(String) });
            return this.BaseDal.FindAll("from RoleEntity where SystemCode=:scode", setValue);
        }

        /// <summary>
        /// 根据系统代码和行政区划获取角色集合
        /// </summary>
        /// <param name="systemCode"></param>
        /// <param name="DistrictID"></param>
        /// <returns></returns>
        public IList GetRoleBySystemCode(string systemCode, int DistrictID)
        {
            List<QuerySetHelper> setValue = new List<QuerySetHelper>();
            setValue.Add(new QuerySetHelper { SetName = "scode", SetValue = systemCode, SetType = typeof(String) });
            setValue.Add(new QuerySetHelper { SetName = "did", SetValue = DistrictID, SetType = typeof(Int32) });
            return this.BaseDal.FindAll("from RoleEntity where SystemCode=:scode and DistrictID=:did", setValue);
        }

        /// <summary>
        /// 根据RoleId查询出ActionItemId用来
        /// </summary>
        /// <param name="roleId">角色Id</param>
        /// <returns>返回拥有的actionItemId</returns>
        public IList GetActionItmeByRoleId(int roleId)
        {
            List<QuerySetHelper> setValue = new List<QuerySetHelper>();
            setValue.Add(new QuerySetHelper { SetType = typeof(int), SetName = "rid", SetValue = roleId.ToString() });
            // The query projects ActionItemId from the Aid component of RoleActionItemEntity, so
            // the list holds ids rather than entities.
            return this.BaseDal.GetByQuery("select Aid.ActionItemId from RoleActionItemEntity  where Aid.RoleId=:rid", setValue);
        }
        /// <summary>
        /// Implemented explicitly, so this version runs only when called through an
        /// IBaseBll&lt;RoleEntity, Int32&gt; reference; ChangeRecords splits the batch into
        /// updated, created and deleted entities.
        /// </summary>
        void IBaseBll<RoleEntity, Int32>.SaveAll(ChangeRecords<RoleEntity> entities)
        {
            foreach (var entity in entities.Updated)
                this.BaseDal.Update(entity);
            foreach (var entity in entities.Created)
                this.BaseDal.Insert(entity);
            foreach (var entity in entities.Deleted)
            {
                // Action items linked to the role are removed before the role row is deleted.
                BllFactory.ActionItemBll.DeleteActionByRoleId(entity.Id);
                this.BaseDal.Delete(entity);
            }

        }
    }
}
