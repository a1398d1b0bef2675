<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Events.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<h2><asp:Literal ID="Title" runat="server" /></h2>
<ul>
<li id="PublishedEventsLi" runat="server"><asp:HyperLink ID="PublishedEventsButton" runat="server" Text="进行中" /></li>
<li id="FinishedEventsLi" runat="server"><asp:HyperLink ID="FinishedEventsButton" runat="server" Text="已结束" /></li>
</ul>
<div id="EventCategoryDiv" runat="server" visible="false">
<asp:HyperLink ID="ParentCategory" runat="server" />(<asp:Literal ID="EventCount" runat="server" />)
<SB:ThirdLevelEventCategoryList ID="ChildCategories" runat="server" />
</div>
<SB:TwoLevelEventArea ID="ShowEventArea" runat="server" Visible="false" />
<p>排序 <asp:DropDownList ID="SortbyDropDownList" runat="server" AutoPostBack="true" /></p>
<asp:Repeater ID="EventsRepeater" runat="server">
<ItemTemplate>
<div>
<asp:HyperLink ID="EventLogoHyperLink" runat="server"><SB:EventLogo ID="EventLogo" runat="server" Width="80" Height="60" /></asp:HyperLink>
<h3><asp:HyperLink ID="EventName" runat="server" /></h3>
<p>发起人 <asp:HyperLink ID="Sponsor" runat="server" /> 地区 <asp:HyperLink ID="Area" runat="server" /> 类别 <asp:HyperLink ID="Category" runat="server" /> <asp:Literal ID="Status" runat="server" /></p>
<p>时间 <asp:Literal ID="StartTime" runat="server" /> 至 <asp:Literal ID="EndTime" runat="server" /> 报名截止 <asp:Literal ID="SignEndTime" runat="server" /></p>
<p>携伴 <asp:Literal ID="AllowPartner" runat="server" /> 人数 <asp:Literal ID="MeberCountLimit" runat="server" /> <asp:Literal ID="OpenDegree" runat="server" /></p>
<p><asp:Label ID="Body" runat="server" /></p>
<p><asp:HyperLink ID="UpdateButton" runat="server" Text="编辑" Visible="false" />
<asp:HyperLink ID="InviteButton" runat="server" Text="邀请" Visible="false" />
<asp:HyperLink ID="SignButton" runat="server" Text="报名" Visible="false" />
<asp:HyperLink ID="FeedbackButton" runat="server" Text="留言" Visible="false" /></p>
</div>
</ItemTemplate>
</asp:Repeater>
<SB:PostBackPager ID="Pager" runat="server" />
