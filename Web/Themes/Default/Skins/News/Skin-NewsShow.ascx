<%@ Control Language="C#" %>
<h2><asp:Literal ID="Subject" runat="server" /></h2>
<p><asp:Literal ID="PubDate" runat="server" /></p>
<div><asp:Literal ID="Body" runat="server" /></div>
