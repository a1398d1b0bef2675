<%@ Control Language="C#" %>
<p><asp:HyperLink ID="ManageBookmarks" runat="server" Text="网摘管理" />
<asp:HyperLink ID="ManageBookmarkComments" runat="server" Text="网摘评论" /></p>
