<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<p>积分项 <asp:Literal ID="ItemName" runat="server" /></p>
<p>基本积分 <asp:TextBox ID="BasicPoint" runat="server" /> 举报积分 <asp:TextBox ID="ReportPoint" runat="server" /></p>
<p>信用积分 <asp:TextBox ID="CreditPoint" runat="server" /> 交易积分 <asp:TextBox ID="TradePoint" runat="server" /></p>
<p>说明 <asp:TextBox ID="Description" runat="server" /></p>
<p><asp:Button ID="SaveButton" runat="server" Text="保存" /> <asp:Button ID="CancelButton" runat="server" Text="取消" /></p>
