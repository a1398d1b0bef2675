<%@ Control Language="C#" %>
<p><asp:TextBox ID="PostKeyword" runat="server" /> <asp:Button ID="SearchButton" runat="server" Text="搜索资讯" /></p>
