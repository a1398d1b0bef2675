<%@ Control Language="C#" %>
<ul>
<li id="SearchNewsButtonBlock" runat="server"><asp:LinkButton ID="SearchNewsButton" runat="server" Text="资讯" /></li>
<li id="SearchMemberButtonBlock" runat="server"><asp:LinkButton ID="SearchMemberButton" runat="server" Text="朋友" /></li>
<li id="SearchBlogButtonBlock" runat="server"><asp:LinkButton ID="SearchBlogButton" runat="server" Text="博客" /></li>
<li id="SearchPhotoButtonBlock" runat="server"><asp:LinkButton ID="SearchPhotoButton" runat="server" Text="相册" /></li>
<li id="SearchFileButtonBlock" runat="server"><asp:LinkButton ID="SearchFileButton" runat="server" Text="文件" /></li>
<li id="SearchBookmarkButtonBlock" runat="server"><asp:LinkButton ID="SearchBookmarkButton" runat="server" Text="网摘" /></li>
<li id="SearchForumButtonBlock" runat="server"><asp:LinkButton ID="SearchForumButton" runat="server" Text="论坛" /></li>
<li id="SearchEventButtonBlock" runat="server"><asp:LinkButton ID="SearchEventButton" runat="server" Text="活动" /></li>
<li id="SearchClubButtonBlock" runat="server"><asp:LinkButton ID="SearchClubButton" runat="server" Text="圈子" /></li>
</ul>
<p><asp:TextBox ID="PostKeyword" runat="server" /> <asp:Button ID="SearchButton" runat="server" Text="搜索" /></p>
<asp:RadioButtonList ID="SearchScope" runat="server" Visible="false" />
