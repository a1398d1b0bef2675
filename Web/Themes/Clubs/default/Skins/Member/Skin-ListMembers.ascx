<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<h2><asp:Literal ID="BreadCrumb" runat="server" /></h2>
<asp:DropDownList ID="SortByDropDownList" runat="server" /> <SB:SortOrderDropDownList ID="SortOrderDropDownList" runat="server" />
<asp:LinkButton ID="SortButton" runat="server" Text="排序" />
<table><tr>
<asp:Repeater ID="MembersRepeater" runat="server">
<ItemTemplate><td><asp:HyperLink ID="UserHyperLink" runat="server"><SB:UserAvatar ID="Avatar" runat="server" /></asp:HyperLink>
<asp:HyperLink ID="DisplayName" runat="server" /> <asp:Literal ID="ClubRole" runat="server" /> <asp:Literal ID="JoinDate" runat="server" /></td>
<asp:Literal ID="ShowTr" runat="server" Visible="false" /></ItemTemplate>
</asp:Repeater>
</tr></table>
<SB:PostBackPager ID="Pager" runat="server" />
