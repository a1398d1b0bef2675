<%@ Control Language="C#" %>
<asp:HyperLink ID="CreateClub" runat="server" />
