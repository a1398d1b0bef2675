<%@ Control Language="C#" %>
<p><asp:HyperLink ID="ManagePersonUsers" runat="server" Text="用户管理" />
<asp:HyperLink ID="ManageUserRanks" runat="server" Text="用户等级" />
<asp:HyperLink ID="UserRankSettings" runat="server" Text="等级类别" />
<asp:HyperLink ID="PointSettings" runat="server" Text="积分设置" />
<a href="ManageTradeRecords.aspx">交易记录</a></p>
