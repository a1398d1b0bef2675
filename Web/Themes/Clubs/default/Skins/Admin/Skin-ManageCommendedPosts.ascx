<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<h2><asp:Literal ID="PageTitle" runat="server" /></h2>
<asp:HyperLink ID="ManageClubTagsButton" runat="server" Text="管理圈子标签" />
<asp:DropDownList ID="ShowItemsInTag" runat="server" />
<asp:LinkButton ID="CommendedPostsDeleteButton" runat="server" Text="取消选中的推荐" />
<table>
<asp:Repeater ID="CommendedPostsRepeater" runat="server">
<HeaderTemplate><tr><td id="PhotoTitleCell" runat="server" visible="false">图片</td></tr></HeaderTemplate>
<ItemTemplate><tr><td><asp:CheckBox ID="Selector" runat="server" /></td>
<td id="PhotoCell" runat="server" visible="false"><asp:HyperLink ID="ImageHyperLink" runat="server"><SB:GalleryImage ID="Thumbnail" runat="server" /></asp:HyperLink></td>
<td><asp:HyperLink ID="Subject" runat="server" /></td><td><asp:Literal ID="TagNames" runat="server" /></td>
<td><asp:HyperLink ID="Author" runat="server" /></td><td><asp:HyperLink ID="Commender" runat="server" /></td>
<td><asp:Literal ID="CommendedDate" runat="server" /></td></tr></ItemTemplate>
</asp:Repeater>
</table>
<SB:Pager ID="Pager" runat="server" />
