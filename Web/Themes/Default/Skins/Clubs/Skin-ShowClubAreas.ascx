<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<asp:Repeater ID="ShowAreas" runat="server">
<ItemTemplate><SB:ThreeLevelClubArea ID="LowerLevelAreas2" runat="server" Visible="false" /><SB:TwoLevelClubArea ID="LowerLevelAreas" runat="server" Visible="false" /></ItemTemplate>
</asp:Repeater>
