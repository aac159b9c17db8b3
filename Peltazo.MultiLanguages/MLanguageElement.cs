/*
 * Describes one configured language: its Name keys the language in the collection and in the
 * loaded resource tables, and ColumnName names the table column holding that language's texts.
 */
using System.Configuration;

namespace Peltazo.MultiLanguages
{
    /// <summary>
    /// 描述：语言类型配置项
    /// 日期：2013-01-05
    /// </summary>
    public class MLanguageElement : ConfigurationElement
    {
        /// <summary>
        /// 语言名称
        /// </summary>
        [ConfigurationProperty("name", DefaultValue = "", IsRequired = true)]
        public string Name
        {
            // An unset attribute yields the empty-string default, so the ToString call gets a
            // value rather than null.
            get { return base["name"].ToString(); }
            set { base["name"] = value; }
        }

        /// <summary>
        /// 语言字段名
        /// </summary>
        [ConfigurationProperty("columnName", DefaultValue = "", IsRequired = true)]
        public string ColumnName
        {
            get { return base["columnName"].ToString(); }
            set { base["columnName"] = value; }
        }

    }
}
