<%@ Page Language="C#" ValidateRequest="false" Inherits="SpaceBuilder.Clubs.Controls.ClubDomainPage" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:ClubTopHeader ID="ClubTopHeader" runat="server" />
<p><a href="<%= SpaceBuilder.Clubs.Components.ClubUrls.Instance().ManageClubLinks(SpaceBuilder.Components.SBContext.Current.ClubDomainName) %>">友情链接</a>
<a href="<%= SpaceBuilder.Clubs.Components.ClubUrls.Instance().ManageAdvertisings(SpaceBuilder.Components.SBContext.Current.ClubDomainName) %>">广告</a>
<a href="<%= SpaceBuilder.Clubs.Components.ClubUrls.Instance().MangeClubTags(SpaceBuilder.Components.SBContext.Current.ClubDomainName) %>">圈子标签</a>
<a href="<%= SpaceBuilder.Clubs.Components.ClubUrls.Instance().ManageCommendedPosts(SpaceBuilder.Components.SBContext.Current.ClubDomainName, SpaceBuilder.Components.ApplicationType.Article, 0) %>">推荐的文章</a></p>
<SB:EditAdvertising ID="EditAdvertising" runat="server" />
<SB:Footer ID="Footer" runat="server" />
</form>
</body>
</html>
