<%@ Control Language="C#" %>
<p>敏感词 <asp:Literal ID="CensorWordL" runat="server" Visible="false" /><asp:TextBox ID="CensorWordT" runat="server" Visible="false" />
<asp:HyperLink ID="AddSensitiveWordErroMessage" runat="server" /></p>
<p>替换为 <asp:TextBox ID="ReplaceWord" runat="server" /></p>
<p><asp:LinkButton ID="SaveButton" runat="server" Text="保存" /> <asp:LinkButton ID="CancelButton" runat="server" Text="取消" /></p>
