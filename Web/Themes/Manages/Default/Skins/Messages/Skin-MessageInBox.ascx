<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<p>共 <asp:Literal ID="TotalCount" runat="server" /> 条，未读 <asp:Literal ID="NotReadCount" runat="server" /> 条
<asp:LinkButton ID="BatchDeleteButton" runat="server" Text="删除" /> <asp:LinkButton ID="SetIsReadButton" runat="server" Text="设为已读" /> <asp:LinkButton ID="SetNotReadButton" runat="server" Text="设为未读" /></p>
<asp:Repeater ID="MessageListRepeater" runat="server">
<ItemTemplate><div id="MessageRow" runat="server"><asp:CheckBox ID="Selector" runat="server" /> <asp:Image ID="ReadImage" runat="server" />
<SB:UserAvatar ID="Avatar" runat="server" /> <asp:HyperLink ID="Sender" runat="server" /> <asp:Literal ID="MessageType" runat="server" />
<asp:HyperLink ID="Subject" runat="server" /> <asp:Label ID="Body" runat="server" /> <asp:Literal ID="PostDate" runat="server" />
<asp:ImageButton ID="ReplyButton" runat="server" CommandName="Reply" Visible="false" />
<asp:ImageButton ID="DeleteButton" runat="server" CommandName="Delete" ImageUrl="~/Utility/Icons/icon_delete.gif" ToolTip="删除" /></div>
</ItemTemplate>
</asp:Repeater>
<SB:PostBackPager ID="Pager" runat="server" />
