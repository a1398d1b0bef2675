<%@ Control Language="C#" %>
<p><asp:HyperLink ID="manageFiles" runat="server" Text="文件管理" />
<asp:HyperLink ID="manageFileComments" runat="server" Text="文件评论" /></p>
