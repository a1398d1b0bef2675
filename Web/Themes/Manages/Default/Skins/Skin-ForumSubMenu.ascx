<%@ Control Language="C#" %>
<p><asp:HyperLink ID="ManageForums" runat="server" Text="版块管理" /></p>
