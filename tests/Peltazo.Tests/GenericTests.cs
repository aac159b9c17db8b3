/*
 * Tests the shared entity operations through the Bll objects that BllFactory returns: insert,
 * find, update, delete, paging and SaveAll with Ext.Net ChangeRecords. Stored text is checked
 * directly through Db to show that angle brackets become HTML entities when written. Every test
 * starts from empty tables, so auto-increment IDs begin at 1.
 */
using System;
using System.Linq;
using Ext.Net;
using Peltazo.Platform.Entities;
using Peltazo.Platform.IBLL;
using Xunit;

namespace Peltazo.Tests
{
    public class GenericTests
    {
        public GenericTests()
        {
            // Runs before each test, because xUnit makes a new instance per test.
            Db.Reset();
        }

        /// <summary>
        /// Defaults to an active status of type "nurse", which is the type the type and paging
        /// tests filter on.
        /// </summary>
        private static StatusEntity Status(string name, int sort, string type = "nurse", bool active = true)
        {
            return BllFactory.StatusBll.Insert(new StatusEntity { Name = name, Sort = sort, Type = type, ActiveIndicator = active });
        }

        [Fact]
        public void Insert_find_update_and_delete_escape_angle_brackets()
        {
            StatusEntity status = Status("<b>bold</b>", 1);
            // Reads the raw column with Db rather than through the Bll, showing that the escaping
            // happens on write.
            Assert.Equal("&lt;b&gt;bold&lt;/b&gt;", Db.Scalar("select Name from S00_Status where ID=@p0", status.ID));
            StatusEntity found = BllFactory.StatusBll.FindById(status.ID);
            // Update escapes too: "a>b" is stored as "a&gt;b".
            found.Remark = "a>b";
            BllFactory.StatusBll.Update(found);
            Assert.Equal("a&gt;b", Db.Scalar("select Remark from S00_Status where ID=@p0", status.ID));
            Assert.Single(BllFactory.StatusBll.FindAll());
            BllFactory.StatusBll.Delete(found);
            Assert.Empty(BllFactory.StatusBll.FindAll());
            Assert.Null(BllFactory.StatusBll.FindById(status.ID));
        }

        [Fact]
        public void Paged_FindAll_turns_the_row_offset_into_its_page()
        {
            // Creates s1 to s5, with Sort equal to the number and IDs in the same order.
            for (int i = 1; i <= 5; i++) Status("s" + i, i);
            int count;
            // Passes a zero-based row offset of 3 with a page size of 2. 3 / 2 gives page 1, which
            // skips 2 rows and returns s3 and s4. count is the full match count, 5.
            var page = BllFactory.StatusBll.FindAll("ID", "from StatusEntity where Type=:t", 3, 2, out count,
                new System.Collections.Generic.List<QuerySetHelper> { new QuerySetHelper { SetName = "t", SetType = typeof(string), SetValue = "nurse" } });
            Assert.Equal(5, count);
            Assert.Equal(new[] { "s3", "s4" }, page.Cast<StatusEntity>().Select(s => s.Name));
            // Uses a separate count query. Sorted by Sort descending, the order is s5 to s1, and
            // offset 4 gives page 2, which skips 4 rows and leaves only s1.
            page = BllFactory.StatusBll.FindAll("ID", "from StatusEntity order by Sort desc", "from StatusEntity", 4, 2, out count, null);
            Assert.Equal(new[] { "s1" }, page.Cast<StatusEntity>().Select(s => s.Name));
        }

        [Fact]
        public void SaveAll_updates_then_inserts_then_deletes()
        {
            StatusEntity a = Status("a", 1), b = Status("b", 2);
            var changes = new ChangeRecords<StatusEntity>();
            a.Name = "<a>";
            changes.Updated.Add(a);
            changes.Updated.Add(b);
            changes.Created.Add(new StatusEntity { Name = "c", Type = "nurse" });
            // b is both updated and deleted. Its absence at the end shows that deletes run after
            // updates.
            changes.Deleted.Add(b);
            BllFactory.StatusBll.SaveAll(changes);
            // Sorted before comparing, because FindAll's order is not being tested.
            Assert.Equal(new[] { "&lt;a&gt;", "c" }, BllFactory.StatusBll.FindAll().Cast<StatusEntity>().Select(s => s.Name).OrderBy(n => n));
        }

        [Fact]
        public void Statuses_of_a_type_are_the_active_ones_by_sort()
        {
            Status("late", 3);
            Status("early", 1);
            // Excluded as inactive.
            Status("off", 2, active: false);
            // Excluded by type, even though it has the lowest Sort.
            Status("other", 0, type: "grade");
            Assert.Equal(new[] { "early", "late" }, BllFactory.StatusBll.GetStatusByType("nurse").Cast<StatusEntity>().Select(s => s.Name));
        }

        [Fact]
        public void Entities_keyed_by_text_and_the_other_Blls()
        {
            BllFactory.LanguageBll.Insert(new LanguageEntity { KeyCode = "Save", English = "Save", ModifiedDate = DateTime.Now });
            // IsAdd is true only when the key is not stored yet.
            Assert.False(BllFactory.LanguageBll.IsAdd("Save"));
            Assert.True(BllFactory.LanguageBll.IsAdd("Open"));
            BllFactory.SystemSettingBll.Insert(new SystemSettingEntity { SystemCode = "S01", SystemName = "LIMS" });
            Assert.Equal("LIMS", BllFactory.SystemSettingBll.FindById("S01").SystemName);
            BllFactory.SystemLogBll.Insert(new SystemLogEntity { Id = "log-1" });
            Assert.NotNull(BllFactory.SystemLogBll.FindById("log-1"));
            var group = BllFactory.UserGroupBll.Insert(new UserGroupEntity { Name = "g", ModifiedDate = DateTime.Now });
            Assert.Equal("g", BllFactory.UserGroupBll.FindById(group.Id).Name);
            // Writes the text straight into the blob column. It gets ID 1 because the table was
            // truncated, and FindById returns its bytes, which decode as UTF-8.
            Db.Execute("insert into Rpt_Templates (Content) values (@p0)", "hello");
            Assert.Equal("hello", System.Text.Encoding.UTF8.GetString(BllFactory.TemplateBll.FindById(1).Content));
        }
    }
}
