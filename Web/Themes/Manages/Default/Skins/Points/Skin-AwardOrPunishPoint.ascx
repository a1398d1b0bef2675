<%@ Control Language="C#" %>
<p><asp:RadioButton ID="Award" runat="server" GroupName="AwardOrPunish" Text="奖励" /> <asp:RadioButton ID="Punish" runat="server" GroupName="AwardOrPunish" Text="处罚" /></p>
<p>基本积分 <asp:TextBox ID="BasicPoint" runat="server" /> 举报积分 <asp:TextBox ID="ReportPoint" runat="server" /></p>
<p>信用积分 <asp:TextBox ID="CreditPoint" runat="server" /> 交易积分 <asp:TextBox ID="TradePoint" runat="server" /></p>
<p><asp:LinkButton ID="SaveButton" runat="server" Text="保存" /> <asp:LinkButton ID="CancelButton" runat="server" Text="取消" /></p>
