<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<h2><asp:Literal ID="PageTitle" runat="server" /></h2>
<ul>
<li id="ClubsOwnerLi" runat="server"><asp:HyperLink ID="ClubsOwner" runat="server" Text="我创建的圈子" /></li>
<li id="ClubsJoinLi" runat="server"><asp:HyperLink ID="ClubsJoin" runat="server" Text="我参与的圈子" /></li>
<li id="EventsOwnerLi" runat="server"><asp:HyperLink ID="EventsOwner" runat="server" Text="我发起的活动" /></li>
<li id="EventsJoinLi" runat="server"><asp:HyperLink ID="EventsJoin" runat="server" Text="我参与的活动" /></li>
<li id="ForumsOwnerLi" runat="server"><asp:HyperLink ID="ForumsOwner" runat="server" Text="我发起的主题" /></li>
<li id="ForumsJoinLi" runat="server"><asp:HyperLink ID="ForumsJoin" runat="server" Text="我参与的主题" /></li>
</ul>
<asp:Repeater ID="ClubsRepeater" runat="server">
<ItemTemplate><div><asp:HyperLink ID="ClubLogoHyperLink" runat="server"><SB:ClubLogo ID="ClubLogo" runat="server" /></asp:HyperLink>
<asp:HyperLink ID="ClubName" runat="server" /> <asp:HyperLink ID="Category" runat="server" /> <asp:HyperLink ID="Area" runat="server" />
<asp:Literal ID="Status" runat="server" /> <asp:Literal ID="SecrecyType" runat="server" /> 成员 <asp:Literal ID="MemberCount" runat="server" />
积分 <asp:Literal ID="Points" runat="server" /> <asp:Literal ID="CreateDate" runat="server" /> <asp:Label ID="Brief" runat="server" /></div></ItemTemplate>
</asp:Repeater>
<SB:PostBackPager ID="Pager" runat="server" />
