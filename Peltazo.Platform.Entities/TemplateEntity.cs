using System;

namespace Peltazo.Platform.Entities
{
    /// <summary>
    /// The platform's view of a report template row (Rpt_Templates), as ReportEntity mirrors
    /// Rpt_Reports.
    /// </summary>
    [Serializable]
    public class TemplateEntity
    {
        /// <summary>
        /// ID
        /// </summary>
        public virtual int ID { get; set; }

        /// <summary>
        /// 模板内容
        /// </summary>
        public virtual byte[] Content { get; set; }
    }
}
