<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<p><SB:ModalLink ID="CreateButton" runat="server" Text="添加等级" /> <asp:LinkButton ID="ReSetRanksButton" runat="server" Text="重新设置所有用户级别" /></p>
<asp:Repeater ID="UserRankRepeater" runat="server">
<HeaderTemplate><p>等级 积分上限 积分下限 <asp:Literal ID="RankTitle1" runat="server" /> <asp:Literal ID="RankTitle2" runat="server" /> <asp:Literal ID="RankTitle3" runat="server" /> <asp:Literal ID="RankTitle4" runat="server" /> <asp:Literal ID="RankTitle5" runat="server" /> <asp:Literal ID="RankTitle6" runat="server" /> <asp:Literal ID="RankTitle7" runat="server" /> <asp:Literal ID="RankTitle8" runat="server" /> <asp:Literal ID="RankTitle9" runat="server" /> <asp:Literal ID="RankTitle10" runat="server" /></p>
</HeaderTemplate>
<ItemTemplate><p><asp:Literal ID="Rank" runat="server" /> <asp:Literal ID="PointUpper" runat="server" /> <asp:Literal ID="PointLower" runat="server" />
<asp:Literal ID="TitleOfUserRankType1" runat="server" /> <asp:Literal ID="TitleOfUserRankType2" runat="server" /> <asp:Literal ID="TitleOfUserRankType3" runat="server" /> <asp:Literal ID="TitleOfUserRankType4" runat="server" /> <asp:Literal ID="TitleOfUserRankType5" runat="server" /> <asp:Literal ID="TitleOfUserRankType6" runat="server" /> <asp:Literal ID="TitleOfUserRankType7" runat="server" /> <asp:Literal ID="TitleOfUserRankType8" runat="server" /> <asp:Literal ID="TitleOfUserRankType9" runat="server" /> <asp:Literal ID="TitleOfUserRankType10" runat="server" />
<SB:ModalLink ID="EditButton" runat="server" Text="编辑" /> <asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="删除" /></p>
</ItemTemplate>
</asp:Repeater>
