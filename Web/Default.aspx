<%@ Page Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Web.Controls" Assembly="SpaceBuilder" %>
<!DOCTYPE html>
<html>
<head><title><%= SpaceBuilder.Components.Globals.SiteName %></title></head>
<body>
<h1><%= SpaceBuilder.Components.Globals.SiteName %></h1>
<a href="Manage/Login.aspx">后台管理</a>
<a href="Events/Default.aspx">活动</a>
<a href="Clubs/ClubHome.aspx">圈子</a>
<a href="News/Default.aspx">资讯</a>
<a href="Search/Default.aspx">搜索</a>
<h2>友情链接</h2>
<SB:SiteLinkRepeater runat="server"><ItemTemplate><asp:Literal ID="literal" runat="server" /></ItemTemplate></SB:SiteLinkRepeater>
<SB:SiteLinkRepeater runat="server" LinkType="Image"><ItemTemplate><asp:Literal ID="literal" runat="server" /></ItemTemplate></SB:SiteLinkRepeater>
</body>
</html>
