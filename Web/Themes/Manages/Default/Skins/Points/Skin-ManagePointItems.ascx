<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<ul>
<li id="BasicPointItemsLi" runat="server"><asp:HyperLink ID="BasicPointItems" runat="server" Text="基本" /></li>
<li id="BlogPointItemsLi" runat="server"><asp:HyperLink ID="BlogPointItems" runat="server" Text="博客" /></li>
<li id="GalleryPointItemsLi" runat="server"><asp:HyperLink ID="GalleryPointItems" runat="server" Text="相册" /></li>
<li id="FilePointItemsLi" runat="server"><asp:HyperLink ID="FilePointItems" runat="server" Text="文件" /></li>
<li id="BookMarkPointItemsLi" runat="server"><asp:HyperLink ID="BookMarkPointItems" runat="server" Text="书签" /></li>
<li id="ForumPointItemsLi" runat="server"><asp:HyperLink ID="ForumPointItems" runat="server" Text="论坛" /></li>
<li id="EventPointItemsLi" runat="server"><asp:HyperLink ID="EventPointItems" runat="server" Text="活动" /></li>
<li id="ClubPointItemsLi" runat="server"><asp:HyperLink ID="ClubPointItems" runat="server" Text="圈子" /></li>
</ul>
<asp:Repeater ID="PointItemsRepeater" runat="server">
<ItemTemplate><p><asp:Literal ID="Action" runat="server" /> <asp:Literal ID="BasicPoint" runat="server" /> <asp:Literal ID="ReportPoint" runat="server" />
<asp:Literal ID="CreditPoint" runat="server" /> <asp:Literal ID="TradePoint" runat="server" /> <asp:Literal ID="Description" runat="server" />
<SB:ModalLink ID="EditButton" runat="server" Text="编辑" /></p>
</ItemTemplate>
</asp:Repeater>
