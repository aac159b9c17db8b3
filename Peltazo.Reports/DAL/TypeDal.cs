using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;

using Peltazo.Common.BaseDal;
using Peltazo.Data.DBUtility;
using Peltazo.Reports.Entities;

namespace Peltazo.Reports.DAL
{
    public class TypeDal : BaseDal, IPeltazoDal<TypeEntity, int>
    {
        private TypeDal() { }

        #region singleton
        private static TypeDal dal = new TypeDal();
        public static TypeDal Instance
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
        /// <param name="type"></param>
        /// <returns></returns>
        private string GenerateSQLForUpdate(TypeEntity type)
        {
            StringBuilder sqlBuilder = new StringBuilder("UPDATE [Rpt_Types] SET ");
            string modifiedProperties = type.ModifiedProperties.Trim();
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
        /// <param name="type"></param>
        /// <returns></returns>
        private DbParameter[] GenerateParams(TypeEntity type)
        {
            DbParameter[] parameters = 
            {
                DBHelper.CreateParameter(PARAM_ID, DbType.Int32, type.ID),
                DBHelper.CreateParameter(PARAM_Name, DbType.String, type.Name),
                DBHelper.CreateParameter(PARAM_DeptID, DbType.Int32, type.DeptID),
                DBHelper.CreateParameter(PARAM_Deleted, DbType.Boolean, type.Deleted),
                DBHelper.CreateParameter(PARAM_Content, DbType.Binary, type.Content),
                DBHelper.CreateParameter(PARAM_PreviewData, DbType.Binary, type.PreviewData)
            };
            return parameters;
        }
        #endregion

        #region GenerateTypeEntity
        /// <summary>
        /// Generate entity from DbDataReader
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public TypeEntity GenerateTypeEntity(DbDataReader dr)
        {
            TypeEntity type = new TypeEntity();
            type.ID = dr[0] == DBNull.Value ? 0 : dr.GetInt32(0);
            type.Name = dr[1] == DBNull.Value ? "" : dr.GetString(1);
            type.DeptID = dr[2] == DBNull.Value ? 0 : dr.GetInt32(2);
            type.Deleted = dr[3] == DBNull.Value ? false : dr.GetBoolean(3);
            type.Content = null;
            type.PreviewData = null;
            type.ModifiedProperties = string.Empty;
            return type;
        }
        #endregion

        #region Getbinary
        /// <summary>
        /// Get special image binary
        /// </summary>
        /// <param name="select"></param>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        public byte[] Getbinary(string select, int primaryKey)
        {
            byte[] content = null;
            string sql = select + PARAM_WHERE_ID;
            DbParameter[] parameters = {
                                DBHelper.CreateParameter(PARAM_ID, DbType.Int32, primaryKey)
                                       };
            using (DbDataReader dr = DBHelper.ExecuteReader(sql, parameters))
            {
                if (dr != null && dr.Read() && dr[0] != DBNull.Value)
                {
                    long fileSize = dr.GetBytes(0, 0, null, 0, 0);
                    content = new byte[fileSize];
                    dr.GetBytes(0, 0, content, 0, (int)fileSize);
                }
            }
            return content;
        }
        #endregion

        #endregion

        #region create method

        #region Insert
        #region Constants SQL_INSERT
        /// <summary>
        /// SQL operation string for Insert operation
        /// </summary>
        private const string SQL_INSERT = "INSERT INTO [Rpt_Types]([Name],[DeptID],[Deleted],[Content],[PreviewData]) values (@Name,@DeptID,@Deleted,@Content,@PreviewData) SELECT @@IDENTITY";
        #endregion
        /// <summary>
        /// Insert entity(entire row of data) in database
        /// </summary>
        /// <param name="type">entity to be inserted in database</param>
        /// <returns></returns>
        public bool Insert(ref TypeEntity type)
        {
            return Insert(ref type, null);
        }

        /// <summary>
        /// Insert type using the specified transaction.
        /// </summary>
        /// <param name="type">type.</param>
        /// <param name="transaction">transaction.</param>
        /// <returns></returns>
        public bool Insert(ref TypeEntity type, DbTransaction transaction)
        {
            object identity = null;
            DbParameter[] parameters = GenerateParams(type);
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
                type.ID = Convert.ToInt32(identity);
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
        private const string SQL_BATCH_DELETE = "DELETE FROM [Rpt_Types] WHERE [ID] IN ";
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
        private const string SQL_DELETE = "DELETE FROM [Rpt_Types] WHERE [ID]=@ID";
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
        private const string SQL_LOGIC_DELETE = "UPDATE [Rpt_Types] SET [Deleted] = 1 WHERE [ID]=@ID";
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
        /// <param name="type"></param>
        /// <returns></returns>
        public bool Update(TypeEntity type)
        {
            return BatchUpdate(type, PARAM_WHERE_ID);
        }

        /// <summary>
        /// Update a type using the specified transaction.
        /// </summary>
        /// <param name="type">type.</param>
        /// <param name="transaction">transaction.</param>
        /// <returns></returns>
        public bool Update(TypeEntity type, DbTransaction transaction)
        {
            return BatchUpdate(type, PARAM_WHERE_ID, transaction);
        }

        /// <summary>
        /// BatchUpdate an entity from database
        /// </summary>
        /// <param name="type">entity to update</param>
        /// <param name="strWhere">where clause</param>
        /// <returns></returns>
        public bool BatchUpdate(TypeEntity type, string strWhere)
        {
            string sql = GenerateSQLForUpdate(type);
            return sql.Length > 0 && DBHelper.ExecuteNonQuery(sql + strWhere, GenerateParams(type)) > 0;
        }

        /// <summary>
        /// Batch Update an entity from database in the specified transaction
        /// </summary>
        /// <param name="type">entity to update</param>
        /// <param name="strWhere">where clause</param>
        /// <param name="transaction">transaction</param>
        /// <returns></returns>
        public bool BatchUpdate(TypeEntity type, string strWhere, DbTransaction transaction)
        {
            string sql = GenerateSQLForUpdate(type);
            return sql.Length > 0 && DBHelper.ExecuteNonQuery(transaction, sql + strWhere, CommandType.Text, GenerateParams(type)) > 0;
        }
        #endregion

        #endregion

        #region retrieve method

        #region Constants SQL_SELECT_ENTITY
        /// <summary>
        /// SQL operation string for Select operation
        /// </summary>
        private const string PARAM_SELECT_ALL = "SELECT * FROM [Rpt_Types] ";
        /// <summary>
        /// SQL operation string for Select operation
        /// </summary>
        private const string PARAM_SELECT_Content = "SELECT [Content] FROM [Rpt_Types] ";
        /// <summary>
        /// SQL operation string for Select operation
        /// </summary>
        private const string PARAM_SELECT_PreviewData = "SELECT [PreviewData] FROM [Rpt_Types] ";
        #endregion

        #region GetEntity
        /// <summary>
        /// Get an entity from database by primary key
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public TypeEntity GetEntity(int id)
        {
            TypeEntity type = null;
            string sql = PARAM_SELECT_ALL + PARAM_WHERE_ID;
            DbParameter[] parameters = { DBHelper.CreateParameter(PARAM_ID, DbType.Int32, id) };
            using (DbDataReader dr = DBHelper.ExecuteReader(sql, parameters))
            {
                if (dr != null && dr.Read())
                {
                    type = GenerateTypeEntity(dr);
                }
            }
            return type;
        }
        #endregion

        #region GetEntities
        /// <summary>
        /// Get a entities list from database
        /// </summary>
        /// <param name="strWhere">if null or empty,will search all,otherwise use where clause</param>
        /// <returns></returns>
        public List<TypeEntity> GetEntities(string strWhere)
        {
            List<TypeEntity> types = new List<TypeEntity>();
            string sql = PARAM_SELECT_ALL + strWhere;
            using (DbDataReader dr = DBHelper.ExecuteReader(sql))
            {
                if (dr != null)
                {
                    while (dr.Read())
                    {
                         types.Add(GenerateTypeEntity(dr));
                    }
                }
            }
            return types;
        }
        #endregion

        #region GetCount
        #region Constants SQL_SELECT_COUNT
        /// <summary>
        /// SQL operation string for Select operation
        /// </summary>
        private const string PARAM_SELECT_COUNT = "SELECT COUNT(*) FROM [Rpt_Types] ";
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
        /// <param name="typeID">primary key value</param>
        /// <returns></returns>
        public byte[] GetContent(int typeID)
        {
            return Getbinary(PARAM_SELECT_Content, typeID);
        }

        /// <summary>
        /// Get PreviewData
        /// </summary>
        /// <param name="typeID">primary key value</param>
        /// <returns></returns>
        public byte[] GetPreviewData(int typeID)
        {
            return Getbinary(PARAM_SELECT_PreviewData, typeID);
        }
        #endregion
        #endregion

        #region Constants
        /// <summary>
        /// Column [ID] 
        /// </summary>
        private const string PARAM_ID="@ID";
        /// <summary>
        /// Column [Name] 
        /// </summary>
        private const string PARAM_Name="@Name";
        /// <summary>
        /// Column [DeptID] 
        /// </summary>
        private const string PARAM_DeptID="@DeptID";
        /// <summary>
        /// Column [Deleted] 
        /// </summary>
        private const string PARAM_Deleted="@Deleted";
        /// <summary>
        /// Column [Content] 
        /// </summary>
        private const string PARAM_Content="@Content";
        /// <summary>
        /// Column [PreviewData] 
        /// </summary>
        private const string PARAM_PreviewData="@PreviewData";
        #endregion

        #region WHERE Clause

        /// <summary>
        /// WHERE ID
        /// </summary>
        private const string PARAM_WHERE_ID="WHERE [ID]=@ID ";

        #endregion


    }
}
