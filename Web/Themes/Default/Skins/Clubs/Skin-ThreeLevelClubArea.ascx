<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:ExpanderPanel ID="ShowClubAreaTEP" runat="server">
<asp:Repeater ID="ClubAreaRepeater" runat="server">
<ItemTemplate><SB:TwoLevelClubArea ID="LowerLevelAreas" runat="server" /></ItemTemplate>
</asp:Repeater>
</SB:ExpanderPanel>
