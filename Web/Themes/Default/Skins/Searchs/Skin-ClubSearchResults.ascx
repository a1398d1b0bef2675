<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Web.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<div id="NoResultsDiv" runat="server" visible="false"><SB:NoSearchResults runat="server" /></div>
<div id="ListClubsDiv" runat="server">
<p><asp:Literal ID="SearchHint" runat="server" /></p>
<asp:Repeater ID="ClubsRepeater" runat="server">
<ItemTemplate>
<div>
<asp:HyperLink ID="ClubLogoHyperLink" runat="server"><SB:ClubLogo ID="ClubLogo" runat="server" /></asp:HyperLink>
<h3><asp:HyperLink ID="ClubName" runat="server" /></h3>
<p>类别 <asp:HyperLink ID="Category" runat="server" /> 地区 <asp:HyperLink ID="Area" runat="server" /> <asp:Literal ID="SecrecyType" runat="server" /></p>
<p>成员 <asp:Literal ID="MemberCount" runat="server" /> 积分 <asp:Literal ID="Points" runat="server" /> 创建于 <asp:Literal ID="CreateDate" runat="server" /></p>
<p><asp:Literal ID="Brief" runat="server" /></p>
</div>
</ItemTemplate>
</asp:Repeater>
<SB:Pager ID="Pager" runat="server" />
</div>
