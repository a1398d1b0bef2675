<%@ Control Language="C#" %>
<p><asp:HyperLink ID="ManageEvents" runat="server" Text="活动管理" />
<asp:HyperLink ID="ManageEventCategories" runat="server" Text="活动类别" /></p>
