<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<h3>博客、相册、文件、网摘、论坛的索引</h3>
<p>目录 <asp:Literal ID="PostIndexPath" runat="server" /> 大小 <asp:Literal ID="PostIndexFolderSize" runat="server" /> 更新时间 <asp:Literal ID="PostIndexLastUpdateTime" runat="server" /></p>
<p><asp:LinkButton ID="RebuildPostIndexButton" runat="server" Text="重建索引" /></p>
<h3>用户的索引</h3>
<p>目录 <asp:Literal ID="UserIndexPath" runat="server" /> 大小 <asp:Literal ID="UserIndexFolderSize" runat="server" /> 更新时间 <asp:Literal ID="UserIndexLastUpdateTime" runat="server" /></p>
<p><asp:LinkButton ID="RebuildUserIndexButton" runat="server" Text="重建索引" /></p>
