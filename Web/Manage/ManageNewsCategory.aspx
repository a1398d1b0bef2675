<%@ Page Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Web.Manage.Controls" Assembly="SpaceBuilder" %>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:ManageMainMenu ID="ManageMainMenu" runat="server" SeletedMenu="News" />
<SB:SelectedManageSubMenu runat="server" Selected="ManageNewsCategories" />
<SB:NewsSubMenu runat="server" />
<SB:ManageNewsCategory runat="server" />
</form>
</body>
</html>
