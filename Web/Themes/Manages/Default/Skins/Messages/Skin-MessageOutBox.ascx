<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<p><asp:LinkButton ID="BatchDeleteButton" runat="server" Text="删除" /></p>
<asp:Repeater ID="MessageListRepeater" runat="server">
<ItemTemplate><p><asp:CheckBox ID="Selector" runat="server" /> <SB:UserAvatar ID="Avatar" runat="server" /> <asp:HyperLink ID="Receiver" runat="server" />
<asp:HyperLink ID="Subject" runat="server" /> <asp:Label ID="Body" runat="server" /> <asp:Literal ID="PostDate" runat="server" />
<asp:ImageButton ID="ReplyButton" runat="server" CommandName="Reply" Visible="false" />
<asp:ImageButton ID="DeleteButton" runat="server" CommandName="Delete" ImageUrl="~/Utility/Icons/icon_delete.gif" ToolTip="删除" /></p>
</ItemTemplate>
</asp:Repeater>
<SB:PostBackPager ID="Pager" runat="server" />
