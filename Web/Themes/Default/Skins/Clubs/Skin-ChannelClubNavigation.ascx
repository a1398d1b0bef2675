<%@ Control Language="C#" %>
<ul>
<li><asp:HyperLink ID="ClubHome" runat="server" Text="圈子首页" /></li>
<li><asp:HyperLink ID="ClubRanks" runat="server" Text="圈子排行" /></li>
<li><asp:HyperLink ID="ClubList" runat="server" Text="所有圈子" /></li>
<li><asp:HyperLink ID="ClubCategories" runat="server" Text="圈子分类" /></li>
<li><asp:HyperLink ID="ClubAreas" runat="server" Text="圈子地区" /></li>
<li><asp:HyperLink ID="CreateClub" runat="server" Text="创建圈子" /></li>
<li><asp:HyperLink ID="ManageMyClubs" runat="server" Text="我的圈子" /></li>
</ul>
