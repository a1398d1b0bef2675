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
<p>上传者 <asp:HyperLink ID="Author" runat="server" /> <asp:Literal ID="LastUpdatedDate" runat="server" /> 标签 <asp:Literal ID="Tags" runat="server" /></p>
</div>
</ItemTemplate>
</asp:Repeater>
<SB:Pager ID="Pager" runat="server" />
</div>
