<%@ Page Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Events.Controls" Assembly="SpaceBuilder" %>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:EventBreadCrumb ID="EventBreadCrumb" runat="server" />
<p><a href="EventList.aspx">活动列表</a> <a href="EventCategories.aspx">活动类别</a> <a href="EventAreas.aspx">活动地区</a> <a href="EventPictureList.aspx">活动照片</a> <a href="EventEditor.aspx">发起活动</a></p>
<SB:EventRepeater ID="LatestEvents" runat="server" EventStatus="Published" SortBy="PublishDate" DisplayLength="30">
<ItemTemplate><div><asp:HyperLink ID="EventName" runat="server" /> <asp:HyperLink ID="CategoryName" runat="server" /> <asp:HyperLink ID="Sponsor" runat="server" /> <asp:HyperLink ID="Area" runat="server" /> <asp:Literal ID="EventStatus" runat="server" /></div></ItemTemplate>
<FooterTemplate><asp:HyperLink ID="More" runat="server" Visible="false" /></FooterTemplate>
</SB:EventRepeater>
</form>
</body>
</html>
