/*
 * Runs a single ADO.NET command on a connection and optional transaction that the caller supplies,
 * and returns a row count, a scalar, a reader, a DataSet or a DataTable. Each public method
 * creates a command from the connection. It then calls PrepareCommand to check the inputs, open
 * the connection if needed, and attach the text, type, transaction and parameters, and only then
 * executes. Afterwards the parameters are detached so the same DbParameter objects can be bound
 * again. The caller owns the connection's lifetime, except in ExecuteReader, where closing the
 * returned reader also closes the connection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace Peltazo.Data.DBUtility
{
    internal sealed class AdoBase
    {
        #region ADO.NET Base Code
        public static int ExecuteNonQuery(string cmdText, CommandType cmdType, DbParameter[] dbParams, DbConnection objDbConn, DbTransaction objDbTran)
        {
            DbCommand objCommand = objDbConn.CreateCommand();
            try
            {
                PrepareCommand(cmdText, cmdType, dbParams, objCommand, objDbConn, objDbTran);
                return objCommand.ExecuteNonQuery();
            }
            finally
            {
                // Parameters are cleared after execution, failed or not, so the caller's
                // DbParameter instances are detached and can be added to a new command without a
                // "parameter already belongs to a collection" error.
                objCommand.Parameters.Clear();
            }
        }

        /// <summary>
        /// The connection stays open after this returns and is closed only when the caller closes
        /// or disposes the reader. If clearCommand is true, every parameter is removed. If it is
        /// false, ClearCommand decides, and it keeps the parameters when any of them is not pure
        /// input.
        /// </summary>
        public static DbDataReader ExecuteReader(string cmdText, CommandType cmdType, DbParameter[] dbParams, DbConnection objDbConn, DbTransaction objDbTran, bool clearCommand)
        {
            DbCommand objCommand = objDbConn.CreateCommand();
            try
            {
                PrepareCommand(cmdText, cmdType, dbParams, objCommand, objDbConn, objDbTran);


                //使用 CommandBehaviour.CloseConnection 关闭 DataReader 必须关闭连接


                DbDataReader myReader = objCommand.ExecuteReader(CommandBehavior.CloseConnection);

                //执行完操作之后清除参数,以便下次可以重新绑定参数
                if (clearCommand) objCommand.Parameters.Clear(); else ClearCommand(objCommand);

                return myReader;
            }
            catch
            {
                // When an exception occurs there is no reader to close the connection later, so
                // the parameters are detached and the connection is closed here before rethrowing.
                objCommand.Parameters.Clear();
                objDbConn.Close();
                throw;
            }
        }

        public static object ExecuteScalar(string cmdText, CommandType cmdType, DbParameter[] dbParams, DbConnection objDbConn, DbTransaction objDbTran)
        {
            DbCommand objCommand = objDbConn.CreateCommand();
            try
            {
                PrepareCommand(cmdText, cmdType, dbParams, objCommand, objDbConn, objDbTran);
                return objCommand.ExecuteScalar();
            }
            finally
            {
                objCommand.Parameters.Clear();
            }
        }

        public static DataSet ExecuteDataset(string cmdText, CommandType cmdType, DbParameter[] dbParams, DbConnection objDbConn, DbTransaction objDbTran)
        {
            DbCommand myCommand = objDbConn.CreateCommand();
            // PrepareCommand runs before the adapter is chosen, so the connection is already open
            // if adapter creation fails afterwards.
            PrepareCommand(cmdText, cmdType, dbParams, myCommand, objDbConn, objDbTran);

            //创建适配器
            DbDataAdapter adapter;
            try
            {
                // The namespace of the connection's type is used as the provider invariant name;
                // for example, SqlConnection gives System.Data.SqlClient. If that name is not
                // registered, GetFactory throws and the catch creates the MySQL adapter by type
                // name from the mysql.data assembly instead.
                adapter = DbProviderFactories.GetFactory(objDbConn.GetType().Namespace).CreateDataAdapter();
            }
            catch (Exception)
            {
                adapter = (DbDataAdapter)Assembly.Load("mysql.data").CreateInstance("MySql.Data.MySqlClient.MySqlDataAdapter");
            }
            adapter.SelectCommand = myCommand;
            DataSet objDataSet = new DataSet();

            //填充数据集
            try
            {
                // Fill uses the connection that is already open and leaves it open, so closing it
                // is left to whoever owns the connection.
                adapter.Fill(objDataSet);
            }
            finally
            {
                myCommand.Parameters.Clear();
            }

            return objDataSet;
        }

        public static DataTable ExecuteDataTable(string cmdText, CommandType cmdType, DbParameter[] dbParams, DbConnection objDbConn, DbTransaction objDbTran)
        {

            DbCommand myCommand = objDbConn.CreateCommand();
            PrepareCommand(cmdText, cmdType, dbParams, myCommand, objDbConn, objDbTran);

            DbDataAdapter adapter;
            try
            {
                // This uses the same adapter lookup and MySQL fallback as ExecuteDataset.
                adapter = DbProviderFactories.GetFactory(objDbConn.GetType().Namespace).CreateDataAdapter();
            }
            catch (Exception)
            {
                adapter = (DbDataAdapter)Assembly.Load("mysql.data").CreateInstance("MySql.Data.MySqlClient.MySqlDataAdapter");

            }
            adapter.SelectCommand = myCommand;
            DataTable objDataTable = new DataTable();

            //填充数据集
            try
            {
                adapter.Fill(objDataTable);
            }
            finally
            {
                myCommand.Parameters.Clear();
            }

            return objDataTable;
        }

        #endregion

        #region private methods
        /// <summary>
        /// All checks run before the connection is touched. A null connection throws, as does empty
        /// text, or a transaction whose Connection is null, which is how ADO.NET reports a
        /// transaction that has been committed or rolled back. Any state other than Open causes
        /// Open to be called, and a null parameter array adds nothing.
        /// </summary>
        private static void PrepareCommand(string cmdText, CommandType cmdType, DbParameter[] cmdParms, DbCommand cmd, DbConnection connection, DbTransaction trans)
        {
            if (connection == null)
                throw new ArgumentNullException("数据库连接器为空！");

            if (string.IsNullOrEmpty(cmdText))
                throw new ArgumentNullException("要执行的存储过程或T-Sql查询语句为空！");

            if (trans != null && trans.Connection == null)
                throw new ArgumentException("事务已经回滚或提交, 请提供可用的Transaction.", "transaction");

            if (connection.State != ConnectionState.Open)
                connection.Open();
            cmd.CommandText = cmdText;

            cmd.CommandType = cmdType;


            if (trans != null) cmd.Transaction = trans;
            if (cmdParms != null)
            {
                foreach (DbParameter parm in cmdParms)
                {
                    cmd.Parameters.Add(parm);
                }
            }

        }
        /// <summary>
        /// Parameters are cleared only if every one has Input direction. Example: with an Input id
        /// and an Output total, the loop stops at total, canClear stays false, and both parameters
        /// remain attached to this command.
        /// </summary>
        private static void ClearCommand(DbCommand command)
        {
            bool canClear = true;
            foreach (DbParameter commandParameter in command.Parameters)
            {
                if (commandParameter.Direction != ParameterDirection.Input)
                {
                    canClear = false;
                    break;
                }
            }

            if (canClear)
            {
                command.Parameters.Clear();
            }
        }
        #endregion
    }
}
