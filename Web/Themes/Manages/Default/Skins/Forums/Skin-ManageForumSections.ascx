<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Web.Manage.Controls" Assembly="SpaceBuilder" %>
<p><asp:HyperLink ID="AddForumSection" runat="server" Text="添加版块组" /></p>
<asp:Repeater ID="ForumSectionRepeater" runat="server">
<ItemTemplate><p><asp:Literal ID="SortOrder" runat="server" /> <asp:Literal ID="ForumGroupName" runat="server" />
<asp:LinkButton ID="EditButton" runat="server" CommandName="Edit" Text="编辑" /> <asp:LinkButton ID="AddButton" runat="server" CommandName="Add" Text="添加版块" />
<asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="删除" /></p>
<div id="SectionShowBlock" runat="server" visible="false"><SB:ShowForumSections ID="ShowForumSections" runat="server" /></div>
</ItemTemplate>
</asp:Repeater>
