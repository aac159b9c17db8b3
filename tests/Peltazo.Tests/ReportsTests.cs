/*
 * Tests the report DAL and Bll singletons: categories, their templates, default template handling,
 * renames, logical deletes and generated report storage. Each test empties the tables, selects the
 * MsSql provider and inserts one category whose Content and PreviewData are known UTF-8 strings.
 * Later checks read those bytes back to confirm that unrelated columns were left alone.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Peltazo.Reports.Core;
using Peltazo.Reports.DAL;
using Peltazo.Reports.Entities;
using Xunit;

namespace Peltazo.Tests
{
    /// <summary>
    /// Report categories, templates and generated reports, through the SQL Server stand-in.
    /// </summary>
    public class ReportsTests
    {
        /// <summary>
        /// The category row created for each test. Insert fills in its ID through ref.
        /// </summary>
        private readonly TypeEntity type;

        public ReportsTests()
        {
            Db.Reset();
            Db.UseSqlServer();
            type = new TypeEntity { Name = "invoices", Content = Bytes("category"), PreviewData = Bytes("preview") };
            Assert.True(TypeDal.Instance.Insert(ref type));
        }

        private static byte[] Bytes(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        private static string Text(byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }

        [Fact]
        public void CreateTemplate_copies_the_default_template_else_the_category()
        {
            TemplateBll bll = TemplateBll.Instance;
            // With no default template yet, the new template copies the category's content.
            TemplateEntity first = bll.CreateTemplate(type.ID);
            Assert.True(first.ID > 0);
            Assert.Equal("category", Text(bll.GetTemplateContentBytes(first.ID)));
            first.Content = Bytes("first");
            Assert.True(bll.UpdataTemplate(first));
            // Marks first as the category default, so the next CreateTemplate copies first's
            // content instead of the category's.
            Assert.True(bll.SetDefault(first.ID));
            Assert.Equal("first", Text(bll.GetDefaultTemplateContentBytes(type.ID)));
            TemplateEntity second = bll.CreateTemplate(type.ID);
            Assert.Equal("first", new StreamReader(bll.GetTemplateContent(second.ID)).ReadToEnd());
            // New templates get a fixed name.
            Assert.Equal("新建模板", bll.GetTemplate(second.ID).Name);
        }

        [Fact]
        public void SetDefault_leaves_exactly_one_default_in_the_category()
        {
            TemplateBll bll = TemplateBll.Instance;
            // Creates three templates in the category. Only their IDs are kept.
            int a = bll.CreateTemplate(type.ID).ID, b = bll.CreateTemplate(type.ID).ID, c = bll.CreateTemplate(type.ID).ID;
            bll.SetDefault(a);
            bll.SetDefault(b);
            // Setting b as default cleared a, so exactly one template has Status 1.
            Assert.Equal(new[] { b }, bll.GetTemplates(type.ID).Where(t => t.Status == 1).Select(t => t.ID));
            Assert.Equal(b, bll.GetDefaultTemplate(type.ID).ID);
            // Calling SetDefault again on the current default keeps it the default.
            bll.SetDefault(b);
            Assert.Equal(b, bll.GetDefaultTemplate(type.ID).ID);
        }

        [Fact]
        public void Renames_write_only_the_name_and_deleted_rows_leave_the_lists()
        {
            TemplateBll bll = TemplateBll.Instance;
            TemplateEntity template = bll.CreateTemplate(type.ID);
            // The content checks below show that a rename writes only the Name column.
            Assert.True(bll.TemplateRename(template.ID, "monthly"));
            Assert.True(bll.TypeRename(type.ID, "bills"));
            Assert.Equal("monthly", bll.GetTemplate(template.ID).Name);
            Assert.Equal("category", Text(bll.GetTemplateContentBytes(template.ID)));
            Assert.Equal("bills", bll.GetType(type.ID).Name);
            Assert.Equal("category", new StreamReader(bll.GetTypeContent(type.ID)).ReadToEnd());
            Assert.Equal("preview", Text(bll.GetPreviewData(type.ID)));

            // A logically deleted template disappears from GetTemplates.
            Assert.True(bll.LogicDeleteTemplate(template.ID));
            Assert.Empty(bll.GetTemplates(type.ID));
            Assert.Single(bll.GetAllTypes());
            // Logically deleting the category through the DAL hides it from GetAllTypes.
            TypeDal.Instance.LogicDelete(type.ID);
            Assert.Empty(bll.GetAllTypes());
        }

        [Fact]
        public void UpdataType_writes_the_changed_columns()
        {
            TypeEntity changed = TemplateBll.Instance.GetType(type.ID);
            changed.DeptID = 7;
            changed.Content = Bytes("new content");
            Assert.True(TemplateBll.Instance.UpdataType(changed));
            Assert.Equal(7, TemplateBll.Instance.GetType(type.ID).DeptID);
            Assert.Equal("new content", Text(TemplateBll.Instance.GetTypeContentBytes(type.ID)));
            // PreviewData was not changed on the entity, and it still reads back as "preview".
            Assert.Equal("preview", Text(TemplateBll.Instance.GetPreviewData(type.ID)));
        }

        [Fact]
        public void Generated_reports_are_created_read_updated_and_deleted()
        {
            ReportBll bll = ReportBll.Instance;
            // Creates one report from a byte array and one from a stream. Because AUTO_INCREMENT
            // was reset, their IDs are consecutive.
            ReportEntity fromBytes = bll.Create(3, Bytes("report one"));
            ReportEntity fromStream = bll.Create(3, new MemoryStream(Bytes("report two")));
            Assert.True(fromBytes.ID > 0 && fromStream.ID == fromBytes.ID + 1);
            Assert.Equal("report one", Text(bll.GetContentBytes(fromBytes.ID)));
            Assert.Equal("report two", new StreamReader(bll.GetContent(fromStream.ID)).ReadToEnd());

            // Issued is stored as status 1, which the raw read below checks.
            fromBytes.Status = (byte)Peltazo.Reports.ReportStatus.Issued;
            Assert.True(bll.Update(fromBytes));
            Assert.Equal(1, Convert.ToInt32(Db.Scalar("select Status from Rpt_Reports where ID=@p0", fromBytes.ID)));
            // Update returns false when given the row just read back through ReportDal.
            Assert.False(bll.Update(ReportDal.Instance.GetEntity(fromBytes.ID)));
            // LogicDelete sets Deleted to 1 and keeps the row.
            Assert.True(bll.LogicDelete(fromBytes.ID));
            Assert.Equal(1, Convert.ToInt32(Db.Scalar("select Deleted from Rpt_Reports where ID=@p0", fromBytes.ID)));
            // Delete removes the row, so its content reads as null and a second Delete returns
            // false.
            Assert.True(bll.Delete(fromStream.ID));
            Assert.Null(bll.GetContentBytes(fromStream.ID));
            Assert.False(bll.Delete(fromStream.ID));
        }
    }
}
