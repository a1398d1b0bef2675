<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<asp:Repeater ID="ClubPlacardsRepeater" runat="server">
<ItemTemplate><div><asp:HyperLink ID="Subject" runat="server" /> <asp:Literal ID="Author" runat="server" /> <asp:Literal ID="PubDate" runat="server" /></div></ItemTemplate>
</asp:Repeater>
<SB:Pager ID="Pager" runat="server" />
