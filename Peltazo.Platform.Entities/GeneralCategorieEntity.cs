using System;

namespace Peltazo.Platform.Entities
{
    /// <summary>
    /// Tree-shaped category record; Parentid is 0 for a root because the tree control needs an
    /// integer parent.
    /// </summary>
    [Serializable]
    public class GeneralCategorieEntity : BaseEntity
    {
        /// <summary>
        /// Key column name used by generic lookups, not the Id value itself.
        /// </summary>
        public override string PrimaryKey
        {
            get
            {
                // Same "ID" literal as the other tree entities, so shared tree code can treat them
                // alike.
                return "ID";
            }
        }

        /// <summary>
        /// Id
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// PId
        /// <pid必须为int类型 如果不输入pid=0 because:tagtreeview定义pid为必填项>
        /// </summary>
        public virtual int Parentid { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public virtual string Code { get; set; }

        /// <summary>
        /// 名称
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

        ///<summary>
        /// 父类IDS
        ///</summary>
        public virtual string ParentTag { get; set; }
    }
}
