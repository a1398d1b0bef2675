<%@ Control Language="C#" %>
<p><asp:HyperLink ID="ManageCommendedUsers" runat="server" Text="推荐用户" />
<asp:HyperLink ID="ManageCommendedUserTypes" runat="server" Text="推荐用户类别" />
<asp:HyperLink ID="ManageCommendedItems" runat="server" Text="推荐信息" />
<asp:HyperLink ID="ManageCommendedItemTypes" runat="server" Text="推荐信息类别" /></p>
