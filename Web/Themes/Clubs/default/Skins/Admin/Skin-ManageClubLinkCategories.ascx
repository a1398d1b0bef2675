<%@ Control Language="C#" %>
<h2><asp:Literal ID="PageTitle" runat="server" /></h2>
<table id="ToolbarTable" runat="server"><tr><td>
<span id="CreateMessageSpan" runat="server"><asp:LinkButton ID="CreateMessageButton" runat="server" Text="增加类别" /></span>
<asp:LinkButton ID="BatchDeleteButton" runat="server" Text="删除选中的类别" /></td></tr></table>
<table>
<asp:Repeater ID="CategoriesRepeater" runat="server">
<ItemTemplate><tr><td><asp:CheckBox ID="Selector" runat="server" /></td><td><asp:HyperLink ID="CategoryName" runat="server" /></td>
<td><asp:Literal ID="Description" runat="server" /></td><td><asp:Literal ID="SortOrder" runat="server" /></td>
<td><asp:ImageButton ID="EditButton" runat="server" CommandName="Edit" /></td></tr></ItemTemplate>
</asp:Repeater>
</table>
