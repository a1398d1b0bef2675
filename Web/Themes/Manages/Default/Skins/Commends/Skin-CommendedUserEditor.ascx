<%@ Control Language="C#" %>
<p>用户 <asp:Literal ID="DisplayName" runat="server" /> 类别 <asp:Literal ID="TypeName" runat="server" /> 推荐日期 <asp:Literal ID="CommendedDate" runat="server" /></p>
<p>排序 <asp:TextBox ID="SortOrder" runat="server" /></p>
<p><asp:LinkButton ID="SaveButton" runat="server" Text="保存" /> <asp:LinkButton ID="CancelButton" runat="server" Text="取消" /></p>
