<%@ Page Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Web.Manage.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" TagName="SettingsSubMenu" Src="~/Manage/SettingsSubMenu.ascx" %>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:ManageMainMenu ID="ManageMainMenu" runat="server" SeletedMenu="Settings" />
<SB:SettingsSubMenu runat="server" />
<SB:ManageSensitiveWord runat="server" />
</form>
</body>
</html>
