<%@ Control Language="C#" %>
<table>
<tr id="ParentCategoryTr" runat="server"><td>上级类别 <asp:Literal ID="ParentName" runat="server" /></td></tr>
<tr><td>名称 <asp:TextBox ID="CategoryName" runat="server" /></td></tr>
</table>
<p><asp:LinkButton ID="SaveButton" runat="server" Text="保存" /> <asp:LinkButton ID="CancelButton" runat="server" Text="取消" /></p>
