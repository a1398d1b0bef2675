<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<p><asp:LinkButton ID="CreateButton" runat="server" Text="添加类别" /></p>
<SB:SiteNewsCategoryRepeater ID="SiteNewsCategoryRepeater" runat="server">
<ItemTemplate><p><%# Server.HtmlEncode((string)Eval("SectionName")) %> <%# Server.HtmlEncode((string)Eval("Description")) %>
<a href='<%# SpaceBuilder.Components.ManagerUrls.Instance().NewsCategoryEdit((int)Eval("SectionID")) %>'>编辑</a></p>
</ItemTemplate>
</SB:SiteNewsCategoryRepeater>
