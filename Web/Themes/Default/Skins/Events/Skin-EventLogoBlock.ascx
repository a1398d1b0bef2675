<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Events.Controls" Assembly="SpaceBuilder" %>
<h2><asp:Literal ID="EventHome" runat="server" /></h2>
<SB:EventLogo ID="EventLogo" runat="server" Width="160" Height="120" />
<p>发起人 <asp:HyperLink ID="Sponsor" runat="server" /> 状态 <asp:Literal ID="Status" runat="server" /></p>
