<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<ul>
<li id="RankByPointsLi" runat="server"><asp:HyperLink ID="RankByPoints" runat="server" Text="积分" /></li>
<li id="RankByMemberCountLi" runat="server"><asp:HyperLink ID="RankByMemberCount" runat="server" Text="成员数" /></li>
<li id="RankByEventCountLi" runat="server"><asp:HyperLink ID="RankByEventCount" runat="server" Text="活动数" /></li>
<li id="RankByPhotoCountLi" runat="server"><asp:HyperLink ID="RankByPhotoCount" runat="server" Text="照片数" /></li>
<li id="RankByPostCountLi" runat="server"><asp:HyperLink ID="RankByPostCount" runat="server" Text="帖子数" /></li>
<li id="RankByBlogCountLi" runat="server"><asp:HyperLink ID="RankByBlogCount" runat="server" Text="日志数" /></li>
<li id="RankByHitTimesLi" runat="server"><asp:HyperLink ID="RankByHitTimes" runat="server" Text="访问量" /></li>
<li id="RankByWeekHitTimesLi" runat="server"><asp:HyperLink ID="RankByWeekHitTimes" runat="server" Text="周访问量" /></li>
</ul>
<SB:Pager ID="Pager" runat="server" />
<asp:Repeater ID="ClubsRepeater" runat="server">
<ItemTemplate><div><asp:HyperLink ID="ClubLogoHyperLink" runat="server"><SB:ClubLogo ID="ClubLogo" runat="server" /></asp:HyperLink>
<asp:HyperLink ID="ClubName" runat="server" /> <asp:HyperLink ID="Category" runat="server" /> <asp:HyperLink ID="Area" runat="server" />
<asp:Literal ID="SecrecyType" runat="server" /> 积分 <asp:Literal ID="Points" runat="server" /> 成员 <asp:Literal ID="MemberCount" runat="server" />
活动 <asp:Literal ID="EventCount" runat="server" /> 照片 <asp:Literal ID="PhotoCount" runat="server" /> 帖子 <asp:Literal ID="PostCount" runat="server" />
日志 <asp:Literal ID="BlogCount" runat="server" /> 访问 <asp:Literal ID="HitTimes" runat="server" /> 周访问 <asp:Literal ID="WeekHitTimes" runat="server" />
<asp:Literal ID="CreateDate" runat="server" /> <asp:Literal ID="Brief" runat="server" /></div></ItemTemplate>
</asp:Repeater>
<SB:Pager ID="Pager2" runat="server" />
