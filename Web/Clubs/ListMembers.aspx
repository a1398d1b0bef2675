<%@ Page Language="C#" Inherits="SpaceBuilder.Clubs.Controls.ClubDomainPage" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:ClubTopHeader ID="ClubTopHeader" runat="server" />
<SB:ListMembers ID="ListMembers" runat="server" />
<SB:Footer ID="Footer" runat="server" />
</form>
</body>
</html>
