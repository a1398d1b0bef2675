<%@ Control Language="C#" %>
<asp:Repeater ID="ClubPlacardsRepeater" runat="server">
<ItemTemplate><div><asp:HyperLink ID="Subject" runat="server" /> <asp:HyperLink ID="Author" runat="server" /> <asp:Literal ID="PubDate" runat="server" />
<asp:HyperLink ID="ContentSummary" runat="server" /></div></ItemTemplate>
</asp:Repeater>
