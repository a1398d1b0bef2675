<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Events.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:ExpanderPanel ID="MyEventsExpanderPanel" runat="server">
<SB:EventRepeater ID="MyEventRepeater" runat="server" DisplayLength="30">
<ItemTemplate><div><asp:HyperLink ID="EventName" runat="server" /> <asp:HyperLink ID="CategoryName" runat="server" /> <asp:HyperLink ID="Area" runat="server" /> <asp:Literal ID="EventStatus" runat="server" /> <asp:Literal ID="LastUpdatedDate" runat="server" /></div></ItemTemplate>
</SB:EventRepeater>
<asp:HyperLink ID="CreateEvent" runat="server" Text="发起活动" /> <asp:HyperLink ID="More" runat="server" Text="更多" />
</SB:ExpanderPanel>
