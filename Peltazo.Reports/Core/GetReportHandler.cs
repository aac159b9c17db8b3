/*
 * Serves a stored report's bytes over HTTP: the ReportID query value is parsed, its content is
 * fetched through ReportBll, and either those bytes or the fallback file nofind.fpx from the
 * application base directory is written as an octet stream.
 */
using System;
using System.Data.SqlClient;
using System.Web;

namespace Peltazo.Reports.Core
{
    public class GetReportHandler : IHttpHandler
    {

        public bool IsReusable
        {
            // Returning false means the handler instance is not reused for another request.
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            string reportID = context.Request.QueryString["ReportID"];

            byte[] reportData = GetReport(reportID);
            string rootPath = AppDomain.CurrentDomain.BaseDirectory;
            string filePath = rootPath + "nofind.fpx";
            string contentType = "application/octet-stream";
            context.Response.Clear();
            
            context.Response.ContentType = contentType;            

            if (reportData == null)
                context.Response.WriteFile(filePath);
            else
                context.Response.BinaryWrite(reportData);
                

            context.Response.End();
        }

        private byte[] GetReport(string reportID)
        {
            byte[] reportData = null;
            int id;
            // A missing or non-numeric ReportID leaves reportData null, so the fallback file is
            // sent.
            if (int.TryParse(reportID, out id))
            {
                reportData = ReportBll.Instance.GetContentBytes(id);                
            }

            return reportData;
        }
    }
}
