<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Events.Controls" Assembly="SpaceBuilder" %>
<asp:Repeater ID="SecondLevelEventCategoryList" runat="server">
<ItemTemplate>
<div><asp:HyperLink ID="CategoryName" runat="server" />(<asp:Literal ID="EventCount" runat="server" />)
<SB:ThirdLevelEventCategoryList ID="ChildCategories" runat="server" /></div>
</ItemTemplate>
<FooterTemplate><asp:HyperLink ID="More" runat="server" Text="更多类别" Visible="false" /></FooterTemplate>
</asp:Repeater>
