<%@ Page Language="C#" ValidateRequest="false" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Events.Controls" Assembly="SpaceBuilder" %>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:EventBreadCrumb ID="EventBreadCrumb" runat="server" />
<SB:EventLogoBlock ID="EventLogoBlock" runat="server" />
<SB:ShowEvent ID="ShowEvent" runat="server" />
</form>
</body>
</html>
