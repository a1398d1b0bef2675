<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Web.Controls" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<div id="NoResultsDiv" runat="server" visible="false"><SB:NoSearchResults runat="server" /></div>
<div id="ListPostsDiv" runat="server">
<p><asp:Literal ID="SearchHint" runat="server" /></p>
<asp:Repeater ID="BookmarksRepeater" runat="server">
<ItemTemplate>
<div>
<h3><asp:HyperLink ID="Title" runat="server" /></h3>
<p><asp:Literal ID="Brief" runat="server" /></p>
<p>收藏者 <asp:HyperLink ID="Author" runat="server" /> <asp:Literal ID="CreateDate" runat="server" /></p>
</div>
</ItemTemplate>
</asp:Repeater>
<SB:Pager ID="Pager" runat="server" />
</div>
