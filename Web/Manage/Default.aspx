<%@ Page Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Web.Manage.Controls" Assembly="SpaceBuilder" %>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:ManageMainMenu ID="ManageMainMenu" runat="server" />
<p><a href="<%= SpaceBuilder.Components.ManagerUrls.Instance().RebuildIndex() %>">重建搜索索引</a></p>
</form>
</body>
</html>
