<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<p><SB:ModalLink ID="AddButton" runat="server" Text="添加敏感词" /> <asp:LinkButton ID="DeleteButton" runat="server" Text="删除选中的敏感词" /></p>
<asp:Repeater ID="SensitiveWordListRepeater" runat="server">
<ItemTemplate><p><asp:CheckBox ID="Selector" runat="server" /> <asp:Literal ID="SensitiveWord" runat="server" /> 替换为 <asp:Literal ID="ReplaceWord" runat="server" />
<SB:ModalLink ID="EditButton" runat="server" Text="编辑" /> <asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="删除" /></p>
</ItemTemplate>
</asp:Repeater>
