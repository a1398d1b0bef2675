<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<h3><asp:Literal ID="PageTitle" runat="server" /></h3>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<p>等级 <asp:TextBox ID="Rank" runat="server" /></p>
<p>积分下限 <asp:TextBox ID="PointLower" runat="server" /> 积分上限 <asp:TextBox ID="PointUpper" runat="server" /></p>
<p><asp:Literal ID="UserRankType1" runat="server" /> <asp:TextBox ID="TitleOfUserRankType1" runat="server" /></p>
<p><asp:Literal ID="UserRankType2" runat="server" /> <asp:TextBox ID="TitleOfUserRankType2" runat="server" /></p>
<p><asp:Literal ID="UserRankType3" runat="server" /> <asp:TextBox ID="TitleOfUserRankType3" runat="server" /></p>
<p><asp:Literal ID="UserRankType4" runat="server" /> <asp:TextBox ID="TitleOfUserRankType4" runat="server" /></p>
<p><asp:Literal ID="UserRankType5" runat="server" /> <asp:TextBox ID="TitleOfUserRankType5" runat="server" /></p>
<p><asp:Literal ID="UserRankType6" runat="server" /> <asp:TextBox ID="TitleOfUserRankType6" runat="server" /></p>
<p><asp:Literal ID="UserRankType7" runat="server" /> <asp:TextBox ID="TitleOfUserRankType7" runat="server" /></p>
<p><asp:Literal ID="UserRankType8" runat="server" /> <asp:TextBox ID="TitleOfUserRankType8" runat="server" /></p>
<p><asp:Literal ID="UserRankType9" runat="server" /> <asp:TextBox ID="TitleOfUserRankType9" runat="server" /></p>
<p><asp:Literal ID="UserRankType10" runat="server" /> <asp:TextBox ID="TitleOfUserRankType10" runat="server" /></p>
<p><asp:Button ID="SaveButton" runat="server" /> <asp:Button ID="cancelButton" runat="server" Text="取消" /></p>
