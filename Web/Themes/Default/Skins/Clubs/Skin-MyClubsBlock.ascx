<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:ExpanderPanel ID="MyClubsExpanderPanel" runat="server">
<SB:ClubRepeater ID="MyClubRepeater" runat="server">
<ItemTemplate><div><asp:HyperLink ID="ClubName" runat="server" /></div></ItemTemplate>
</SB:ClubRepeater>
<asp:HyperLink ID="CreateClub" runat="server" Text="创建圈子" /> <asp:HyperLink ID="More" runat="server" Text="更多" />
</SB:ExpanderPanel>
