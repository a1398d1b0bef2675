<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<p><SB:ModalLink ID="CreateButton" runat="server" Text="添加类别" /></p>
<asp:Repeater ID="CommendedItemTypesRepeater" runat="server">
<ItemTemplate><p><asp:Literal ID="TypeID" runat="server" /> <asp:Literal ID="TypeName" runat="server" /> <asp:Literal ID="TypeDescription" runat="server" />
<asp:Literal ID="CommendTypeName" runat="server" /> <SB:ModalLink ID="EditButton" runat="server" Text="编辑" />
<asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="删除" /></p>
</ItemTemplate>
</asp:Repeater>
