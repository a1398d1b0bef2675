<%@ Control Language="C#" %>
<p><asp:TextBox ID="Keyword" runat="server" /> <asp:DropDownList ID="SearchTypeDDL" runat="server" /> <asp:Button ID="SearchButton" runat="server" Text="搜索" /></p>
