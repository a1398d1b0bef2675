<%@ Page Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:ChannelClubNavigation ID="ChannelClubNavigation" runat="server" />
<SB:ChannelClubSearchBlock ID="ChannelClubSearchBlock" runat="server" />
<SB:CreateClubStart ID="CreateClubStart" runat="server" />
<SB:FirstLevelClubCategoryList ID="FirstLevelClubCategoryList" runat="server" DisplayItemCount="10" />
<SB:CommendClubRepeater ID="CommendClubRepeater" runat="server">
<ItemTemplate><div><SB:ClubLogo ID="ClubLogo" runat="server" /> <asp:HyperLink ID="ClubName" runat="server" /></div></ItemTemplate>
</SB:CommendClubRepeater>
<SB:ClubRepeater ID="Clubs" runat="server" DisplayItemCount="10">
<ItemTemplate><div><SB:ClubLogo ID="ClubLogo" runat="server" /> <asp:HyperLink ID="ClubName" runat="server" /> <asp:HyperLink ID="CategoryName" runat="server" />
<asp:HyperLink ID="Area" runat="server" /> <asp:HyperLink ID="AuthorName" runat="server" /> 成员 <asp:Literal ID="MemberCount" runat="server" />
积分 <asp:Literal ID="Points" runat="server" /> 访问 <asp:Literal ID="HitTimes" runat="server" /> <asp:Literal ID="CreateDate" runat="server" />
<asp:Literal ID="Brief" runat="server" /></div></ItemTemplate>
</SB:ClubRepeater>
</form>
</body>
</html>
