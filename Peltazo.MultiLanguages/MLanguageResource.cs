/*
 * Loads every row of the configured table once into a static cache shaped as language, then
 * organization, then key, then text. Organizations triggers the load on first use and serves the
 * slice for the current language. The language comes from the session value under the configured
 * key, or from the default language outside a request or when the session has none. The config
 * section is read lazily through LangConfig, and GetConnectionString depends on that having
 * happened first.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;

namespace Peltazo.MultiLanguages
{
    /// <summary>
    /// 描述：语言资源实体类
    /// 日期：2013-01-05
    /// </summary>
    public class MLanguageResource
    {
        private static MLanguageSection _langSection;
        /// <summary>
        /// Language name to organization to key to text. InitLanguageResource replaces the whole
        /// structure at once.
        /// </summary>
        private static Dictionary<string, Dictionary<string, Dictionary<string, string>>> _languageResource;

        /// <summary>
        /// 语言配置
        /// </summary>
        public static MLanguageSection LangConfig
        {
            get
            {
                if (_langSection == null)
                {
                    _langSection = (MLanguageSection)ConfigurationManager.GetSection("multiLanguageGroup/multiLanguageSection");

                    if (_langSection == null)
                    {
                        // A missing section fails at once here, so every later member can assume
                        // the section exists.
                        throw new ConfigurationErrorsException("There is no configurations of Multi Language!");
                    }
                }
                return _langSection;
            }
        }

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public static string GetConnectionString()
        {
            string connectionstring;
            // Reads the cached section field directly, so LangConfig must already have been read.
            // The name is tried under connectionStrings first and then under appSettings. If
            // neither holds it, the ToString call throws.
            if (null == ConfigurationManager.ConnectionStrings[_langSection.ConnectionString])
            {
                connectionstring = ConfigurationManager.AppSettings[_langSection.ConnectionString].ToString();
            }
            else
            {
                connectionstring = ConfigurationManager.ConnectionStrings[_langSection.ConnectionString].ConnectionString;
            }

            return connectionstring;
        }

        /// <summary>
        /// 多语言资源
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> Organizations
        {
            get
            {
                if (_languageResource == null)
                {
                    InitLanguageResource();
                }

                // Outside an HTTP request there is no session, so the default language is used.
                if (HttpContext.Current == null)
                    return _languageResource[LangConfig.DefaultLanguage];
                else
                {
                    if (HttpContext.Current.Session[LangConfig.SessionKey] == null)
                        return _languageResource[LangConfig.DefaultLanguage];
                    else
                        return _languageResource[HttpContext.Current.Session[LangConfig.SessionKey].ToString()];
                }
            }
        }

        /// <summary>
        /// 得到多语言内容
        /// </summary>
        /// <param name="key">Key值</param>
        public static string GetValue(string key)
        {
            Dictionary<string, Dictionary<string, string>> data = Organizations;
            // Searches every organization of the current language and returns the first match in
            // enumeration order, or an empty string when none holds the key.
            foreach (Dictionary<string, string> value in data.Values)
            {
                if (value.ContainsKey(key))
                {
                    return value[key];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 初始化多语言
        /// </summary>
        public static void InitLanguageResource()
        {
            MLanguageSection language = LangConfig;
            // SELECT * means the table must contain the organization column, the key column and
            // every configured language column.
            string SQLStatement = string.Format("SELECT * FROM {0}", language.TableName);
            // Fresh empty language entries are filled here and replace anything loaded before
            // only once every row is read.
            Dictionary<string, Dictionary<string, Dictionary<string, string>>> languageResource = InitLanguageItems();
            using (SqlConnection connection = new SqlConnection(GetConnectionString()))
            {
                SqlCommand cmd = new SqlCommand(SQLStatement, connection);
                connection.Open();
                SqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    // Each row registers its organization under every language, so all languages
                    // end up with the same groups.
                    foreach (KeyValuePair<string, Dictionary<string, Dictionary<string, string>>> dict in languageResource)
                    {
                        string organization = reader[language.OrganizationalColumn].ToString();
                        if (!dict.Value.ContainsKey(organization))
                        {
                            dict.Value.Add(organization, new Dictionary<string, string>());
                        }
                    }
                    foreach (MLanguageElement mLanguage in language.Languages)
                    {
                        // With languages CN and EN mapped to columns TextCN and TextEN, a row
                        // (Menu, Save, a, b) sets [CN][Menu][Save] to a and [EN][Menu][Save] to b.
                        // A key repeated within one organization makes Add throw and aborts the
                        // load.
                        languageResource[mLanguage.Name][reader[language.OrganizationalColumn].ToString()].Add(reader[language.KeyColumn].ToString(), reader[mLanguage.ColumnName].ToString());
                    }
                }
                connection.Close();
            }
            _languageResource = languageResource;
        }
        /// <summary>
        /// 初始化语言项
        /// </summary>
        private static Dictionary<string, Dictionary<string, Dictionary<string, string>>> InitLanguageItems()
        {
            // Published by InitLanguageResource only when loading finishes, so a read that fails
            // partway keeps the texts loaded before, or none, which Organizations loads again.
            Dictionary<string, Dictionary<string, Dictionary<string, string>>> languageResource = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

            // One top-level entry per configured language name, filled row by row by
            // InitLanguageResource.
            foreach (MLanguageElement mLanguage in LangConfig.Languages)
            {
                languageResource.Add(mLanguage.Name, new Dictionary<string, Dictionary<string, string>>());
            }
            return languageResource;
        }

    }

}
