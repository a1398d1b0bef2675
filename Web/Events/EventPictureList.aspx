<%@ Page Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Events.Controls" Assembly="SpaceBuilder" %>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:EventBreadCrumb ID="EventBreadCrumb" runat="server" />
<SB:EventPictureRepeater ID="EventPictureRepeater" runat="server">
<ItemTemplate><div><asp:HyperLink ID="EventPictureHyperLink" runat="server"><asp:Image ID="EventPicture" runat="server" /></asp:HyperLink> <asp:HyperLink ID="EventName" runat="server" /></div></ItemTemplate>
</SB:EventPictureRepeater>
</form>
</body>
</html>
