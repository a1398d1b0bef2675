<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<SB:ClubTopHeader ID="ClubTopHeader" runat="server" />
<SB:ClubSearchBlock ID="ClubSearchBlock" runat="server" />
<SB:ClubStatisticsBlock ID="ClubStatisticsBlock" runat="server" />
<SB:ClubPlacardBlock ID="ClubPlacardBlock" runat="server" />
<SB:ClubMemberRepeater ID="ClubMemberRepeater" runat="server">
<HeaderTemplate><table><tr></HeaderTemplate>
<ItemTemplate><td><asp:HyperLink ID="UserHyperLink" runat="server"><SB:UserAvatar ID="Avatar" runat="server" /></asp:HyperLink>
<asp:HyperLink ID="DisplayName" runat="server" /> <asp:Literal ID="ClubRole" runat="server" /> <asp:Literal ID="JoinDate" runat="server" /></td>
<asp:Literal ID="ShowTr" runat="server" Visible="false" /></ItemTemplate>
<FooterTemplate></tr></table><asp:HyperLink ID="More" runat="server" /></FooterTemplate>
</SB:ClubMemberRepeater>
<SB:ClubTagList ID="ClubTagList" runat="server" />
<SB:ClubLinksBlock ID="ClubLinksBlock" runat="server" />
<SB:Footer ID="Footer" runat="server" />
