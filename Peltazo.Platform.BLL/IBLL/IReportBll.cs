/*
 * Adds ReportEntity calls that return strings, taking a report or template ID, an isPrint flag
 * and, for ViewReportUrl, a dictionary of values.
 */
using System.Collections.Generic;
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IBLL
{
    public interface IReportBll : IBaseBll<ReportEntity, int>
    {
        string GetPrintString(int rptID, bool isPrint);

        string ViewReportUrl(int templateID, int bizID, Dictionary<string, object> dic, bool isPrint);

        string ViewReportUrl(int templateID, Dictionary<string, object> dic, bool isPrint);
    }
}
