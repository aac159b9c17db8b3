/*
 * Thin business layer for reports: one shared instance forwards each call to ReportDal.Instance,
 * and wraps stored content bytes in a MemoryStream for callers that want a stream. Creation builds
 * a ReportEntity from a template ID and content, converting a stream through
 * TemplateBll.StreamToBytes first.
 */
using System;
using System.IO;
using Peltazo.Reports.Entities;
using Peltazo.Reports.DAL;

namespace Peltazo.Reports.Core
{
    public class ReportBll
    {
        #region Singleton
        private static ReportBll bll = new ReportBll();

        private ReportBll()
        {
        }

        public static ReportBll Instance
        {
            get { return bll; }
        }
        #endregion

        public System.IO.Stream GetContent(int reportID)
        {
            return new MemoryStream(GetContentBytes(reportID));
        }

        public byte[] GetContentBytes(int reportID)
        {
            return ReportDal.Instance.GetContent(reportID);
        }

        public ReportEntity Create(Int32 templateID, Byte[] content)
        {
            ReportEntity report = new ReportEntity();
            report.TemplateID = templateID;
            report.Content = content;
            // Insert receives the entity by reference, so any ID it assigns shows in the returned
            // object; the entity is returned whatever Insert reports.
            ReportDal.Instance.Insert(ref report);
            return report;
        }

        public ReportEntity Create(Int32 templateID, System.IO.Stream content)
        {
            return Create(templateID, TemplateBll.StreamToBytes(content));
        }


        public bool LogicDelete(int reportID)
        {
            return ReportDal.Instance.LogicDelete(reportID);
        }

        public bool Delete(int reportID)
        {
            return ReportDal.Instance.Delete(reportID);
        }

        public bool Update(ReportEntity report)
        {
            return ReportDal.Instance.Update(report);
        }
    }
}
