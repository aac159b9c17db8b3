/*
 * Shared test plumbing that works straight through MySql.Data. It empties every table before a
 * test, points DBHelper at the SqlConn settings with the MsSql provider, and runs ad hoc SQL with
 * positional parameters. Execute and Scalar each open and dispose their own connection, so no
 * session state carries over between calls. The assembly attribute turns off parallel tests,
 * because all tests share one database and DBHelper's static settings.
 */
using System.Configuration;
using MySql.Data.MySqlClient;
using Peltazo.Data.DBUtility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Peltazo.Tests
{
    /// <summary>
    /// Test data: empties every table straight on MariaDB.
    /// </summary>
    public static class Db
    {
        /// <summary>
        /// Read once from appSettings when the class is first used.
        /// </summary>
        public static readonly string MySqlConn = ConfigurationManager.AppSettings["MySqlConn"];

        /// <summary>
        /// Turns off foreign key checks first so that tables referenced by others can be truncated
        /// in any order. TRUNCATE also resets AUTO_INCREMENT, which tests rely on when they expect
        /// IDs to start at 1.
        /// </summary>
        public static void Reset()
        {
            Execute("SET FOREIGN_KEY_CHECKS=0");
            foreach (string table in new[] { "Lims_Config", "Rpt_Reports", "Rpt_Templates", "Rpt_Types", "S00_ActionItems",
                "S00_Departments", "S00_Districts", "S00_GeneralCategories", "S00_Languages", "S00_RoleActionItems", "S00_Roles",
                "S00_Status", "S00_SystemLogs", "S00_SystemSettings", "S00_UserGroupRoles", "S00_UserGroupUsers", "S00_UserGroups",
                "S00_UserRoles", "S00_UserSystems", "S00_Users" })
                Execute("TRUNCATE TABLE " + table);
        }

        /// <summary>
        /// Sets DBHelper up as a host does: the SQL Server stand-in's connection, the default provider.
        /// </summary>
        public static void UseSqlServer()
        {
            DBHelper.ConnectionString = ConfigurationManager.AppSettings["SqlConn"];
            DBHelper.SetType(DBType.MsSql);
        }

        /// <summary>
        /// Runs the SQL with its values bound in order to @p0, @p1, ...
        /// </summary>
        public static int Execute(string sql, params object[] values)
        {
            // The connection is disposed as soon as the command returns its result.
            using (var connection = new MySqlConnection(MySqlConn))
                return Command(connection, sql, values).ExecuteNonQuery();
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (var connection = new MySqlConnection(MySqlConn))
                return Command(connection, sql, values).ExecuteScalar();
        }

        private static MySqlCommand Command(MySqlConnection connection, string sql, object[] values)
        {
            connection.Open();
            var command = new MySqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            return command;
        }
    }
}
