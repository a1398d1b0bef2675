<%@ Control Language="C#" %>
<p><asp:HyperLink ID="ManageHomeLink" runat="server" Text="后台首页" />
<asp:Literal ID="CurrentUserDisplayName" runat="server" />
<asp:HyperLink ID="SiteHomeLink" runat="server" Text="网站首页" />
<asp:LinkButton ID="LogoutButton" runat="server" Text="退出" /></p>
<p><asp:HyperLink ID="MessageLink" runat="server" Text="消息" />
<asp:HyperLink ID="NewsLink" runat="server" Text="新闻" />
<asp:HyperLink ID="CommendLink" runat="server" Text="推荐" />
<asp:HyperLink ID="UserLink" runat="server" Text="用户" />
<asp:HyperLink ID="EventLink" runat="server" Text="活动" />
<asp:HyperLink ID="ClubLink" runat="server" Text="圈子" />
<asp:HyperLink ID="ForumLink" runat="server" Text="论坛" />
<asp:HyperLink ID="BlogLink" runat="server" Text="博客" />
<asp:HyperLink ID="GalleryLink" runat="server" Text="相册" />
<asp:HyperLink ID="FileGalleryLink" runat="server" Text="文件" />
<asp:HyperLink ID="BookmarkLink" runat="server" Text="书签" />
<asp:HyperLink ID="OtherLink" runat="server" Text="其他" />
<asp:HyperLink ID="SettingsLink" runat="server" Text="设置" /></p>
