using System;

namespace Peltazo.Platform.Entities
{
    /// <summary>
    /// Translation row keyed by text rather than number.
    /// </summary>
    [Serializable]
    public class LanguageEntity : BaseEntity
    {
        /// <summary>
        /// The only entity shown whose key is a string column; code that assumes an integer "ID"
        /// key will not fit this type.
        /// </summary>
        public override string PrimaryKey
        {
            get
            {
                 // Must stay equal to the KeyCode property name so lookups find the column.
                 return "KeyCode";
            }
        }


        /// <summary>
        /// 多语言键值
        /// </summary>
        public virtual string KeyCode { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public virtual string Type { get; set; }

        /// <summary>
        /// 简体中文
        /// </summary>
        public virtual string SimplifiedChinese { get; set; }

        /// <summary>
        /// 繁体中文
        /// </summary>
        public virtual string TraditionalChinese { get; set; }

        /// <summary>
        /// 英语
        /// </summary>
        public virtual string English { get; set; }

        /// <summary>
        /// 适用范围
        /// </summary>
        public virtual string Applicability { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public virtual string Remark { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public virtual int Version { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public virtual DateTime ModifiedDate { get; set; }
    }
}
