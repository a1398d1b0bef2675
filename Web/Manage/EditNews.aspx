<%@ Page Language="C#" ValidateRequest="false" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Web.Manage.Controls" Assembly="SpaceBuilder" %>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:ManageMainMenu ID="ManageMainMenu" runat="server" SeletedMenu="News" />
<SB:SelectedManageSubMenu runat="server" Selected="CreateNews" />
<SB:NewsSubMenu runat="server" />
<SB:EditNews runat="server" />
</form>
</body>
</html>
