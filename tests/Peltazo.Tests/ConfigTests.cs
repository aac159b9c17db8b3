/*
 * Each test starts on an empty Lims_Config table and writes rows through ConfigBll. Column reads
 * one raw column back by ID, so the assertions check what was actually stored. The tests cover the
 * return codes of Add_Update, restoring defaults, bulk updates, deletes, and the keyed and paged
 * listings.
 */
using System;
using System.Collections;
using System.Linq;
using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;
using Xunit;

namespace Peltazo.Tests
{
    public class ConfigTests
    {
        public ConfigTests()
        {
            Db.Reset();
        }

        /// <summary>
        /// Value and default come from the key, so for k1 ConfigValue is "k1-value" and
        /// DefaultValue is "k1-default"; DefaultType is 2.
        /// </summary>
        private static ConfigEntity Config(string key, int order, int customer = 0, bool initial = false, string type = "A")
        {
            return new ConfigEntity { ConfigKey = key, ConfigValue = key + "-value", DefaultValue = key + "-default", ConfigType = type, DefaultType = 2, OrderID = order, CustomerID = customer, IsInitialValue = initial };
        }

        private static object Column(string column, int id)
        {
            // The id goes in as parameter @p0, while the column name is concatenated and always
            // comes from the test's own constants.
            return Db.Scalar("select " + column + " from Lims_Config where ID=@p0", id);
        }

        [Fact]
        public void Add_Update_refuses_a_key_that_another_config_holds()
        {
            IConfigBll bll = BllFactory.ConfigBll;
            // Add_Update returns 1 when the row is written and -2 when the key is taken. A row may
            // keep its own key on update, but row 1 cannot take k2 from row 2, and k2 under
            // customer 7 is accepted.
            Assert.Equal(1, bll.Add_Update(Config("k1", 1)));
            Assert.Equal(-2, bll.Add_Update(Config("k1", 2)));
            Assert.Equal(1, bll.Add_Update(Config("k2", 2)));
            var update = Config("k1", 9);
            update.ID = 1;
            Assert.Equal(1, bll.Add_Update(update));
            Assert.Equal(9, Convert.ToInt32(Column("OrderID", 1)));
            update = Config("k2", 9);
            update.ID = 1;
            Assert.Equal(-2, bll.Add_Update(update));
            Assert.Equal("k2", bll.GetModelByKey("k2").ConfigKey);
            Assert.Equal(1, bll.Add_Update(Config("k2", 3, customer: 7)));
        }

        [Fact]
        public void Restore_and_the_bulk_updates_write_the_rows()
        {
            IConfigBll bll = BllFactory.ConfigBll;
            bll.Add_Update(Config("k1", 1, initial: true));
            bll.Add_Update(Config("k2", 2));
            bll.Add_Update(Config("k3", 3));
            // Restore rewrites only the IsInitialValue row k1: ConfigValue takes the default,
            // ConfigType becomes "2" from DefaultType, IsShow returns to 1, and the count returned
            // is 1.
            Assert.Equal(1, bll.UpdateIsShow(1, false));
            Assert.Equal(0, Convert.ToInt32(Column("IsShow", 1)));
            Assert.Equal(1, bll.Restore());
            Assert.Equal("k1-default", Column("ConfigValue", 1));
            Assert.Equal("2", Column("ConfigType", 1));
            Assert.Equal(1, Convert.ToInt32(Column("IsShow", 1)));
            // Given a value, UpdateDefalutValueByID sets the default, which RestoreByConfigID then
            // copies into ConfigValue. Given no value, it copies the current ConfigValue into
            // DefaultValue.
            Assert.Equal(1, bll.UpdateDefalutValueByID(2, "d2"));
            Assert.Equal(1, bll.RestoreByConfigID(2));
            Assert.Equal("d2", Column("ConfigValue", 2));
            Assert.Equal(1, bll.UpdateDefalutValueByID(3));
            Assert.Equal("k3-value", Column("DefaultValue", 3));
            // Every row with OrderID 2 or above moves up by one, 2 to 3 and 3 to 4, so two rows
            // change and the orders become 1, 3, 4.
            Assert.Equal(2, bll.UpdateOrderIDbyOrderID(2));
            Assert.Equal(new[] { 1, 3, 4 }, Enumerable.Range(1, 3).Select(id => Convert.ToInt32(Column("OrderID", id))));
            Assert.Equal(4, bll.GetMaxOrderID());
        }

        [Fact]
        public void Deletes_by_list_and_by_initial_value()
        {
            IConfigBll bll = BllFactory.ConfigBll;
            bll.Add_Update(Config("k1", 1, initial: true));
            bll.Add_Update(Config("k2", 2));
            bll.Add_Update(Config("k3", 3));
            bll.Add_Update(Config("k4", 4, initial: true));
            // Takes ids as one comma-separated string.
            Assert.True(bll.DeleteList("1,2"));
            Assert.Equal(2L, Convert.ToInt64(Db.Scalar("select count(*) from Lims_Config")));
            // Rows 3 (k3, not initial) and 4 (k4, initial) remain; one row is deleted and ID 4 is
            // left, so the non-initial row is the one removed.
            Assert.Equal(1, bll.Delete_ByIsInitialValue());
            Assert.Equal(4, Convert.ToInt32(Db.Scalar("select ID from Lims_Config")));
        }

        [Fact]
        public void Lists_by_type_key_and_page()
        {
            IConfigBll bll = BllFactory.ConfigBll;
            bll.Add_Update(Config("k1", 3, type: "B"));
            bll.Add_Update(Config("k1", 1, customer: 5, type: "B"));
            bll.Add_Update(Config("k2", 2, customer: 5));
            bll.Add_Update(Config("k3", 4, customer: 6));
            // Each config type is listed once, here B before A.
            Assert.Equal(new[] { "B", "A" }, bll.GetConfitType().Cast<string>());

            // The result is keyed by ConfigKey, then by CustomerID as a string, giving
            // ConfigValue; k1 thus holds both customer 0 and customer 5.
            Hashtable byKey = bll.GetListByPage("", "");
            Assert.Equal("k1-value", ((Hashtable)byKey["k1"])["0"]);
            Assert.Equal("k1-value", ((Hashtable)byKey["k1"])["5"]);
            // Filter text is appended as-is, so it starts with " and ".
            Assert.Single(bll.GetListByPage(" and ConfigType='B' and CustomerID=0", "OrderID desc"));

            int count;
            // The count is the total number of matches, not the page size: customer 5 has only k2
            // of type A.
            var page = bll.GetListByPage(5, " and ConfigType='A'", "", out count, 1, 10);
            Assert.Equal(1, count);
            Assert.Equal("k2", page.Rows[0]["ConfigKey"]);
            // Customer 0 counts all four rows, and page 2 of size 3 holds only k3, the row with
            // the largest OrderID (4).
            page = bll.GetListByPage(0, "", "", out count, 2, 3);
            Assert.Equal(4, count);
            Assert.Equal("k3", page.Rows.Cast<System.Data.DataRow>().Single()["ConfigKey"]);
        }
    }
}
