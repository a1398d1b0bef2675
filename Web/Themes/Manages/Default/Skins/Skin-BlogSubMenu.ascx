<%@ Control Language="C#" %>
<p><asp:HyperLink ID="ManageBlogThreads" runat="server" Text="文章管理" />
<asp:HyperLink ID="ManageBlogPosts" runat="server" Text="评论管理" /></p>
