<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<p><SB:ModalLink ID="AddButton" runat="server" Text="添加表情" /> <asp:LinkButton ID="DeleteButton" runat="server" Text="删除选中的表情" /></p>
<asp:Repeater ID="EmoticonsListRepeater" runat="server">
<ItemTemplate><p><asp:CheckBox ID="Selector" runat="server" /> <asp:Image ID="SmileyImage" runat="server" /> <asp:Literal ID="SmileyCode" runat="server" />
<asp:Literal ID="SmileyText" runat="server" /> <asp:Literal ID="SmileyUrl" runat="server" />
<SB:ModalLink ID="EditButton" runat="server" Text="编辑" /> <asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="删除" /></p>
</ItemTemplate>
</asp:Repeater>
