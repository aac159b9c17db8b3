/*
 * Describes a user group that belongs to a system, with its name, sort order, enabled flag,
 * version and modification fields, plus the roles and users attached to it.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace Peltazo.Platform.Entities
{
    [Serializable]
    public class UserGroupEntity : BaseEntity
    {
        
        /// <summary>
        /// Reports "ID" as the key name, while the key property itself is named Id.
        /// </summary>
        public override string PrimaryKey
        {
            get
            {
                return "ID";
            }
        }


        /// <summary>
        /// 用户组ID
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// 所属系统编码
        /// </summary>
        public virtual string SystemCode { get; set; }

        /// <summary>
        /// 用户组名称
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public virtual int Sort { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public virtual string Remark { get; set; }

        /// <summary>
        /// 启用状态
        /// <p>0:关闭1:启用</p>
        /// </summary>
        public virtual bool ActiveIndicator { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public virtual int Version { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public virtual string ModifiedBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public virtual DateTime ModifiedDate { get; set; }

        public virtual IList<RoleEntity> Roles { get; set; }

        /// <summary>
        /// Users and Roles have no initializer, so both are null until assigned.
        /// </summary>
        public virtual IList<UserEntity> Users { get; set; }

        /// <summary>
        /// Nullable, unlike RoleEntity.DistrictID, so a group can be left without a district value.
        /// </summary>
        public virtual int? DistrictID { get; set; }

    }
}
