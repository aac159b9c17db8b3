/*
 * Builds FastReport reports from stored templates, stores the prepared output as bytes in
 * ReportEntity rows and returns a viewer URL for the stored row. ViewReportUrl saves the report
 * first: it keys the row by template and business id, or, without a business id, replaces that
 * template's earlier BizID 0 rows. GetPrintString then turns the row's ID into a URL. Preparation
 * loads the template content through TemplateBll, sets the connection string and the caller's
 * parameters, and runs Prepare before the output is saved.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Peltazo.Platform.Entities;
using System.IO;
using Peltazo.Platform.IBLL;
using FastReport;
using System.Configuration;

namespace Peltazo.Platform.BLL
{
    public class ReportBll : BaseBll<ReportEntity, int>, IReportBll
    {
        /// <summary>
        /// One shared instance is created with the class and reached through Instance; the private
        /// constructor keeps other code from creating more.
        /// </summary>
        private static ReportBll _reportBll = new ReportBll();
        private ReportBll() { }
        public static ReportBll Instance
        {
            get
            {
                return _reportBll;
            }
        }

        private int SaveReport(int templateID, int bizID, Dictionary<string, object> dic)
        {
            // An existing row for this template and business id has its content replaced;
            // otherwise a new row is inserted with Status 0 and Deleted false.
            ReportEntity entity = this.GetReport(templateID, bizID);
            Report rpt = GetPreparedReport(templateID, dic);
            var ms = new MemoryStream();
            // The prepared pages are written to the memory stream before the report is disposed;
            // ToArray below still reads the stream afterwards.
            using (rpt) rpt.SavePrepared(ms);

            if (entity != null)
            {
                entity.Content = ms.ToArray();
                this.BaseDal.Update(entity);
            }
            else
            {
                entity = new ReportEntity();
                entity.BizID = bizID;
                entity.CreateDate = DateTime.Now;
                entity.TemplateID = templateID;
                entity.Status = 0;
                entity.Deleted = false;
                entity.Content = ms.ToArray();
                entity = this.BaseDal.Insert(entity);
            }
            return entity.ID;
        }

        private ReportEntity GetReport(int templateID, int bizID)
        {
            List<QuerySetHelper> setValue = new List<QuerySetHelper>();
            setValue.Add(new QuerySetHelper { SetType = typeof(Int32), SetName = "tid", SetValue = templateID.ToString() });
            setValue.Add(new QuerySetHelper { SetType = typeof(Int32), SetName = "bid", SetValue = bizID.ToString() });
            return this.BaseDal.FindByQuery("from ReportEntity where TemplateID=:tid and BizID=:bid", setValue);
        }

        private Report GetPreparedReport(int templateID, Dictionary<string, object> dic)
        {
            var report = new Report();
            // With no parameters, the template is not loaded and an empty Report is returned
            // without Prepare, so the saved content holds no template output.
            if (dic == null || dic.Count == 0)
            {
                return report;
            }
            var template = BllFactory.TemplateBll.FindById(templateID);
            using (var ms = new MemoryStream(template.Content)) { report.Load(ms); }
            //设置连接字符串
            var connectString = ConfigurationManager.AppSettings["SqlConn"].ToString();
            // CnnStr is set before the caller's entries, so a dictionary key named CnnStr would
            // overwrite the configured value.
            report.SetParameterValue("CnnStr", connectString);
            //设置参数
            foreach (var key in dic.Keys)
            {
                report.SetParameterValue(key, dic[key]);
            }
            report.Prepare();
            return report;
        }

        public string GetPrintString(int rptID, bool isPrint)
        {
            if (isPrint)
            {
                // The print URL is relative to the current folder and the view URL to the parent
                // folder; both carry the report row ID.
                return string.Format("./Report/Viewer.aspx?ReportID={0}&IsPrint=true", rptID);
            }
            else
            {
                return string.Format("../Report/Viewer.aspx?ReportID={0}", rptID);
            }
        }

        public string ViewReportUrl(int templateID, int bizID, Dictionary<string, object> dic, bool isPrint)
        {
            var id = SaveReport(templateID, bizID, dic);
            return this.GetPrintString(id, isPrint);
        }

        public string ViewReportUrl(int templateID, Dictionary<string, object> dic, bool isPrint)
        {
            //查询模板是否存在，存在删除
            DeleteReportByTemplateID(templateID);
            Report rpt = GetPreparedReport(templateID, dic);
            var ms = new MemoryStream();
            using (rpt) rpt.SavePrepared(ms);

            var entity = new ReportEntity();
            entity.BizID = 0;
            entity.CreateDate = DateTime.Now;
            entity.TemplateID = templateID;
            entity.Status = 0;
            entity.Deleted = false;
            entity.Content = ms.ToArray();
            entity = this.BaseDal.Insert(entity);
            return this.GetPrintString(entity.ID, isPrint);
        }

        private void DeleteReportByTemplateID(int templateID)
        {

            List<QuerySetHelper> setValue = new List<QuerySetHelper>();
            setValue.Add(new QuerySetHelper { SetType = typeof(Int32), SetName = "tid", SetValue = templateID.ToString() });
            IList list = this.BaseDal.FindAll("from ReportEntity where TemplateID=:tid and BizID=0 ", setValue);
            foreach (ReportEntity entity in list)
            {
                this.BaseDal.Delete(entity);
            }
        }
    }
}
