<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<p><SB:ModalLink ID="CreateButton" runat="server" Text="添加顶级地区" /></p>
<asp:Repeater ID="AreaListRepeater" runat="server">
<ItemTemplate><p><asp:Literal ID="Prefix" runat="server" /><asp:Literal ID="ID" runat="server" /> <asp:Literal ID="AreaName" runat="server" /> <asp:Literal ID="DisplayOrder" runat="server" />
<asp:Literal ID="ClubCount" runat="server" /> <asp:Literal ID="EventCount" runat="server" />
<SB:ModalLink ID="UpdateButton" runat="server" Text="编辑" /> <asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="删除" />
<SB:ModalLink ID="AddChildArea" runat="server" Text="添加下级地区" Visible="false" /></p>
</ItemTemplate>
</asp:Repeater>
