<%@ Control Language="C#" %>
<div><asp:HyperLink ID="AreaName" runat="server" />(<asp:Literal ID="EventCount" runat="server" />)
<asp:Repeater ID="LowerLevelAreas" runat="server">
<ItemTemplate><asp:HyperLink ID="ChildAreaName" runat="server" />(<asp:Literal ID="ChildEventCount" runat="server" />) </ItemTemplate>
</asp:Repeater></div>
