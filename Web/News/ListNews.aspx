<%@ Page Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Web.Controls" Assembly="SpaceBuilder" %>
<script runat="server">
// 类别的资讯：类别取自地址的 CategoryID  The news of the category that the address's CategoryID names
protected void Page_Load(object sender, EventArgs e) { CategoryNews.ForumID = SpaceBuilder.Components.SBContext.Current.GetIntFromQueryString("CategoryID", -1); }
</script>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:NewsBreadCrumb runat="server" />
<SB:ChanneNewsSearchBlock runat="server" />
<SB:NewsCategoryList runat="server" />
<SB:SiteNewsThreadRepeater ID="CategoryNews" runat="server">
<HeaderTemplate><ul></HeaderTemplate>
<ItemTemplate><li><a href="<%# SpaceBuilder.Components.ChannelUrls.Instance().NewsShow((int)Eval("PostID")) %>"><%# HttpUtility.HtmlEncode((string)Eval("Subject")) %></a> <%# SpaceBuilder.Utils.Formatter.FormatDate((DateTime)Eval("PostDate")) %></li></ItemTemplate>
<FooterTemplate></ul></FooterTemplate>
</SB:SiteNewsThreadRepeater>
</form>
</body>
</html>
