<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Web.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Events.Controls" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<div id="NoResultsDiv" runat="server" visible="false"><SB:NoSearchResults runat="server" /></div>
<div id="ListEventsDiv" runat="server">
<p><asp:Literal ID="SearchHint" runat="server" /></p>
<asp:Repeater ID="EventsRepeater" runat="server">
<ItemTemplate>
<div>
<asp:HyperLink ID="EventLogoHyperLink" runat="server"><SB:EventLogo ID="EventLogo" runat="server" /></asp:HyperLink>
<h3><asp:HyperLink ID="EventName" runat="server" /></h3>
<p>发起人 <asp:HyperLink ID="Sponsor" runat="server" /> 地区 <asp:HyperLink ID="Area" runat="server" /> 类别 <asp:HyperLink ID="Category" runat="server" /> <asp:Literal ID="SecrecyType" runat="server" /> <asp:Literal ID="Status" runat="server" /></p>
<p>时间 <asp:Literal ID="StartTime" runat="server" /> 至 <asp:Literal ID="EndTime" runat="server" /> 报名截止 <asp:Literal ID="SignEndTime" runat="server" /></p>
<p>携伴 <asp:Literal ID="AllowPartner" runat="server" /> 人数 <asp:Literal ID="MeberCountLimit" runat="server" /></p>
<p><asp:Label ID="Body" runat="server" /></p>
<p><asp:HyperLink ID="UpdateButton" runat="server" Text="编辑" Visible="false" />
<asp:HyperLink ID="InviteButton" runat="server" Text="邀请" Visible="false" />
<asp:HyperLink ID="SignButton" runat="server" Text="报名" Visible="false" />
<asp:HyperLink ID="FeedbackButton" runat="server" Text="留言" Visible="false" /></p>
</div>
</ItemTemplate>
</asp:Repeater>
<SB:Pager ID="Pager" runat="server" />
</div>
