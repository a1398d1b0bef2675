<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" Visible="false" />
<div id="NoResultsDiv" runat="server" visible="false">没有找到满足条件的圈子</div>
<div id="ListClubsDiv" runat="server">
<asp:Literal ID="SearchHint" runat="server" />
<asp:Repeater ID="ClubsRepeater" runat="server">
<ItemTemplate><div><asp:HyperLink ID="ClubLogoHyperLink" runat="server"><SB:ClubLogo ID="ClubLogo" runat="server" /></asp:HyperLink>
<asp:HyperLink ID="ClubName" runat="server" /> <asp:HyperLink ID="Category" runat="server" /> <asp:HyperLink ID="Area" runat="server" />
<asp:Literal ID="SecrecyType" runat="server" /> 成员 <asp:Literal ID="MemberCount" runat="server" /> 积分 <asp:Literal ID="Points" runat="server" />
<asp:Literal ID="CreateDate" runat="server" /> <asp:Literal ID="Brief" runat="server" /></div></ItemTemplate>
</asp:Repeater>
<SB:Pager ID="Pager" runat="server" />
</div>
