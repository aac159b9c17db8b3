/*
 * Runs HTTP requests against the example site and calls platform APIs directly. It covers language
 * switching through the session, lookup of language values, reloading after a failed load, serving
 * stored reports and building report viewer URLs. Each test empties the tables, selects the MsSql
 * provider and loads the example language script. The cookie container keeps the site session
 * alive across requests in one test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Peltazo.MultiLanguages;
using Peltazo.Platform.IBLL;
using Xunit;

namespace Peltazo.Tests
{
    /// <summary>
    /// The example site as test.sh starts it (nginx on 8080 before fastcgi-mono-server4), and the
    /// platform's report URL.
    /// </summary>
    public class SiteTests
    {
        /// <summary>
        /// The address the site listens on, per the class summary.
        /// </summary>
        private const string Site = "http://127.0.0.1:8080/";
        /// <summary>
        /// One container per test instance carries the session cookie, so a language chosen in one
        /// request applies to later ones.
        /// </summary>
        private readonly CookieContainer cookies = new CookieContainer();

        public SiteTests()
        {
            Db.Reset();
            Db.UseSqlServer();
            Db.Execute(File.ReadAllText(Path.Combine(Root, "examples", "languages.sql")));
        }

        /// <summary>
        /// Walks up from the base directory until it finds Peltazo.slnx. TrimEnd is needed because
        /// GetDirectoryName on a path ending in '/' returns the same directory instead of its
        /// parent.
        /// </summary>
        private static string Root
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Peltazo.slnx")))
                    dir = Path.GetDirectoryName(dir.TrimEnd('/'));
                return dir;
            }
        }

        /// <summary>
        /// Fails the test on any status other than 200 and returns the raw body bytes.
        /// </summary>
        private byte[] Get(string path)
        {
            var request = (HttpWebRequest)WebRequest.Create(Site + path);
            request.CookieContainer = cookies;
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var body = new MemoryStream())
            {
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                response.GetResponseStream().CopyTo(body);
                return body.ToArray();
            }
        }

        private string Page(string path)
        {
            return Encoding.UTF8.GetString(Get(path));
        }

        [Fact]
        public void Page_shows_the_default_language_then_the_one_the_session_chose()
        {
            string page = Page("Default.aspx");
            Assert.Contains("<h1>后台管理</h1>", page);
            Assert.Contains("<span id=\"Welcome\">欢迎使用</span>", page);
            // A key with no text renders as an empty span.
            Assert.Contains("<span id=\"Missing\"></span>", page);
            page = Page("Default.aspx?lang=English");
            Assert.Contains("<h1>Back office</h1>", page);
            Assert.Contains("<span id=\"Welcome\">Welcome</span>", page);
            // The request has no lang parameter, but it stays in English because the session kept
            // the earlier choice.
            Assert.Contains("<h1>Back office</h1>", Page("Default.aspx"));
        }

        [Fact]
        public void GetValue_finds_a_plain_key_in_the_default_language()
        {
            Assert.Equal("Welcome", MLanguageResource.GetValue("Welcome"));
            // A missing key returns an empty string, not null.
            Assert.Equal("", MLanguageResource.GetValue("NoSuchKey"));
        }

        [Fact]
        public void Texts_that_failed_to_load_are_loaded_again()
        {
            // Hides the language table so that loading fails. The finally block restores it even
            // if the assertion fails.
            Db.Execute("RENAME TABLE S00_Languages TO S00_Languages_away");
            try
            {
                Assert.ThrowsAny<Exception>(() => MLanguageResource.InitLanguageResource());
            }
            finally
            {
                Db.Execute("RENAME TABLE S00_Languages_away TO S00_Languages");
            }
            // Succeeds after the failed load, so GetValue loads the texts again rather than
            // keeping the failure.
            Assert.Equal("Welcome", MLanguageResource.GetValue("Welcome"));
        }

        [Fact]
        public void GetReport_answers_the_stored_report_or_nofind()
        {
            var report = Peltazo.Reports.Core.ReportBll.Instance.Create(1, Encoding.UTF8.GetBytes("stored report"));
            Assert.Equal("stored report", Page("GetReport.ashx?ReportID=" + report.ID));
            // An unknown ID and a non-numeric ID both get the bytes of nofind.fpx.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Root, "examples", "Site", "nofind.fpx")), Get("GetReport.ashx?ReportID=" + (report.ID + 1)));
            Assert.Equal(File.ReadAllBytes(Path.Combine(Root, "examples", "Site", "nofind.fpx")), Get("GetReport.ashx?ReportID=abc"));
        }

        [Fact]
        public void ViewReportUrl_stores_one_prepared_report_per_template_and_business_id()
        {
            // Becomes template ID 1 after the truncate. Bracketed names are placeholders filled
            // from the dictionary.
            Db.Execute("insert into Rpt_Templates (Name, Content) values (@p0, @p1)", "invoice", "Invoice [No] for [Customer]");
            IReportBll bll = BllFactory.ReportBll;
            // The viewer URL carries the ID of the prepared report, and that report holds the
            // filled-in template.
            string url = bll.ViewReportUrl(1, 42, new Dictionary<string, object> { { "No", 7 }, { "Customer", "ACME" } }, false);
            Assert.StartsWith("../Report/Viewer.aspx?ReportID=", url);
            string id = url.Substring(url.IndexOf('=') + 1);
            Assert.Equal("Invoice 7 for ACME", Page("GetReport.ashx?ReportID=" + id));

            // Calling again with the same template and business ID reuses that report ID and
            // rewrites its content. Passing true for the last argument switches to the "./" prefix
            // and appends IsPrint=true.
            string again = bll.ViewReportUrl(1, 42, new Dictionary<string, object> { { "No", 8 }, { "Customer", "ACME" } }, true);
            Assert.Equal("./Report/Viewer.aspx?ReportID=" + id + "&IsPrint=true", again);
            Assert.Equal("Invoice 8 for ACME", Page("GetReport.ashx?ReportID=" + id));

            // This overload takes no business ID. The two calls return different URLs.
            string first = bll.ViewReportUrl(1, new Dictionary<string, object> { { "No", 1 }, { "Customer", "X" } }, false);
            string second = bll.ViewReportUrl(1, new Dictionary<string, object> { { "No", 2 }, { "Customer", "Y" } }, false);
            Assert.NotEqual(first, second);
            Assert.Equal("Invoice 2 for Y", Page("GetReport.ashx?ReportID=" + second.Substring(second.IndexOf('=') + 1)));
            // The table ends with two stored reports.
            Assert.Equal(2L, Convert.ToInt64(Db.Scalar("select count(*) from Rpt_Reports")));
        }
    }
}
