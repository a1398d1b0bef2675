<%@ Control Language="C#" %>
<asp:Repeater ID="ClubLinkCategoriesRepeater" runat="server">
<ItemTemplate><div><asp:Literal ID="CategoryID" runat="server" Visible="false" /><asp:Literal ID="CategoryName" runat="server" />
<asp:Repeater ID="ClubLinksRepeater" runat="server">
<ItemTemplate><asp:HyperLink ID="Title" runat="server"><asp:Image ID="ImageUrl" runat="server" Visible="false" /></asp:HyperLink> </ItemTemplate>
</asp:Repeater></div></ItemTemplate>
</asp:Repeater>
