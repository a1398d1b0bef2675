<%@ Control Language="C#" %>
<p>类别ID <asp:TextBox ID="TypeID" runat="server" /><asp:CustomValidator ID="TypeIDCustomValidator" runat="server" /></p>
<p>名称 <asp:TextBox ID="TypeName" runat="server" /></p>
<p>说明 <asp:TextBox ID="TypeDescription" runat="server" /></p>
<p><asp:LinkButton ID="SaveButton" runat="server" Text="保存" /> <asp:LinkButton ID="CancelButton" runat="server" Text="取消" /></p>
