<%@ Page Language="C#" Inherits="SpaceBuilder.Clubs.Controls.ClubDomainPage" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:SelectedClubMenu runat="server" Selected="Home" />
<SB:ClubBrowseTitle ID="ClubBrowseTitle" runat="server" />
<SB:ClubDomainViewOfPage ID="Home" runat="server" View="Home" />
</form>
</body>
</html>
