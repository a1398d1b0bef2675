<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" Visible="false" />
<div id="NoResultsDiv" runat="server" visible="false">没有找到满足条件的帖子</div>
<div id="ListPostsDiv" runat="server">
<asp:Literal ID="SearchHint" runat="server" />
<asp:Repeater ID="PostsRepeater" runat="server">
<ItemTemplate><div><asp:HyperLink ID="Subject" runat="server" /> <asp:Literal ID="Body" runat="server" />
<span id="AuthorBlock" runat="server" visible="false"><asp:HyperLink ID="Author" runat="server" /></span>
<asp:Literal ID="LastUpdatedDate" runat="server" />
<span id="ClubNameBlock" runat="server" visible="false"><asp:HyperLink ID="ClubName" runat="server" /></span></div></ItemTemplate>
</asp:Repeater>
<SB:Pager ID="Pager" runat="server" />
</div>
