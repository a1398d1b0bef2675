<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Events.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<ul>
<li id="liLastest" runat="server"><a id="HyLastest" runat="server">最新</a></li>
<li id="liMember" runat="server"><a id="HyMember" runat="server">成员数</a></li>
<li id="liBrowse" runat="server"><a id="HyBrowse" runat="server">浏览次数</a></li>
<li id="liComment" runat="server"><a id="HyComment" runat="server">评论数</a></li>
</ul>
<SB:ClubEventRepeater ID="EventsRepeater" runat="server">
<ItemTemplate><div><asp:HyperLink ID="EventName" runat="server" /> <asp:Literal ID="Sponsor" runat="server" /> <asp:Literal ID="Status" runat="server" /></div></ItemTemplate>
</SB:ClubEventRepeater>
<SB:PostBackPager ID="Pager" runat="server" />
