using System;

namespace Peltazo.Platform.Entities
{
    /// <summary>
    /// Does not derive from BaseEntity, so it exposes no PrimaryKey to generic key lookups.
    /// </summary>
    [Serializable]
    public class ReportEntity
    {
        /// <summary>
        /// ID
        /// </summary>
        public virtual int ID { get; set; }

        /// <summary>
        /// 模板ID
        /// </summary>
        public virtual int TemplateID { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public virtual DateTime CreateDate { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public virtual int Status { get; set; }

        /// <summary>
        /// 是否删除
        /// </summary>
        public virtual bool Deleted { get; set; }

        /// <summary>
        /// 报表内容
        /// </summary>
        public virtual byte[] Content { get; set; }

        /// <summary>
        /// 业务报表关联ID
        /// </summary>
        public virtual int BizID { get; set; }
    }
}
