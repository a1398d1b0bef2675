<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:ExpanderPanel ID="ExpanderPanel" runat="server">
<asp:Repeater ID="TagsRepeater" runat="server">
<ItemTemplate><asp:HyperLink ID="TagName" runat="server" />(<asp:Literal ID="ItemCount" runat="server" />) </ItemTemplate>
</asp:Repeater>
</SB:ExpanderPanel>
