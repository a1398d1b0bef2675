<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<SB:SiteNewsCategoryRepeater ID="repeater" runat="server">
<HeaderTemplate><ul></HeaderTemplate>
<ItemTemplate><li><a href="<%# SpaceBuilder.Components.ChannelUrls.Instance().NewsList((int)Eval("SectionID")) %>"><%# HttpUtility.HtmlEncode((string)Eval("SectionName")) %></a></li></ItemTemplate>
<FooterTemplate></ul></FooterTemplate>
</SB:SiteNewsCategoryRepeater>
