<%@ Control Language="C#" %>
<asp:Repeater ID="ForumSectionListRepeater" runat="server">
<ItemTemplate><p><asp:Literal ID="Prefix" runat="server" /><asp:Literal ID="SortOrder" runat="server" /> <asp:Literal ID="ForumSectionName" runat="server" />
<asp:Literal ID="SectionOwner" runat="server" /> <asp:Literal ID="Description" runat="server" />
<asp:LinkButton ID="EditButton" runat="server" CommandName="Edit" Text="编辑" /> <asp:LinkButton ID="AddButton" runat="server" CommandName="Add" Text="添加子版块" />
<asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="删除" /></p>
</ItemTemplate>
</asp:Repeater>
