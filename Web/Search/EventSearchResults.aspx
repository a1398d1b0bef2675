<%@ Page Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Search.Controls" Assembly="SpaceBuilder" %>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:SearchHeader runat="server" SearchType="Event" />
<SB:EventSearchResults runat="server" />
</form>
</body>
</html>
