<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<h3><asp:Literal ID="PageTitle" runat="server" /></h3>
<table id="ToolbarTable" runat="server"><tr><td><asp:LinkButton ID="AllTradeButton" runat="server" Text="全部" />
<asp:LinkButton ID="UnderwayTradeButton" runat="server" Text="进行中" /> <asp:LinkButton ID="FinishedTradeButton" runat="server" Text="交易成功" />
<asp:LinkButton ID="ClosedTradeButton" runat="server" Text="交易关闭" /></td></tr></table>
<asp:Repeater ID="TradeRecordsRepeater" runat="server">
<ItemTemplate><p><asp:CheckBox ID="Selector" runat="server" /> <asp:HyperLink ID="OrderNumber" runat="server" /> <asp:Literal ID="TradeType" runat="server" />
<asp:Image ID="PayTypeImage" runat="server" /> <asp:HyperLink ID="TradeToUser" runat="server" /> <asp:HyperLink ID="Subject" runat="server" />
<asp:Literal ID="TradeSum" runat="server" /> <asp:Literal ID="TradeStatus" runat="server" /> <asp:Literal ID="CreateDate" runat="server" />
<asp:HyperLink ID="PayButton" runat="server" Visible="false" Text="付款" /> <asp:HyperLink ID="ViewButton" runat="server" Text="查看" /></p>
</ItemTemplate>
</asp:Repeater>
<SB:Pager ID="Pager" runat="server" />
