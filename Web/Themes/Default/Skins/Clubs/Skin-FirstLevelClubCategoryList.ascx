<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<asp:Repeater ID="FirstLevelClubCategoryList" runat="server">
<ItemTemplate><div><asp:HyperLink ID="CategoryName" runat="server" /> <SB:SecondLevelClubCategoryList ID="ChildCategories" runat="server" /></div></ItemTemplate>
<FooterTemplate><asp:HyperLink ID="More" runat="server" Visible="false" Text="更多" /></FooterTemplate>
</asp:Repeater>
