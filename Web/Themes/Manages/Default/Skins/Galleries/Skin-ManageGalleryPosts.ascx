<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<p>内容 <asp:TextBox ID="BodyKeywords" runat="server" /> 用户ID <asp:TextBox ID="UserID" runat="server" />
状态 <SB:ApproveStatusDropDownList ID="ApproveStatus" runat="server" /> <asp:LinkButton ID="SearchButton" runat="server" Text="查找" /></p>
<p><asp:LinkButton ID="ApproveButton" runat="server" Text="通过审核" /> <asp:LinkButton ID="ModerateButton" runat="server" Text="不通过审核" />
<asp:LinkButton ID="DeleteButton" runat="server" Text="删除" /></p>
<asp:Repeater ID="GalleryPostRepeater" runat="server">
<ItemTemplate><p><asp:CheckBox ID="Selector" runat="server" /> <asp:HyperLink ID="Subject" runat="server" /> <asp:Label ID="Body" runat="server" />
<asp:Image ID="IsModerated" runat="server" /> <asp:HyperLink ID="PostedBy" runat="server" /> <asp:Literal ID="IPAdress" runat="server" />
<asp:Literal ID="DatePosted" runat="server" /></p>
</ItemTemplate>
</asp:Repeater>
<SB:PostBackPager ID="Pager" runat="server" />
