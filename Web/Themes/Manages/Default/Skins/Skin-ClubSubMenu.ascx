<%@ Control Language="C#" %>
<p><asp:HyperLink ID="ManageClubs" runat="server" Text="圈子管理" />
<asp:HyperLink ID="ManageClubCategories" runat="server" Text="圈子类别" /></p>
