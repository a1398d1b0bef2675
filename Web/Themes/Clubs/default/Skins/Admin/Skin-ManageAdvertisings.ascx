<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<h2><asp:Literal ID="PageTitle" runat="server" /></h2>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<span id="CreateMessageSpan" runat="server"><asp:LinkButton ID="CreateMessageButton" runat="server" Text="增加广告" /></span>
<asp:LinkButton ID="BatchDeleteButton" runat="server" Text="删除选中的广告" />
<SB:Pager ID="Pager" runat="server" />
<table>
<asp:Repeater ID="AdvertisingsRepeater" runat="server">
<ItemTemplate><tr><td><asp:CheckBox ID="Selector" runat="server" /></td><td><asp:HyperLink ID="AdvertisingName" runat="server" /></td>
<td><asp:Literal ID="Description" runat="server" /></td><td><asp:Literal ID="UsedNumber" runat="server" /></td>
<td><asp:Literal ID="AdvertisingType" runat="server" /></td><td><asp:HyperLink ID="EditButton" runat="server" Text="修改" /></td></tr></ItemTemplate>
</asp:Repeater>
</table>
<SB:Pager ID="Pager2" runat="server" />
