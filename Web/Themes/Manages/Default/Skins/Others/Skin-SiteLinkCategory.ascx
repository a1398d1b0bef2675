<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<h2><asp:Literal ID="PageTitle" runat="server" /></h2>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<asp:TextBox ID="CategoryID" runat="server" Visible="false" />
<table>
<tr><td>名称</td><td><asp:TextBox ID="categoryName" runat="server" /></td></tr>
<tr><td>说明</td><td><asp:TextBox ID="Description" runat="server" /></td></tr>
<tr id="TRSortOrder" runat="server"><td>排序</td><td><asp:TextBox ID="SortOrder" runat="server" Text="0" /></td></tr>
</table>
<p><asp:Button ID="SaveButton" runat="server" /> <asp:Button ID="CancelButton" runat="server" Text="取消" /></p>
