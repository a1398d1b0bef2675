<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<asp:Repeater ID="repeater" runat="server">
<ItemTemplate>
<h3><a href="<%# SpaceBuilder.Components.ChannelUrls.Instance().NewsList((int)Eval("SectionID")) %>"><%# HttpUtility.HtmlEncode((string)Eval("SectionName")) %></a></h3>
<SB:SiteNewsThreadRepeater ID="SiteNewsThreadRepeater" runat="server">
<HeaderTemplate><ul></HeaderTemplate>
<ItemTemplate><li><a href="<%# SpaceBuilder.Components.ChannelUrls.Instance().NewsShow((int)Eval("PostID")) %>"><%# HttpUtility.HtmlEncode((string)Eval("Subject")) %></a> <%# SpaceBuilder.Utils.Formatter.FormatDate((DateTime)Eval("PostDate")) %></li></ItemTemplate>
<FooterTemplate></ul></FooterTemplate>
</SB:SiteNewsThreadRepeater>
</ItemTemplate>
</asp:Repeater>
