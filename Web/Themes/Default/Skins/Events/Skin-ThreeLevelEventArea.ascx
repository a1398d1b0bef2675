<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Events.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:ExpanderPanel ID="ShowEventAreaTEP" runat="server">
<asp:Repeater ID="EventAreaRepeater" runat="server">
<ItemTemplate><SB:TwoLevelEventArea ID="LowerLevelAreas" runat="server" /></ItemTemplate>
</asp:Repeater>
</SB:ExpanderPanel>
