<%@ Control Language="C#" %>
<div><asp:HyperLink ID="AreaName" runat="server" />(<asp:Literal ID="ClubCount" runat="server" />)
<asp:Repeater ID="LowerLevelAreas" runat="server">
<ItemTemplate><asp:HyperLink ID="ChildAreaName" runat="server" />(<asp:Literal ID="ChildClubCount" runat="server" />) </ItemTemplate>
</asp:Repeater></div>
