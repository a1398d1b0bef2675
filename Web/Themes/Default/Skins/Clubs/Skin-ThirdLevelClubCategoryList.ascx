<%@ Control Language="C#" %>
<asp:Repeater ID="ThirdLevelClubCategoryList" runat="server">
<ItemTemplate><asp:HyperLink ID="CategoryName" runat="server" />(<asp:Literal ID="ClubCount" runat="server" />) </ItemTemplate>
<FooterTemplate><asp:HyperLink ID="More" runat="server" Visible="false" Text="更多" /></FooterTemplate>
</asp:Repeater>
