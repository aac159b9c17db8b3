/*
 * Config section read at multiLanguageGroup/multiLanguageSection. It tells MLanguageResource where
 * the texts are stored and how to choose a language: the connection name, the table, the
 * organization and key columns, and the list of language columns. It also holds the default
 * language and the session key that carries the current language.
 */
using System.Configuration;

namespace Peltazo.MultiLanguages
{
    /// <summary>
    /// 描述：多语言配置节点
    /// 日期：2013-01-05
    /// </summary>
    public class MLanguageSection : ConfigurationSection
    {
        /// <summary>
        /// 得到/设置(常用)：多语言数据库连接字符串
        /// </summary>
        [ConfigurationProperty("connectionString", DefaultValue = "", IsRequired = true)]
        public string ConnectionString
        {
            // Holds a name, not a literal connection string. GetConnectionString looks the name up
            // under connectionStrings first and then under appSettings.
            get { return base["connectionString"].ToString(); }
            set { base["connectionString"] = value; }
        }

        /// <summary>
        /// 得到/设置(常用)：多语言表
        /// </summary>
        [ConfigurationProperty("tableName", DefaultValue = "", IsRequired = true)]
        public string TableName
        {
            // Placed as written after SELECT * FROM, so it must be a table name usable verbatim in
            // SQL.
            get { return base["tableName"].ToString(); }
            set { base["tableName"] = value; }
        }

        /// <summary>
        /// 得到/设置(常用)：默认语言
        /// </summary>
        [ConfigurationProperty("defaultLanguage", DefaultValue = "CN", IsRequired = true)]
        public string DefaultLanguage
        {
            // Must match the Name of one of the Languages entries, because Organizations indexes
            // the loaded resources with it.
            get { return base["defaultLanguage"].ToString(); }
            set { base["defaultLanguage"] = value; }
        }

        /// <summary>
        /// 得到/设置(常用)：语言-Session的关键字
        /// </summary>
        [ConfigurationProperty("sessionKey", DefaultValue = "CurrentLanguage", IsRequired = true)]
        public string SessionKey
        {
            // The session value stored under this key must also be a configured language name.
            get { return base["sessionKey"].ToString(); }
            set { base["sessionKey"] = value; }
        }

        /// <summary>
        /// 得到/设置(常用)：组织名称
        /// </summary>
        [ConfigurationProperty("organizationalColumn", DefaultValue = "", IsRequired = true)]
        public string OrganizationalColumn
        {
            // Rows are grouped by this column's value, and the first part of a "Group.Key"
            // expression names such a group.
            get { return base["organizationalColumn"].ToString(); }
            set { base["organizationalColumn"] = value; }
        }

        /// <summary>
        /// 得到/设置(常用)：查询关键字
        /// </summary>
        [ConfigurationProperty("keyColumn", DefaultValue = "", IsRequired = true)]
        public string KeyColumn
        {
            // Values must be unique within each group, otherwise loading throws on the duplicate.
            get { return base["keyColumn"].ToString(); }
            set { base["keyColumn"] = value; }
        }

        /// <summary>
        /// 得到/设置(常用)：语言项
        /// </summary>
        [ConfigurationProperty("languages", IsDefaultCollection = false)]
        public MLanguageElementCollection Languages
        {
            // Each entry pairs a language name with the table column holding its texts.
            get { return (MLanguageElementCollection)base["languages"]; }
        }
       
    }
}
