<%@ Application Language="C#" %>
<%@ Import Namespace="System.Configuration" %>
<%@ Import Namespace="Peltazo.Data.DBUtility" %>
<script runat="server">
    // DBHelper runs on the SQL Server stand-in named by the SqlConn app setting.
    void Application_Start(object sender, EventArgs e)
    {
        DBHelper.ConnectionString = ConfigurationManager.AppSettings["SqlConn"];
        DBHelper.SetType(DBType.MsSql);
    }
</script>
