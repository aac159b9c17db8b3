/*
 * Provides a static front end over AdoBase for SQL Server, Oracle, OLE DB and MySQL. The provider
 * is picked at run time by building type names from three static strings and a static assembly.
 * SetType changes those fields for the whole process, so it must run before GetConnection or
 * GetParameter for any provider other than the SQL Server default. Most Execute overloads build a
 * connection from the static ConnectionString or a passed string and dispose it after the call, or
 * use a connection or transaction from the caller and leave it open. The ExecuteReader overloads
 * instead leave the new connection to be closed together with the returned reader.
 */
using System;
using System.Data;
using System.Reflection;
using System.Data.Common;


/// <summary>
/// 说明：该类已支持 MS SQL SERVER , MySQL, Oledb, Oracle数据库的操作
/// </summary>
namespace Peltazo.Data.DBUtility
{

    /// <summary>
    /// 已支持数据库类型
    /// </summary>
    public enum DBType
    {
        /// <summary>
        /// MS SQL SERVER库
        /// </summary>
        MsSql = 0,

        /// <summary>
        /// ORACLE库
        /// </summary>
        Oracle = 1,

        /// <summary>
        /// OLE DB库
        /// </summary>
        Access = 2,
        /// <summary>
        /// MySQL
        /// </summary>
        MySql = 3
    }

    /// <summary>
    /// 执行数据库访问的助手类
    /// </summary>
    public class DBHelper
    {
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public static string ConnectionString;
        /// <summary>
        /// These three names are joined to build provider type names. For example,
        /// "System.Data.SqlClient" + "." + "Sql" + "Connection" gives
        /// System.Data.SqlClient.SqlConnection. Until SetType runs, the defaults describe SQL
        /// Server.
        /// </summary>
        private static string databaseName = "Sql";
        private static string dllName = "System.Data";
        private static string clientName = "System.Data.SqlClient";

        /// <summary>
        /// The provider assembly: System.Data for the SQL Server defaults, then loaded by SetType.
        /// </summary>
        public static Assembly assembly = typeof(DbConnection).Assembly;
        /// <summary>
        /// Example: DBType.MySql sets the names so that GetConnection later creates
        /// MySql.Data.MySqlClient.MySqlConnection from the MySql.Data assembly. Any value outside
        /// the enum falls through to the SQL Server defaults.
        /// </summary>
        public static void SetType(DBType dbType)
        {
            switch (dbType)
            {
                case DBType.MySql:
                    databaseName = "MySql";
                    dllName = "MySql.Data";
                    clientName = "MySql.Data.MySqlClient";
                    break;
                case DBType.Oracle:
                    databaseName = "Oracle";
                    dllName = "System.Data.OracleClient";
                    clientName = "System.Data.OracleClient";
                    break;
                case DBType.Access:
                    databaseName = "OleDb";
                    dllName = "System.Data";
                    clientName = "System.Data.OleDb";
                    break;
                default:
                    databaseName = "Sql";
                    dllName = "System.Data";
                    clientName = "System.Data.SqlClient";
                    break;
            }
            // Assembly.Load throws if the provider assembly cannot be found. GetConnection reads
            // this field, while GetParameter loads dllName on its own.
            assembly = Assembly.Load(dllName);
        }


        /// <summary>
        /// 通过连接字符串创建 IDBConnection 的实现类对象
        /// </summary>
        /// <param name="ConnectionString">连接字符串</param>
        /// <returns>返回 IDBConnection 实现类对象</returns>
        public static DbConnection GetConnection(string ConnectionString)
        {
            if (string.IsNullOrEmpty(ConnectionString)) throw new ArgumentNullException("ConnectionString is Empty!");
            // The type name is looked up in the current assembly; for the Access setting it is
            // System.Data.OleDb.OleDbConnection. If the type is not in that assembly,
            // CreateInstance returns null and the next line throws NullReferenceException.
            DbConnection connection = (DbConnection)assembly.CreateInstance(clientName + "." + databaseName + "Connection");
            connection.ConnectionString = ConnectionString;
            return connection;
        }
        /// <summary>
        /// 创建 IDbConnection 的实现类对象(使用默认连接字符串)
        /// </summary>
        public static DbConnection GetConnection()
        {
            // This reads the static ConnectionString field, which must be set first; if it is null
            // or empty, the overload above throws ArgumentNullException.
            return GetConnection(ConnectionString);
        }

        /// <summary>
        /// 创建 IDbParameter
        /// </summary>
        /// <returns>如果类型错误, 则返回空(null)</returns>
        public static DbParameter GetParameter()
        {
            // This loads dllName again rather than reading the assembly field, and builds the type
            // name the same way; with the defaults the result is
            // System.Data.SqlClient.SqlParameter.
            return (DbParameter)Assembly.Load(dllName).CreateInstance(clientName + "." + databaseName + "Parameter");
        }
        /// <summary>
        /// 生成一个参数
        /// </summary>
        /// <param name="parameterName">参数名</param>
        /// <param name="dbType">类型</param>
        /// <param name="value">值</param>
        public static DbParameter CreateParameter(string parameterName, DbType dbType, object value)
        {
            // Providers treat a null Value as no value supplied, so null is replaced with
            // DBNull.Value in order to send a database NULL.
            if (value == null)
            {
                value = DBNull.Value;
            }
            DbParameter result = GetParameter();
            result.ParameterName = parameterName;
            result.DbType = dbType;
            result.Value = value;
            return result;
        }


        #region ExecuteNonQuery
        /// <summary>
        /// Each of these overloads opens a new connection per call, and the using block disposes it
        /// after AdoBase returns, whether the call succeeds or throws.
        /// </summary>
        public static int ExecuteNonQuery(string cmdText)
        {
            using (DbConnection connection = GetConnection(ConnectionString))
            {
                return AdoBase.ExecuteNonQuery(cmdText, CommandType.Text, null, connection, null);
            }
        }

        public static int ExecuteNonQuery(string cmdText, params DbParameter[] cmdParms)
        {
            using (DbConnection connection = GetConnection(ConnectionString))
            {
                return AdoBase.ExecuteNonQuery(cmdText, CommandType.Text, cmdParms, connection, null);
            }
        }

        public static int ExecuteNonQuery(string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            using (DbConnection connection = GetConnection(ConnectionString))
            {
                return AdoBase.ExecuteNonQuery(cmdText, cmdType, cmdParms, connection, null);
            }
        }

        public static int ExecuteNonQuery(string connectionString, string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            using (DbConnection connection = GetConnection(connectionString))
            {
                return AdoBase.ExecuteNonQuery(cmdText, cmdType, cmdParms, connection, null);
            }
        }

        /// <summary>
        /// The caller owns this connection: PrepareCommand opens it if it is not open, and nothing
        /// here closes it.
        /// </summary>
        public static int ExecuteNonQuery(DbConnection connection, string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            return AdoBase.ExecuteNonQuery(cmdText, cmdType, cmdParms, connection, null);
        }

        /// <summary>
        /// The statement runs on the transaction's own connection, which had to be open for
        /// BeginTransaction; committing or rolling back is left to the caller.
        /// </summary>
        public static int ExecuteNonQuery(DbTransaction trans, string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            if (trans == null) throw new ArgumentNullException("transaction");
            return AdoBase.ExecuteNonQuery(cmdText, cmdType, cmdParms, trans.Connection, trans);
        }




        /// <summary>
        /// 如果数据操作成功 , 则提交事务并返回受影响(最后一次)的行数 ; 
        /// 如果数据操作失败 , 则回滚事务并返回 0  
        /// 参数属性 : Direction = ParameterDirection.Input
        /// </summary>
        /// <param name="cmdText">命令文本</param>
        /// <param name="cmdParms">命令关联的参数数组</param>
        /// <returns>返回受影响的行数</returns>
        public static int ExecuteTrans(string cmdText, params DbParameter[] cmdParms)
        {
            // ret stays 0 unless ExecuteNonQuery returns. Example: if the statement throws, the
            // catch rolls back, the exception is not rethrown, and 0 is returned.
            int ret = 0;
            using (DbConnection conn = GetConnection(ConnectionString))
            {
                // BeginTransaction needs an open connection, so the connection is opened here
                // instead of waiting for PrepareCommand.
                conn.Open();
                DbTransaction trans = conn.BeginTransaction(IsolationLevel.RepeatableRead);
                try
                {
                    ret = DBHelper.ExecuteNonQuery(trans, cmdText, CommandType.Text, cmdParms);
                    trans.Commit();
                }
                catch
                {
                    trans.Rollback();
                }
                finally
                {
                    conn.Close();
                }
                return ret;
            }

        }

        #endregion ExecuteNonQury
        #region ExecuteReader

        /// <summary>
        /// There is no using block here, because the returned reader closes the connection when it
        /// is closed; the caller must close or dispose the reader. With no parameters, passing true
        /// just clears an empty collection.
        /// </summary>
        public static DbDataReader ExecuteReader(string cmdText)
        {
            DbConnection connection = GetConnection(ConnectionString);
            return AdoBase.ExecuteReader(cmdText, CommandType.Text, null, connection, null, true);
        }

        /// <summary>
        /// Passing false sends cleanup through ClearCommand, so if any parameter is output or
        /// return, all of them stay attached to the command and cannot be added to another command.
        /// </summary>
        public static DbDataReader ExecuteReader(string cmdText, params DbParameter[] cmdParms)
        {
            DbConnection connection = GetConnection(ConnectionString);
            return AdoBase.ExecuteReader(cmdText, CommandType.Text, cmdParms, connection, null, false);
        }

        public static DbDataReader ExecuteReader(string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            DbConnection connection = GetConnection(ConnectionString);
            return AdoBase.ExecuteReader(cmdText, cmdType, cmdParms, connection, null, false);
        }

        public static DbDataReader ExecuteReader(string connectionString, string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            DbConnection connection = GetConnection(connectionString);
            return AdoBase.ExecuteReader(cmdText, cmdType, cmdParms, connection, null, false);
        }

        /// <summary>
        /// Closing the reader also closes this connection supplied by the caller, because AdoBase
        /// always executes with CommandBehavior.CloseConnection.
        /// </summary>
        public static DbDataReader ExecuteReader(DbConnection connection, string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            return AdoBase.ExecuteReader(cmdText, cmdType, cmdParms, connection, null, false);
        }
        #endregion ExecuteReader

        #region ExecuteDataSet

        /// <summary>
        /// The DataSet is filled completely before the method returns, so disposing the connection
        /// at the end of the using leaves the data intact.
        /// </summary>
        public static DataSet ExecuteDataset(string cmdText)
        {
            using (DbConnection connection = GetConnection(ConnectionString))
            {
                return AdoBase.ExecuteDataset(cmdText, CommandType.Text, null, connection, null);
            }
        }

        public static DataSet ExecuteDataset(string cmdText, params DbParameter[] cmdParms)
        {
            using (DbConnection connection = GetConnection(ConnectionString))
            {
                return AdoBase.ExecuteDataset(cmdText, CommandType.Text,cmdParms, connection, null);
            }
        }

        public static DataSet ExecuteDataset(string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            using (DbConnection connection = GetConnection(ConnectionString))
            {
                return AdoBase.ExecuteDataset(cmdText, cmdType, cmdParms, connection, null);
            }
        }

        public static DataSet ExecuteDataset(string connectionString, string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            using (DbConnection connection = GetConnection(connectionString))
            {
                return AdoBase.ExecuteDataset(cmdText, cmdType, cmdParms, connection, null);
            }
        }

        /// <summary>
        /// The connection is still open after the fill, and closing it is the caller's job.
        /// </summary>
        public static DataSet ExecuteDataset(DbConnection connection, string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            return AdoBase.ExecuteDataset(cmdText, cmdType, cmdParms, connection, null);
        }
        #endregion ExecuteDataSet

        #region ExecuteDataTable
        /// <summary>
        /// These work like the DataSet overloads, but Fill loads only the first result set into a
        /// single DataTable.
        /// </summary>
        public static DataTable ExecuteDataTable(string cmdText)
        {
            using (DbConnection connection = GetConnection(ConnectionString))
            {
                return AdoBase.ExecuteDataTable(cmdText, CommandType.Text, null, connection, null);
            }
        }
        public static DataTable ExecuteDataTable(string cmdText, params DbParameter[] cmdParms)
        {
            using (DbConnection connection = GetConnection(ConnectionString))
            {
                return AdoBase.ExecuteDataTable(cmdText, CommandType.Text, cmdParms, connection, null);
            }
        }
        public static DataTable ExecuteDataTable(string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            using (DbConnection connection = GetConnection(ConnectionString))
            {
                return AdoBase.ExecuteDataTable(cmdText, cmdType, cmdParms, connection, null);
            }
        }
        public static DataTable ExecuteDataTable(string connectionString, string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            using (DbConnection connection = GetConnection(connectionString))
            {
                return AdoBase.ExecuteDataTable(cmdText, cmdType, cmdParms, connection, null);
            }
        }
        public static DataTable ExecuteDataTable(DbConnection connection, string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            return AdoBase.ExecuteDataTable(cmdText, cmdType, cmdParms, connection, null);
        }
        #endregion ExecuteDataTable

        #region ExcuteScalar
        /// <summary>
        /// AdoBase returns the provider's scalar, which is the first column of the first row, and
        /// the using block then closes the connection.
        /// </summary>
        public static Object ExecuteScalar(string cmdText)
        {
            using (DbConnection connection = GetConnection(ConnectionString))
            {
                return AdoBase.ExecuteScalar(cmdText, CommandType.Text, null, connection, null);
            }
        }
        public static Object ExecuteScalar(string cmdText, params DbParameter[] cmdParms)
        {
            using (DbConnection connection = GetConnection(ConnectionString))
            {
                return AdoBase.ExecuteScalar(cmdText, CommandType.Text, cmdParms, connection, null);
            }
        }
        public static Object ExecuteScalar(string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            using (DbConnection connection = GetConnection(ConnectionString))
            {
                return AdoBase.ExecuteScalar(cmdText, cmdType, cmdParms, connection, null);
            }
        }
        public static Object ExecuteScalar(string connectionString, string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            using (DbConnection connection = GetConnection(connectionString))
            {
                return AdoBase.ExecuteScalar(cmdText, cmdType, cmdParms, connection, null);
            }
        }
        public static Object ExecuteScalar(DbConnection connection, string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            return AdoBase.ExecuteScalar(cmdText, cmdType, cmdParms, connection, null);
        }
        /// <summary>
        /// This runs inside the caller's transaction on trans.Connection, so commit and rollback
        /// stay with the caller.
        /// </summary>
        public static Object ExecuteScalar(DbTransaction trans, string cmdText, CommandType cmdType, params DbParameter[] cmdParms)
        {
            return AdoBase.ExecuteScalar(cmdText, cmdType, cmdParms, trans.Connection, trans);
        }
        #endregion ExcuteScalar

    }
}
