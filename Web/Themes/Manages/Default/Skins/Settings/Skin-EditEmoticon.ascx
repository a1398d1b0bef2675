<%@ Control Language="C#" %>
<p>代码 <asp:TextBox ID="SmileyCodeText" runat="server" /></p>
<p>图片 <asp:TextBox ID="SmileyUrlText" runat="server" /></p>
<p>说明 <asp:TextBox ID="SmileyTextText" runat="server" /></p>
<p><asp:LinkButton ID="SaveButton" runat="server" Text="保存" /> <asp:LinkButton ID="CancelButton" runat="server" Text="取消" /></p>
