<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:ExpanderPanel ID="expanderPanel" runat="server">
<SB:ClubLogo ID="ClubLogo" runat="server" />
<div><asp:Literal ID="ClubName" runat="server" /></div>
<div>类别 <asp:HyperLink ID="CategoryName" runat="server" /> 公开程度 <asp:Literal ID="Secrecy" runat="server" /> 创建于 <asp:Literal ID="CreateDate" runat="server" /></div>
<div>积分 <asp:Literal ID="Points" runat="server" /> 成员 <asp:Literal ID="MemberCount" runat="server" /> 帖子 <asp:Literal ID="PostCount" runat="server" />
日志 <asp:Literal ID="BlogCount" runat="server" /> 照片 <asp:Literal ID="PhotoCount" runat="server" /> 活动 <asp:Literal ID="EventCount" runat="server" />
访问 <asp:Literal ID="HitTimes" runat="server" /> 周访问 <asp:Literal ID="WeekHitTimes" runat="server" /></div>
<SB:ModalLink ID="CommendItemButton" runat="server" Visible="false" Text="推荐圈子" />
<asp:HyperLink ID="ApplyClubMemberButton" runat="server" Text="申请加入圈子" />
<asp:LinkButton ID="DeleteClubMemberButton" runat="server" Visible="false" Text="退出圈子" />
</SB:ExpanderPanel>
