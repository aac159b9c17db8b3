<%@ Page Language="C#" Inherits="Peltazo.MultiLanguages.MLanguagePage" %>
<%@ Import Namespace="Peltazo.MultiLanguages" %>
<script runat="server">
    // ?lang=NAME makes NAME the session's language.
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.QueryString["lang"] != null)
        {
            Session[MLanguageResource.LangConfig.SessionKey] = Request.QueryString["lang"];
            Response.Redirect("Default.aspx");
        }
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Peltazo</title></head>
<body>
    <form runat="server">
        <h1><asp:Literal ID="Title" runat="server" Text="<%$ MLanguageExpressionBuilder: Common.Title %>" /></h1>
        <p><asp:Label ID="Welcome" runat="server" Text="<%$ MLanguageExpressionBuilder: Welcome %>" /></p>
        <p><asp:Label ID="Missing" runat="server" Text="<%$ MLanguageExpressionBuilder: Common.NoSuchKey %>" /></p>
        <p>
            <a href="Default.aspx?lang=SimplifiedChinese">简体中文</a> |
            <a href="Default.aspx?lang=TraditionalChinese">繁體中文</a> |
            <a href="Default.aspx?lang=English">English</a>
        </p>
    </form>
</body>
</html>
