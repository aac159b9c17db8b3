/*
 * Data access for the [Rpt_Templates] table through DBHelper, exposed as one shared instance. Rows
 * are read by column position into TemplateEntity objects with their change flags cleared and
 * Content left null; content bytes are fetched separately through GetContent. Updates are built
 * from the entity's ModifiedProperties list, so only columns changed since loading are written,
 * while every statement receives the full parameter set from GenerateParams. Each write has an
 * overload with a DbTransaction and one without, and filter methods append the caller's WHERE text
 * as given.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;
using Peltazo.Reports.Entities;
using Peltazo.Data.DBUtility;
using Peltazo.Common.BaseDal;

namespace Peltazo.Reports.DAL
{
    public class TemplateDal : BaseDal,  IPeltazoDal<TemplateEntity, int>
    {
        #region Singleton
        private static TemplateDal dal = new TemplateDal();
        /// <summary>
        /// The singleton instance of TemplateDal.
        /// </summary>
        public static TemplateDal Instance
        {
            get
            {
                return dal;
            }
        }

        private TemplateDal()
        {

        }
        #endregion Singleton

        #region SQL Definations

        private const String SQL_INSERT = "INSERT INTO [Rpt_Templates]([TypeID],[Name],[CreateDate],[LastModify],[Status],[Deleted],[Content]) values (@TypeID,@Name,@CreateDate,@LastModify,@Status,@Deleted,@Content) SELECT @@IDENTITY";
        /// <summary>
        /// BatchDelete completes this with a parenthesised list of IDs.
        /// </summary>
        private const String SQL_BATCH_DELETE = "DELETE FROM [Rpt_Templates] WHERE [ID] IN ";
        private const String SQL_DELETE = "DELETE FROM [Rpt_Templates] WHERE [ID]=@ID";

        private const String SQL_LOGIC_DELETE = "UPDATE [Rpt_Templates] SET [Deleted] = 1 WHERE [ID]=@ID";

        #region Param Constants Definations
        /// <summary>
        /// GetContent passes this query, together with an ID, to TypeDal.Getbinary.
        /// </summary>
        private const String PARAM_SELECT_Content = "SELECT [Content] FROM [Rpt_Templates] ";

        private const String PARAM_ID = "@ID";
        private const String PARAM_TypeID = "@TypeID";
        private const String PARAM_Name = "@Name";
        private const String PARAM_CreateDate = "@CreateDate";
        private const String PARAM_LastModify = "@LastModify";
        private const String PARAM_Status = "@Status";
        private const String PARAM_Deleted = "@Deleted";
        private const String PARAM_Content = "@Content";
        #endregion

        /// <summary>
        /// Callers append a string that begins with WHERE or is empty, as GetEntity does with
        /// PARAM_WHERE_ID.
        /// </summary>
        private const String PARAM_SELECT_ALL = "SELECT * FROM [Rpt_Templates] ";
        private const string PARAM_SELECT_COUNT = "SELECT COUNT(*) FROM [Rpt_Templates] ";

        private const String PARAM_WHERE_ID = "WHERE [ID]=@ID ";
        #endregion SQL Definations

        /// <summary>
        /// 生成更新数据库的SQL语句。
        /// </summary>
        /// <param name="template">实体类</param>
        /// <returns>SQL语句</returns>
        private String GenerateSQLForUpdate(TemplateEntity template)
        {
            // Each flag such as [Name] becomes [Name]=@Name, the parameter name taken by stripping
            // the first and last characters. Flags "[Name],[Status]" give "UPDATE [Rpt_Templates]
            // SET [Name]=@Name,[Status]=@Status ", and the caller appends the WHERE clause. No
            // flags yields an empty string, which BatchUpdate treats as nothing to do.
            System.Text.StringBuilder sqlBuilder = new System.Text.StringBuilder("UPDATE [Rpt_Templates] SET ");
            String modifiedPropertiesTemp = template.ModifiedProperties.Trim();
            if (String.IsNullOrEmpty(modifiedPropertiesTemp))
            {
                return String.Empty;
            }
            String[] modifiedProperties = modifiedPropertiesTemp.Split(new char[] { ',' });
            for (int i = 0; i < modifiedProperties.Length; i++)
            {
                if (i == 0)
                    sqlBuilder.Append(modifiedProperties[i] + "=@" + modifiedProperties[i].Substring(1, modifiedProperties[i].Length - 2));
                else
                    sqlBuilder.Append("," + modifiedProperties[i] + "=@" + modifiedProperties[i].Substring(1, modifiedProperties[i].Length - 2));
            }
            sqlBuilder.Append(" ");
            return sqlBuilder.ToString();
        }

        private DbParameter[] GenerateParams(TemplateEntity template)
        {
            // All eight parameters are supplied every time, @ID included even for the insert, so
            // one array serves insert, update and the ID filter.
            DbParameter[] parameters = new DbParameter[]
			{
				DBHelper.CreateParameter(TemplateDal.PARAM_ID, DbType.Int32, template.ID),
				DBHelper.CreateParameter(TemplateDal.PARAM_TypeID, DbType.Int32, template.TypeID),
				DBHelper.CreateParameter(TemplateDal.PARAM_Name, DbType.String, template.Name),
				DBHelper.CreateParameter(TemplateDal.PARAM_CreateDate, DbType.DateTime, template.CreateDate),
				DBHelper.CreateParameter(TemplateDal.PARAM_LastModify, DbType.DateTime, template.LastModify),
				DBHelper.CreateParameter(TemplateDal.PARAM_Status, DbType.Byte, template.Status),
				DBHelper.CreateParameter(TemplateDal.PARAM_Deleted, DbType.Boolean, template.Deleted),
				DBHelper.CreateParameter(TemplateDal.PARAM_Content, DbType.Binary, template.Content)
			};
            return parameters;
        }

        public TemplateEntity GenerateTemplateEntity(System.Data.Common.DbDataReader dr)
        {
            TemplateEntity template = new TemplateEntity();

            // Columns are read by position, so the table's order must be ID, TypeID, Name,
            // CreateDate, LastModify, Status, Deleted; a NULL gives the type's default, or an
            // empty string for Name.
            template.ID = dr[0] == DBNull.Value ? default(Int32) : dr.GetInt32(0);
            template.TypeID = dr[1] == DBNull.Value ? default(Int32) : dr.GetInt32(1);
            template.Name = dr[2] == DBNull.Value ? String.Empty : dr.GetString(2);
            template.CreateDate = dr[3] == DBNull.Value ? default(DateTime) : dr.GetDateTime(3);
            template.LastModify = dr[4] == DBNull.Value ? default(DateTime) : dr.GetDateTime(4);
            template.Status = dr[5] == DBNull.Value ? default(Byte) : dr.GetByte(5);
            template.Deleted = dr[6] == DBNull.Value ? default(Boolean) : dr.GetBoolean(6);
            // Content is not read here; GetContent fetches the bytes when asked.
            template.Content = null;

            // Clears the flags the assignments above just set, so a loaded entity reports no
            // changes and a later Update writes only fields changed afterwards.
            template.ModifiedProperties = String.Empty;

            return template;
        }

        public Boolean Insert(ref TemplateEntity template)
        {
            return this.Insert(ref template, null);
        }
        public Boolean Insert(ref TemplateEntity template, DbTransaction transaction)
        {
            Object newID = null;
            if (transaction != null)
            {
                newID = DBHelper.ExecuteScalar(transaction, SQL_INSERT, CommandType.Text, GenerateParams(template));
            }
            else
            {
                newID = DBHelper.ExecuteScalar(SQL_INSERT, GenerateParams(template));
            }
            // A null result counts as failure and leaves the ID untouched; otherwise the new ID is
            // written back through ref, which also adds [ID] to the change flags when it differs
            // from the old value.
            if (newID != null)
            {
                template.ID = Convert.ToInt32(newID);
            }
            else
            {
                return false;
            }
            return true;
        }

        public Boolean BatchDelete(System.Collections.Generic.List<int> ids)
        {
            // An empty list runs no statement and returns false.
            if (ids.Count == 0) return false;
            StringBuilder builder = new StringBuilder("(");
            foreach (int id in ids)
            {
                builder.Append(id).Append(",");
            }
            // Drops the trailing comma, so IDs 3 and 5 give "(3,5)" and the statement ends WHERE
            // [ID] IN (3,5); the result is true when at least one row was deleted.
            builder.Remove(builder.Length - 1, 1);
            builder.Append(")");
            return DBHelper.ExecuteNonQuery(SQL_BATCH_DELETE + builder.ToString()) > 0;
        }

        public Boolean BatchDelete(System.Collections.Generic.List<int> ids, System.Data.Common.DbTransaction transaction)
        {
            if (ids.Count == 0) return false;
            StringBuilder builder = new StringBuilder("(");
            foreach (int id in ids)
            {
                builder.Append(id).Append(",");
            }
            builder.Remove(builder.Length - 1, 1);
            builder.Append(")");
            return DBHelper.ExecuteNonQuery(transaction, SQL_BATCH_DELETE + builder.ToString(), CommandType.Text) > 0;
        }

        public Boolean Delete(int id)
        {
            return DBHelper.ExecuteNonQuery(SQL_DELETE,
                DBHelper.CreateParameter(PARAM_ID, DbType.Int32, id)) > 0;
        }

        public Boolean Delete(int id, DbTransaction transaction)
        {
            return DBHelper.ExecuteNonQuery(transaction, SQL_DELETE,
                CommandType.Text, DBHelper.CreateParameter(PARAM_ID, DbType.Int32, id)) > 0;
        }

        /// <summary>
        /// Soft delete: sets [Deleted] = 1, which the [Deleted] = 0 filters in TemplateBll then
        /// exclude; true when a row with that ID exists.
        /// </summary>
        public Boolean LogicDelete(int id)
        {
            return DBHelper.ExecuteNonQuery(SQL_LOGIC_DELETE,
                DBHelper.CreateParameter(PARAM_ID, DbType.Int32, id)) > 0;
        }

        public Boolean LogicDelete(int id, DbTransaction transaction)
        {
            return DBHelper.ExecuteNonQuery(transaction, SQL_LOGIC_DELETE,
                CommandType.Text, DBHelper.CreateParameter(PARAM_ID, DbType.Int32, id)) > 0;
        }

        public Boolean Update(TemplateEntity template)
        {
            return BatchUpdate(template, PARAM_WHERE_ID);
        }

        public Boolean Update(TemplateEntity template, System.Data.Common.DbTransaction transaction)
        {
            return BatchUpdate(template, PARAM_WHERE_ID, transaction);
        }

        /// <summary>
        /// strWhere picks the rows: Update passes the ID filter, while SetDefault passes a TypeID
        /// filter to write the flagged columns on many rows. With no flagged column the &amp;&amp;
        /// stops before executing anything and the result is false.
        /// </summary>
        public Boolean BatchUpdate(TemplateEntity template, String strWhere)
        {
            String sql = GenerateSQLForUpdate(template);
            return sql.Length > 0 && DBHelper.ExecuteNonQuery(sql + strWhere, GenerateParams(template)) > 0;
        }

        public Boolean BatchUpdate(TemplateEntity template, String strWhere, System.Data.Common.DbTransaction transaction)
        {
            String sql = GenerateSQLForUpdate(template);
            return sql.Length > 0 && DBHelper.ExecuteNonQuery(transaction, sql + strWhere, CommandType.Text, GenerateParams(template)) > 0;
        }

        public TemplateEntity GetEntity(int id)
        {
            TemplateEntity template = null;

            // Null is returned when the reader is null or no row matches.
            using (DbDataReader dr = DBHelper.ExecuteReader(PARAM_SELECT_ALL + PARAM_WHERE_ID,
                DBHelper.CreateParameter(PARAM_ID, DbType.Int32, id)))
            {
                if (dr != null && dr.Read())
                {
                    template = GenerateTemplateEntity(dr);
                }
            }
            return template;
        }

        public List<TemplateEntity> GetEntities(String strWhere)
        {
            List<TemplateEntity> templates = new List<TemplateEntity>();
            using (DbDataReader dr = DBHelper.ExecuteReader(TemplateDal.PARAM_SELECT_ALL + strWhere))
            {
                if (dr != null)
                {
                    while (dr.Read())
                    {
                        templates.Add(GenerateTemplateEntity(dr));
                    }
                }
            }
            return templates;
        }

        public int GetCount(string strWhere)
        {
            Object val = DBHelper.ExecuteScalar(PARAM_SELECT_COUNT + strWhere);
            // A null scalar result is reported as a count of 0.
            return val == null ? 0 : Convert.ToInt32(val);
        }

        public byte[] GetContent(int typeID)
        {
            // The argument is forwarded with this table's content query; how the ID is applied is
            // decided inside TypeDal.Getbinary.
            return TypeDal.Instance.Getbinary(TemplateDal.PARAM_SELECT_Content, typeID);
        }
    }
}
