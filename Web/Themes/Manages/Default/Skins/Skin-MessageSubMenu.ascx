<%@ Control Language="C#" %>
<p><asp:HyperLink ID="MessageInbox" runat="server" Text="收件箱" />
<asp:HyperLink ID="MessageOutbox" runat="server" Text="发件箱" /></p>
