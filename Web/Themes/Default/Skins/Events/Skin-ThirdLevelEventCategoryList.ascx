<%@ Control Language="C#" %>
<asp:Repeater ID="ThirdLevelEventCategoryList" runat="server">
<ItemTemplate><asp:HyperLink ID="CategoryName" runat="server" />(<asp:Literal ID="EventCount" runat="server" />) </ItemTemplate>
<FooterTemplate><asp:HyperLink ID="More" runat="server" Text="更多" Visible="false" /></FooterTemplate>
</asp:Repeater>
