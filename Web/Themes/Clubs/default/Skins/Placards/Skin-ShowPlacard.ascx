<%@ Control Language="C#" %>
<h2><asp:Literal ID="Subject" runat="server" /></h2>
<div><asp:Literal ID="Author" runat="server" /> <asp:Literal ID="PubDate" runat="server" /> 阅读 <asp:Literal ID="HitTimes" runat="server" /></div>
<div><asp:Literal ID="Body" runat="server" /></div>
