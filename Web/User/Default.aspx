<%@ Page Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Events.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:MyEventsBlock ID="StartedEvents" runat="server" IsEventOwner="true" />
<SB:MyEventsBlock ID="JoinedEvents" runat="server" IsEventOwner="false" />
<SB:MyClubsBlock ID="CreatedClubs" runat="server" IsClubOwner="true" />
<SB:MyClubsBlock ID="JoinedClubs" runat="server" IsClubOwner="false" />
</form>
</body>
</html>
