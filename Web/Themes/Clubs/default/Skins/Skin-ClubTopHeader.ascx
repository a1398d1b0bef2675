<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<ul>
<li><asp:HyperLink ID="Menu_Society" runat="server" Text="交友" /></li>
<li><asp:HyperLink ID="Menu_Club" runat="server" Text="圈子" /></li>
<li><asp:HyperLink ID="Menu_Event" runat="server" Text="活动" /></li>
<li><asp:HyperLink ID="Menu_Blog" runat="server" Text="博客" /></li>
<li><asp:HyperLink ID="Menu_Photo" runat="server" Text="相册" /></li>
<li><asp:HyperLink ID="Menu_Bookmark" runat="server" Text="网摘" /></li>
</ul>
<SB:ClubLogo ID="ClubLogo" runat="server" />
<div id="ClubTitleDiv" runat="server" visible="false"><h1><asp:Literal ID="ClubName" runat="server" /></h1><asp:Literal ID="Brief" runat="server" /></div>
<div id="ClubAdDiv" runat="server"></div>
