<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<p><SB:ModalLink ID="CreateButton" runat="server" Text="添加根类别" /></p>
<asp:Repeater ID="ClubCategoryListRepeater" runat="server">
<ItemTemplate><p><asp:Literal ID="Prefix" runat="server" /><asp:HyperLink ID="ClubCategoryName" runat="server" /> <asp:Literal ID="ClubCount" runat="server" />
<SB:ModalLink ID="UpdateButton" runat="server" Text="编辑" /> <SB:ModalLink ID="AddChildCategory" runat="server" Visible="false" Text="添加子类别" />
<asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="删除" /></p>
</ItemTemplate>
</asp:Repeater>
