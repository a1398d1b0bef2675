<%@ Control Language="C#" %>
<h2><asp:Literal ID="PageTitle" runat="server" /></h2>
<table>
<asp:Repeater ID="ClubTagsList" runat="server">
<ItemTemplate><tr><td><asp:Literal ID="TagName" runat="server" /></td><td><asp:Literal ID="ItemCount" runat="server" /></td>
<td><asp:Literal ID="CreateDate" runat="server" /></td>
<td><asp:ImageButton ID="Edit" runat="server" CommandName="Edit" /> <asp:ImageButton ID="Delete" runat="server" CommandName="Delete" /></td></tr></ItemTemplate>
<FooterTemplate><tr><td><asp:LinkButton ID="Create" runat="server" CommandName="Create" /></td></tr></FooterTemplate>
</asp:Repeater>
</table>
