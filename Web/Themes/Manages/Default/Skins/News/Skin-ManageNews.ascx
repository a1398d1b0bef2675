<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<p id="ToolbarTable" runat="server"><span id="CreateMessageSpan" runat="server"><asp:LinkButton ID="CreateMessageButton" runat="server" Text="发布资讯" /></span>
<asp:LinkButton ID="BatchDeleteButton" runat="server" Text="删除" />
标题 <asp:TextBox ID="SiteNewsSubject" runat="server" /> 类别 <SB:SiteNewsCategoryDropDownList ID="SiteNewsCategoryDropDownList" runat="server" />
<asp:LinkButton ID="SearchButton" runat="server" Text="查找" /></p>
<SB:PostBackPager ID="Pager2" runat="server" />
<SB:SiteNewsThreadRepeater ID="SiteNewsThreadRepeater" runat="server">
<ItemTemplate><p><asp:CheckBox ID="Selector" runat="server" value='<%# Eval("PostID") %>' /> <%# Server.HtmlEncode((string)Eval("Subject")) %>
<asp:LinkButton ID="EditButton" runat="server" CommandName="Edit" CommandArgument='<%# Eval("PostID") %>' Text="编辑" /></p>
</ItemTemplate>
</SB:SiteNewsThreadRepeater>
<SB:PostBackPager ID="Pager" runat="server" />
