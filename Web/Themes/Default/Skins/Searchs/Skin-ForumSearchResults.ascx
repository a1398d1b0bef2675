<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Web.Controls" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<div id="NoResultsDiv" runat="server" visible="false"><SB:NoSearchResults runat="server" /></div>
<div id="ListPostsDiv" runat="server">
<p><asp:Literal ID="SearchHint" runat="server" /></p>
<asp:Repeater ID="PostsRepeater" runat="server">
<ItemTemplate>
<div>
<h3><asp:HyperLink ID="Subject" runat="server" /></h3>
<p><asp:Literal ID="Body" runat="server" /></p>
<p><span id="AuthorBlock" runat="server" visible="false">作者 <asp:HyperLink ID="Author" runat="server" /></span> <asp:Literal ID="LastUpdatedDate" runat="server" />
<span id="ClubNameBlock" runat="server" visible="false">圈子 <asp:HyperLink ID="ClubName" runat="server" /></span></p>
</div>
</ItemTemplate>
</asp:Repeater>
<SB:Pager ID="Pager" runat="server" />
</div>
