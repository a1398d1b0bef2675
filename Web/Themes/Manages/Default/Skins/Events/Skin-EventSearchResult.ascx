<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<asp:Repeater ID="EventListRepeater" runat="server">
<ItemTemplate><p><asp:HyperLink ID="EventName" runat="server" /> <asp:HyperLink ID="EventManager" runat="server" /> <asp:Literal ID="EventCategory" runat="server" />
<asp:Literal ID="Area" runat="server" /> <asp:Literal ID="Secrecy" runat="server" /> <asp:Literal ID="Status" runat="server" />
<asp:Literal ID="LastUpdatedDate" runat="server" /> <asp:Literal ID="MemberCount" runat="server" /> <asp:Literal ID="Points" runat="server" /> <asp:Literal ID="TotalViews" runat="server" />
<asp:HyperLink ID="ManageLink" runat="server" Text="管理" /> <asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="删除" /></p>
</ItemTemplate>
</asp:Repeater>
<SB:PostBackPager ID="Pager" runat="server" />
