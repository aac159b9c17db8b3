using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Text;

using Peltazo.Common.BaseDal;
using Peltazo.Data.DBUtility;
using Peltazo.Reports.Entities;
using System.Reflection;

namespace Peltazo.Reports.DAL
{
    public class ReportDal : BaseDal, IPeltazoDal<ReportEntity, int>
    {
        private ReportDal() { }

        #region singleton
        private static ReportDal dal = new ReportDal();
        public static ReportDal Instance
        {
            get
            {
                return dal;
            }
        }
        #endregion

        #region internal method

        #region GenerateSQLForUpdate
        /// <summary>
        /// Dynamic sql on Update operation
        /// </summary>
        /// <param name="report"></param>
        /// <returns></returns>
        private string GenerateSQLForUpdate(ReportEntity report)
        {
            StringBuilder sqlBuilder = new StringBuilder("UPDATE [Rpt_Reports] SET ");
            string modifiedProperties = report.ModifiedProperties.Trim();
            if (string.IsNullOrEmpty(modifiedProperties))
            {
                return string.Empty;
            }

            string[] properties = modifiedProperties.Split(new char[] { ',' });
            for (int i = 0; i < properties.Length; i++)
            {
                if (i == 0)
                {
                    sqlBuilder.Append(properties[i] + "=@" + properties[i].Substring(1, properties[i].Length - 2));
                }
                else
                {
                    sqlBuilder.Append("," + properties[i] + "=@" + properties[i].Substring(1, properties[i].Length - 2));
                }
            }
            sqlBuilder.Append(" ");
            return sqlBuilder.ToString();
        }
        #endregion

        #region GenerateParams
        /// <summary>
        /// Set param's values from entity to parameters
        /// </summary>
        /// <param name="report"></param>
        /// <returns></returns>
        private DbParameter[] GenerateParams(ReportEntity report)
        {
            DbParameter[] parameters = 
            {
                DBHelper.CreateParameter(PARAM_ID, DbType.Int32, report.ID),
                DBHelper.CreateParameter(PARAM_TemplateID, DbType.Int32, report.TemplateID),
                DBHelper.CreateParameter(PARAM_CreateDate, DbType.DateTime, report.CreateDate),
                DBHelper.CreateParameter(PARAM_Status, DbType.Byte, report.Status),
                DBHelper.CreateParameter(PARAM_Deleted, DbType.Boolean, report.Deleted),
                DBHelper.CreateParameter(PARAM_Content, DbType.Binary, report.Content)
            };
            return parameters;
        }
        #endregion

        #region GenerateReportEntity
        /// <summary>
        /// Generate entity from DbDataReader
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public ReportEntity GenerateReportEntity(DbDataReader dr)
        {
            ReportEntity report = new ReportEntity();
            report.ID = dr[0] == DBNull.Value ? 0 : dr.GetInt32(0);
            report.TemplateID = dr[1] == DBNull.Value ? 0 : dr.GetInt32(1);
            report.CreateDate = dr[2] == DBNull.Value ? default(DateTime) : dr.GetDateTime(2);
            report.Status = dr[3] == DBNull.Value ? (byte)0 : dr.GetByte(3);
            report.Deleted = dr[4] == DBNull.Value ? false : dr.GetBoolean(4);
            report.Content = null;
            report.ModifiedProperties = string.Empty;
            return report;
        }
        #endregion

        #endregion

        #region create method

        #region Insert
        #region Constants SQL_INSERT
        /// <summary>
        /// SQL operation string for Insert operation
        /// </summary>
        private const string SQL_INSERT = "INSERT INTO [Rpt_Reports]([TemplateID],[CreateDate],[Status],[Deleted],[Content]) values (@TemplateID,@CreateDate,@Status,@Deleted,@Content) SELECT @@IDENTITY";
        #endregion
        /// <summary>
        /// Insert entity(entire row of data) in database
        /// </summary>
        /// <param name="report">entity to be inserted in database</param>
        /// <returns></returns>
        public bool Insert(ref ReportEntity report)
        {
            return Insert(ref report, null);
        }

        /// <summary>
        /// Insert report using the specified transaction.
        /// </summary>
        /// <param name="report">report.</param>
        /// <param name="transaction">transaction.</param>
        /// <returns></returns>
        public bool Insert(ref ReportEntity report, DbTransaction transaction)
        {
            object identity = null;
            DbParameter[] parameters = GenerateParams(report);
            if (transaction != null)
            {
                identity = DBHelper.ExecuteScalar(transaction, SQL_INSERT, CommandType.Text, parameters);
            }
            else
            {
                identity = DBHelper.ExecuteScalar(SQL_INSERT, parameters);
            }
            if (identity != null)
            {
                report.ID = Convert.ToInt32(identity);
            }
            else
            {
                return false;
            }
            return true;
        }
        #endregion

        #endregion

        #region remove method

        #region BatchDelete
        #region Constants SQL_BATCH_DELETE
        /// <summary>
        /// SQL operation string for Delete operation
        /// </summary>
        private const string SQL_BATCH_DELETE = "DELETE FROM [Rpt_Reports] WHERE [ID] IN ";
        #endregion
        /// <summary>
        /// Batch Delete to Objects (produce an effective Sql operation)
        /// </summary>
        /// <param name="ids">list of ids</param>
        /// <returns></returns>
        public bool BatchDelete(List<int> ids)
        {
            if (ids.Count == 0) return false;
            StringBuilder builder = new StringBuilder("(");
            foreach (int id in ids)
            {
                builder.Append(id).Append(",");
            }
            builder.Remove(builder.Length - 1, 1);
            builder.Append(")");
            return DBHelper.ExecuteNonQuery(SQL_BATCH_DELETE + builder.ToString()) > 0;
        }

        /// <summary>
        /// Batch Delete to objects in a specified transaction
        /// </summary>
        /// <param name="ids">list of ids</param>
        /// <param name="transaction">specified transaction</param>
        /// <returns></returns>
        public bool BatchDelete(List<int> ids, DbTransaction transaction)
        {
            if (ids.Count == 0) return false;
            StringBuilder builder = new StringBuilder("(");
            foreach (int id in ids)
            {
                builder.Append(id).Append(",");
            }
            builder.Remove(builder.Length - 1, 1);
            builder.Append(")");
            return DBHelper.ExecuteNonQuery(transaction, SQL_BATCH_DELETE + builder.ToString(), CommandType.Text, new DbParameter[0]) > 0;
        }
        #endregion

        #region Constants SQL_DELETE
        /// <summary>
        /// Sql operation string for Delete operation
        /// </summary>
        private const string SQL_DELETE = "DELETE FROM [Rpt_Reports] WHERE [ID]=@ID";
        #endregion
        /// <summary>
        /// Delete an entity from database by primary key
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool Delete(int id)
        {
            DbParameter[] parameters = { DBHelper.CreateParameter(PARAM_ID, DbType.Int32, id) };
            return DBHelper.ExecuteNonQuery(SQL_DELETE, parameters) > 0;
        }
        #region Constants SQL_DELETE
        /// <summary>
        /// Delete in transaction
        /// </summary>
        /// <param name="id">primary key value</param>
        /// <param name="transaction">transaction</param>
        /// <returns></returns>
        public bool Delete(int id, DbTransaction transaction)
        {
            DbParameter[] parameters = { DBHelper.CreateParameter(PARAM_ID, DbType.Int32, id) };
            return DBHelper.ExecuteNonQuery(transaction, SQL_DELETE, CommandType.Text, parameters) > 0;
        }
        #endregion

        #region Constants SQL_LOGIC_DELETE
        /// <summary>
        /// Sql operation string for Logic Delete operation
        /// </summary>
        private const string SQL_LOGIC_DELETE = "UPDATE [Rpt_Reports] SET [Deleted] = 1 WHERE [ID]=@ID";
        #endregion
        /// <summary>
        /// Logic Delete an entity from database by primary key
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool LogicDelete(int id)
        {
            DbParameter[] parameters = { DBHelper.CreateParameter(PARAM_ID, DbType.Int32, id) };
            return DBHelper.ExecuteNonQuery(SQL_LOGIC_DELETE, parameters) > 0;
        }

        #region Constants SQL_LOGIC_DELETE
        /// <summary>
        /// Logic Delete an entity from database by primary key in specified transaction
        /// </summary>
        /// <param name="id">primary key value</param>
        /// <param name="transaction">transaction</param>
        /// <returns></returns>
        public bool LogicDelete(int id, DbTransaction transaction)
        {
            DbParameter[] parameters = { DBHelper.CreateParameter(PARAM_ID, DbType.Int32, id) };
            return DBHelper.ExecuteNonQuery(transaction, SQL_LOGIC_DELETE, CommandType.Text, parameters) > 0;
        }

        #endregion
        #endregion

        #region modify method

        #region BatchUpdate
        /// <summary>
        /// Update an entity from database
        /// </summary>
        /// <param name="report"></param>
        /// <returns></returns>
        public bool Update(ReportEntity report)
        {
            return BatchUpdate(report, PARAM_WHERE_ID);
        }

        /// <summary>
        /// Update a report using the specified transaction.
        /// </summary>
        /// <param name="report">report.</param>
        /// <param name="transaction">transaction.</param>
        /// <returns></returns>
        public bool Update(ReportEntity report, DbTransaction transaction)
        {
            return BatchUpdate(report, PARAM_WHERE_ID, transaction);
        }

        /// <summary>
        /// BatchUpdate an entity from database
        /// </summary>
        /// <param name="report">entity to update</param>
        /// <param name="strWhere">where clause</param>
        /// <returns></returns>
        public bool BatchUpdate(ReportEntity report, string strWhere)
        {
            string sql = GenerateSQLForUpdate(report);
            return sql.Length > 0 && DBHelper.ExecuteNonQuery(sql + strWhere, GenerateParams(report)) > 0;
        }

        /// <summary>
        /// Batch Update an entity from database in the specified transaction
        /// </summary>
        /// <param name="report">entity to update</param>
        /// <param name="strWhere">where clause</param>
        /// <param name="transaction">transaction</param>
        /// <returns></returns>
        public bool BatchUpdate(ReportEntity report, string strWhere, DbTransaction transaction)
        {
            string sql = GenerateSQLForUpdate(report);
            return sql.Length > 0 && DBHelper.ExecuteNonQuery(transaction, sql + strWhere, CommandType.Text, GenerateParams(report)) > 0;
        }
        #endregion

        #endregion

        #region retrieve method

        #region Constants SQL_SELECT_ENTITY
        /// <summary>
        /// SQL operation string for Content
        /// </summary>
        private const string PARAM_SELECT_Content = "SELECT [Content] FROM [Rpt_Reports] ";
        /// <summary>
        /// SQL operation string for Select operation
        /// </summary>
        private const string PARAM_SELECT_ALL = "SELECT * FROM [Rpt_Reports] ";
        #endregion

        #region GetEntity
        /// <summary>
        /// Get an entity from database by primary key
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReportEntity GetEntity(int id)
        {
            ReportEntity report = null;
            string sql = PARAM_SELECT_ALL + PARAM_WHERE_ID;
            DbParameter[] parameters = { DBHelper.CreateParameter(PARAM_ID, DbType.Int32, id) };
            using (DbDataReader dr = DBHelper.ExecuteReader(sql, parameters))
            {
                if (dr != null && dr.Read())
                {
                    report = GenerateReportEntity(dr);
                }
            }
            return report;
        }
        #endregion

        #region GetEntities
        /// <summary>
        /// Get a entities list from database
        /// </summary>
        /// <param name="strWhere">if null or empty,will search all,otherwise use where clause</param>
        /// <returns></returns>
        public List<ReportEntity> GetEntities(string strWhere)
        {
            List<ReportEntity> reports = new List<ReportEntity>();
            string sql = PARAM_SELECT_ALL + strWhere;
            using (DbDataReader dr = DBHelper.ExecuteReader(sql))
            {
                if (dr != null)
                {
                    while (dr.Read())
                    {
                         reports.Add(GenerateReportEntity(dr));
                    }
                }
            }
            return reports;
        }
        #endregion

        #region GetCount
        #region Constants SQL_SELECT_COUNT
        /// <summary>
        /// SQL operation string for Select operation
        /// </summary>
        private const string PARAM_SELECT_COUNT = "SELECT COUNT(*) FROM [Rpt_Reports] ";
        #endregion

        /// <summary>
        /// Get page count 
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public int GetCount(string strWhere)
        {
            string sql = PARAM_SELECT_COUNT + strWhere;
            object result = DBHelper.ExecuteScalar(sql);
            return result == null ? 0 : Convert.ToInt32(result);
        }
        #endregion

        #region Getbinary
        /// <summary>
        /// Get Content
        /// </summary>
        /// <param name="reportID">primary key value</param>
        /// <returns></returns>
        public byte[] GetContent(int reportID)
        {
            return TypeDal.Instance.Getbinary(PARAM_SELECT_Content, reportID);
        }
        #endregion

        #region public method DataTable
        /// <summary>
        /// Convert Base Entity List<T> to Typed DataSet
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list">base entity list</param>
        /// <returns></returns>
        public static DataSet ConvertToDataSet<T>(IList<T> list)
        {
            if (list == null || list.Count <= 0)
            {
                return null;
            }

            DataSet ds = new DataSet();
            DataTable dt = new DataTable(typeof(T).Name);
            DataColumn column;
            DataRow row;
            PropertyInfo[] myPropertyInfo = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (T t in list)
            {
                if (t == null)
                {
                    continue;
                }

                row = dt.NewRow();

                for (int i = 0, j = myPropertyInfo.Length; i < j; i++)
                {
                    PropertyInfo pi = myPropertyInfo[i];

                    string name = pi.Name;

                    if (dt.Columns[name] == null)
                    {
                        column = new DataColumn(name, pi.PropertyType);
                        dt.Columns.Add(column);
                    }

                    row[name] = pi.GetValue(t, null) ?? DBNull.Value;
                }
                dt.Rows.Add(row);
            }
            ds.Tables.Add(dt);
            return ds;
        }
        #endregion

        #endregion

        #region Constants
        /// <summary>
        /// Column [ID] 
        /// </summary>
        private const string PARAM_ID="@ID";
        /// <summary>
        /// Column [TemplateID] 
        /// </summary>
        private const string PARAM_TemplateID="@TemplateID";
        /// <summary>
        /// Column [CreateDate] 
        /// </summary>
        private const string PARAM_CreateDate="@CreateDate";
        /// <summary>
        /// Column [Status] 
        /// </summary>
        private const string PARAM_Status="@Status";
        /// <summary>
        /// Column [Deleted] 
        /// </summary>
        private const string PARAM_Deleted="@Deleted";
        /// <summary>
        /// Column [Content] 
        /// </summary>
        private const string PARAM_Content="@Content";
        #endregion

        #region WHERE Clause

        /// <summary>
        /// WHERE ID
        /// </summary>
        private const string PARAM_WHERE_ID="WHERE [ID]=@ID ";

        #endregion


    }
}
