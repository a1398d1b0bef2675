<%@ Control Language="C#" %>
<asp:TextBox ID="PostKeyword" runat="server" /> <asp:Button ID="SearchButton" runat="server" Text="搜索帖子" />
