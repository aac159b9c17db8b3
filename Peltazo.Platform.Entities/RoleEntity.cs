using System;

namespace Peltazo.Platform.Entities
{
    /// <summary>
    /// Serializable role record with virtual members for proxy loading.
    /// </summary>
    [Serializable]
    public class RoleEntity : BaseEntity
    {
        
        /// <summary>
        /// Column name "ID" for generic key handling; the value lives in Id.
        /// </summary>
        public override string PrimaryKey
        {
            get
            {
                return "ID";
            }
        }


        /// <summary>
        /// 角色ID
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// 所属系统编码
        /// </summary>
        public virtual string SystemCode { get; set; }

        /// <summary>
        /// 角色名称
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

        /// <summary>
        /// A plain integer link to the organisation, unlike DepartmentEntity which holds the whole
        /// District object.
        /// </summary>
        public virtual int DistrictID { get; set; }

    }


}
