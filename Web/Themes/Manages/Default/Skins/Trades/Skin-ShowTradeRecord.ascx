<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<h3><asp:Literal ID="PageTitle" runat="server" /></h3>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<p>订单号 <asp:Literal ID="OrderNumber" runat="server" /> 时间 <asp:Literal ID="CreateDate" runat="server" /></p>
<p>卖家 <asp:HyperLink ID="Seller" runat="server" /> <asp:Literal ID="SellerPayAccount" runat="server" /></p>
<p>买家 <asp:HyperLink ID="Buyer" runat="server" /> <asp:Literal ID="BuyerPayAccount" runat="server" /></p>
<p>商品 <asp:HyperLink ID="Subject" runat="server" /> <asp:Literal ID="Body" runat="server" /></p>
<p>金额 <asp:Literal ID="TradeSum" runat="server" /> 支付方式 <asp:Literal ID="PayType" runat="server" /></p>
<p>交易日志 <asp:Literal ID="PayLog" runat="server" /></p>
<p>交易状态 <asp:DropDownList ID="TradeStatusDropDownList" runat="server" /></p>
<p><asp:Button ID="SaveButton" runat="server" Text="保存" /> <asp:Button ID="DeleteButton" runat="server" Text="删除" /></p>
