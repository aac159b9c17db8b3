using System;

namespace Peltazo.Platform.Entities
{
    /// <summary>
    /// System log record, keyed by string.
    /// </summary>
    [Serializable]
    public class SystemLogEntity
    {
        /// <summary>
        /// 日志ID
        /// </summary>
        public virtual string Id { get; set; }
    }
}
