/*
 * Runs each DBHelper overload family against one provider, then checks how a fresh AppDomain
 * behaves before any SetType call and how ExecuteTrans handles commits and rollbacks.
 * RunEveryFamily holds the shared script, and the two provider tests only choose the connection
 * string and provider before calling it. DBHelper's connection string and provider are static, so
 * every test sets them itself. Dispose puts the SqlConn settings back afterwards.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;
using Peltazo.Data.DBUtility;
using Xunit;

namespace Peltazo.Tests
{
    /// <summary>
    /// Every DBHelper family, on the SQL Server stand-in and straight on MariaDB.
    /// </summary>
    public class DBHelperTests : IDisposable
    {
        /// <summary>
        /// Placeholder names must match the ones built by Parameters. The reader checks below read
        /// columns by ordinal (1 TypeID, 2 Name, 3 CreateDate, 5 Status, 6 Deleted, 7 Content), so
        /// the table's column order matters too.
        /// </summary>
        private const string Insert = "INSERT INTO Rpt_Templates(TypeID,Name,CreateDate,Status,Deleted,Content) values (@TypeID,@Name,@CreateDate,@Status,@Deleted,@Content)";
        /// <summary>
        /// Has a nonzero seconds part, and ordinal 3 must read back equal to it, so the round trip
        /// has to keep full seconds.
        /// </summary>
        private static readonly DateTime Created = new DateTime(2024, 2, 29, 13, 45, 10);

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with empty tables.
        /// </summary>
        public DBHelperTests()
        {
            Db.Reset();
        }

        /// <summary>
        /// Resets the static DBHelper settings, so a test that switched to MySql does not leave
        /// later tests on that provider.
        /// </summary>
        public void Dispose()
        {
            Db.UseSqlServer();
        }

        /// <summary>
        /// Returns parameters in the Insert placeholder order. A null name or content is passed
        /// through unchanged, which is how the NULL rows are made.
        /// </summary>
        private static DbParameter[] Parameters(int typeId, string name, byte[] content)
        {
            return new[]
            {
                DBHelper.CreateParameter("@TypeID", DbType.Int32, typeId),
                DBHelper.CreateParameter("@Name", DbType.String, name),
                DBHelper.CreateParameter("@CreateDate", DbType.DateTime, Created),
                DBHelper.CreateParameter("@Status", DbType.Byte, (byte)1),
                DBHelper.CreateParameter("@Deleted", DbType.Boolean, true),
                DBHelper.CreateParameter("@Content", DbType.Binary, content)
            };
        }

        /// <summary>
        /// Inserts TypeIDs 1, 2 and 3, updates all three and deletes 3. From the count checks
        /// onward, two rows remain. connectionString feeds the overloads that take an explicit
        /// connection string.
        /// </summary>
        private static void RunEveryFamily(string connectionString)
        {
            // Holds 20000 bytes. The cast wraps each index mod 256, so all byte values occur, and
            // the array is large enough to test a long blob round trip.
            byte[] large = Enumerable.Range(0, 20000).Select(i => (byte)i).ToArray();
            Assert.Equal(1, DBHelper.ExecuteNonQuery(Insert, Parameters(1, "模板", large)));
            Assert.Equal(1, DBHelper.ExecuteNonQuery(Insert, CommandType.Text, Parameters(2, null, null)));
            Assert.Equal(1, DBHelper.ExecuteNonQuery(connectionString, Insert, CommandType.Text, Parameters(3, "c", new byte[0])));
            // Has no WHERE clause, so the result must be all three rows inserted above.
            Assert.Equal(3, DBHelper.ExecuteNonQuery("UPDATE Rpt_Templates SET LastModify = CreateDate"));
            using (DbConnection connection = DBHelper.GetConnection())
            {
                // Removes TypeID 3 on the caller's connection, which the scalar on the next line
                // reuses. That leaves a count of 2.
                Assert.Equal(1, DBHelper.ExecuteNonQuery(connection, "DELETE FROM Rpt_Templates WHERE TypeID=@TypeID", CommandType.Text, DBHelper.CreateParameter("@TypeID", DbType.Int32, 3)));
                Assert.Equal(2L, Convert.ToInt64(DBHelper.ExecuteScalar(connection, "SELECT COUNT(*) FROM Rpt_Templates", CommandType.Text)));
            }

            Assert.Equal(2L, Convert.ToInt64(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM Rpt_Templates")));
            Assert.Equal("模板", DBHelper.ExecuteScalar("SELECT Name FROM Rpt_Templates WHERE TypeID=@TypeID", DBHelper.CreateParameter("@TypeID", DbType.Int32, 1)));
            Assert.Equal(DBNull.Value, DBHelper.ExecuteScalar("SELECT Name FROM Rpt_Templates WHERE TypeID=2", CommandType.Text));
            // After the delete, 2 is the highest TypeID left.
            Assert.Equal(2, Convert.ToInt32(DBHelper.ExecuteScalar(connectionString, "SELECT MAX(TypeID) FROM Rpt_Templates", CommandType.Text)));
            string text = new string('x', 5000);
            // A 5000-character parameter echoed back by SELECT shows that long strings are bound
            // without truncation.
            Assert.Equal(text, DBHelper.ExecuteScalar("SELECT @Text", CommandType.Text, DBHelper.CreateParameter("@Text", DbType.String, text)));

            using (DbDataReader reader = DBHelper.ExecuteReader("SELECT * FROM Rpt_Templates WHERE TypeID=@TypeID", DBHelper.CreateParameter("@TypeID", DbType.Int32, 1)))
            {
                Assert.True(reader.Read());
                Assert.Equal(1, reader.GetInt32(1));
                Assert.Equal("模板", reader.GetString(2));
                Assert.Equal(Created, reader.GetDateTime(3));
                Assert.Equal((byte)1, reader.GetByte(5));
                Assert.True(reader.GetBoolean(6));
                // GetBytes with a null buffer returns the field length, which is used to size the
                // array before the real read.
                byte[] content = new byte[reader.GetBytes(7, 0, null, 0, 0)];
                reader.GetBytes(7, 0, content, 0, content.Length);
                Assert.Equal(large, content);
            }
            using (DbDataReader reader = DBHelper.ExecuteReader("SELECT Name FROM Rpt_Templates ORDER BY TypeID"))
            {
                // Ordering by TypeID makes the second row TypeID 2, whose Name was inserted as
                // NULL.
                Assert.True(reader.Read() && reader.Read());
                Assert.True(reader.IsDBNull(0));
            }
            using (DbDataReader reader = DBHelper.ExecuteReader(connectionString, "SELECT TypeID FROM Rpt_Templates", CommandType.Text))
                Assert.True(reader.Read());

            DataSet set = DBHelper.ExecuteDataset("SELECT TypeID, Name FROM Rpt_Templates ORDER BY TypeID");
            Assert.Equal(2, set.Tables[0].Rows.Count);
            Assert.Equal("模板", DBHelper.ExecuteDataset(connectionString, "SELECT Name FROM Rpt_Templates WHERE TypeID=1", CommandType.Text).Tables[0].Rows[0][0]);
            DataTable table = DBHelper.ExecuteDataTable("SELECT TypeID FROM Rpt_Templates WHERE TypeID=@TypeID", DBHelper.CreateParameter("@TypeID", DbType.Int32, 2));
            // Single() also asserts that the parameter filter matched exactly one row.
            Assert.Equal(2, Convert.ToInt32(table.Rows.Cast<DataRow>().Single()[0]));
            Assert.Equal(2, DBHelper.ExecuteDataTable("SELECT TypeID FROM Rpt_Templates", CommandType.Text).Rows.Count);
        }

        [Fact]
        public void Every_family_runs_on_the_default_provider()
        {
            Db.UseSqlServer();
            RunEveryFamily(DBHelper.ConnectionString);
        }

        [Fact]
        public void Every_family_runs_on_MySql()
        {
            // Sets the connection string before SetType, so the provider switch happens with the
            // MySql connection already in place.
            DBHelper.ConnectionString = Db.MySqlConn;
            DBHelper.SetType(DBType.MySql);
            RunEveryFamily(DBHelper.ConnectionString);
        }

        [Fact]
        public void A_fresh_process_runs_SQL_on_the_default_provider_before_SetType()
        {
            // Copies the current setup information, so the new domain reads the same configuration
            // file but starts with its own, untouched static DBHelper state. SetType is never
            // called there.
            AppDomain fresh = AppDomain.CreateDomain("fresh", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                fresh.DoCallBack(CountTemplatesWithTheDefaults);
                // The count crosses the domain boundary as domain data. It is 0 because the
                // constructor emptied the tables.
                Assert.Equal(0L, fresh.GetData("count"));
            }
            finally
            {
                AppDomain.Unload(fresh);
            }
        }

        /// <summary>
        /// Runs inside the fresh domain. It sets only the connection string and leaves the provider
        /// at whatever DBHelper defaults to.
        /// </summary>
        private static void CountTemplatesWithTheDefaults()
        {
            DBHelper.ConnectionString = ConfigurationManager.AppSettings["SqlConn"];
            AppDomain.CurrentDomain.SetData("count", Convert.ToInt64(DBHelper.ExecuteScalar("SELECT COUNT(*) FROM Rpt_Templates")));
        }

        [Fact]
        public void ExecuteTrans_commits_a_good_statement_and_rolls_back_a_failing_one()
        {
            Db.UseSqlServer();
            // A statement that succeeds returns its affected row count, 1.
            Assert.Equal(1, DBHelper.ExecuteTrans(Insert, Parameters(1, "kept", null)));
            // Inserts two rows with the same @ID. The expected result of 0 and the final check
            // together show that neither row stays.
            Assert.Equal(0, DBHelper.ExecuteTrans("INSERT INTO Rpt_Templates(ID,Name) VALUES (@ID, 'a'), (@ID, 'b')", DBHelper.CreateParameter("@ID", DbType.Int32, 9)));
            Assert.Equal(0, DBHelper.ExecuteTrans("UPDATE Rpt_Templates SET Name = 'lost' WHERE ID = 1; SELECT * FROM nosuch"));
            Assert.Equal("kept", Db.Scalar("select Name from Rpt_Templates"));
        }
    }
}
