using System.Configuration;
using Peltazo.Data.DBUtility;
using Peltazo.Platform.BLL;
using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;
using Spring.Data.NHibernate.Support;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Peltazo.Tests
{
    /// <summary>
    /// Test data: empties every table straight on MariaDB and drops what the thread's session holds.
    /// </summary>
    public static class Db
    {
        public static readonly string MySqlConn = ConfigurationManager.AppSettings["MySqlConn"];

        public static void Reset()
        {
            Execute("SET FOREIGN_KEY_CHECKS=0");
            foreach (string table in new[] { "Lims_Config", "Rpt_Reports", "Rpt_Templates", "Rpt_Types", "S00_ActionItems",
                "S00_Departments", "S00_Districts", "S00_GeneralCategories", "S00_Languages", "S00_RoleActionItems", "S00_Roles",
                "S00_Status", "S00_SystemLogs", "S00_SystemSettings", "S00_UserGroupRoles", "S00_UserGroupUsers", "S00_UserGroups",
                "S00_UserRoles", "S00_UserSystems", "S00_Users" })
                Execute("TRUNCATE TABLE " + table);
            ((HibernateDaoSupport)((BaseBll<UserEntity, int>)BllFactory.UserBll).BaseDal).Session.Clear();
        }

        /// <summary>
        /// Sets DBHelper up as a host does: the SQL Server stand-in's connection, the default provider.
        /// </summary>
        public static void UseSqlServer()
        {
            DBHelper.ConnectionString = ConfigurationManager.AppSettings["SqlConn"];
            DBHelper.SetType(DBType.MsSql);
        }

        public static int Execute(string sql)
        {
            using (var connection = new MySql.Data.MySqlClient.MySqlConnection(MySqlConn))
            {
                connection.Open();
                return new MySql.Data.MySqlClient.MySqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql)
        {
            using (var connection = new MySql.Data.MySqlClient.MySqlConnection(MySqlConn))
            {
                connection.Open();
                return new MySql.Data.MySqlClient.MySqlCommand(sql, connection).ExecuteScalar();
            }
        }
    }
}
