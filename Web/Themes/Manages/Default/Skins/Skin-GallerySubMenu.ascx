<%@ Control Language="C#" %>
<p><asp:HyperLink ID="ManageGalleryThreads" runat="server" Text="图片管理" />
<asp:HyperLink ID="ManageGalleryPosts" runat="server" Text="图片评论" /></p>
