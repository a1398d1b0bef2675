<%@ Page Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Events.Controls" Assembly="SpaceBuilder" %>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:EventBreadCrumbForClub ID="EventBreadCrumbForClub" runat="server" />
<SB:ListEventsForClub ID="ListEventsForClub" runat="server" />
</form>
</body>
</html>
