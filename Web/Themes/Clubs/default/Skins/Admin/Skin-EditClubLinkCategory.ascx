<%@ Control Language="C#" %>
<h2><asp:Literal ID="PageTitle" runat="server" /></h2>
<table>
<tr><td>名称</td><td><asp:TextBox ID="categoryName" runat="server" /></td></tr>
<tr><td>说明</td><td><asp:TextBox ID="Description" runat="server" /></td></tr>
<tr id="TRSortOrder" runat="server"><td>排序</td><td><asp:TextBox ID="SortOrder" runat="server" Text="0" /></td></tr>
</table>
<asp:Button ID="SaveButton" runat="server" />
