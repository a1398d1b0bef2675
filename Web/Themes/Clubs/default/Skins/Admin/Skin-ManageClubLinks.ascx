<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<h2><asp:Literal ID="PageTitle" runat="server" /></h2>
<table id="ToolbarTable" runat="server"><tr><td>
<span id="CreateMessageSpan" runat="server"><asp:LinkButton ID="CreateMessageButton" runat="server" Text="增加链接" /></span>
<asp:LinkButton ID="BatchDeleteButton" runat="server" Text="删除选中的链接" />
<asp:LinkButton ID="CategoriesListButton" runat="server" Text="链接类别" /></td></tr></table>
<SB:Pager ID="Pager" runat="server" />
<table>
<asp:Repeater ID="ClubLinksRepeater" runat="server">
<ItemTemplate><tr><td><asp:CheckBox ID="Selector" runat="server" /></td><td><asp:HyperLink ID="Title" runat="server" /></td>
<td><asp:Literal ID="CategoryName" runat="server" /></td><td><asp:Literal ID="LinkType" runat="server" /></td>
<td><asp:Literal ID="IsEnabled" runat="server" /></td><td><asp:Literal ID="SortOrder" runat="server" /></td>
<td><asp:ImageButton ID="EditButton" runat="server" CommandName="Edit" /></td></tr></ItemTemplate>
</asp:Repeater>
</table>
<SB:Pager ID="Pager2" runat="server" />
