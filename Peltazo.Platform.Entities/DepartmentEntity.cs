using System;

namespace Peltazo.Platform.Entities
{
    /// <summary>
    /// Serializable, with virtual members so a persistence proxy can lazily load District.
    /// </summary>
    [Serializable]
    public class DepartmentEntity : BaseEntity
    {
        
        /// <summary>
        /// Key column name shared with the other entities; Id is the mapped value.
        /// </summary>
        public override string PrimaryKey
        {
            get
            {
                // Kept as "ID" even though the property is Id, so the name is resolved without
                // regard to case or through a mapping.
                return "ID";
            }
        }

        /// <summary>
        /// 部门ID
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// 组织
        /// </summary>
        public virtual DistrictEntity District { get; set; }

        /// <summary>
        /// PId
        /// <pid必须为int类型 如果不输入pid=0 because:tagtreeview定义pid为必填项>
        /// </summary>
        public virtual int Parentid { get; set; }

        /// <summary>
        /// 部门名称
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
        /// 部门类型 0是一般部门 1护理部门
        /// </summary>
        public virtual int DeptType { get; set; }

        /// <summary>
        /// 部门地址
        /// </summary>
        public virtual string Address { get; set; }

    }
}
