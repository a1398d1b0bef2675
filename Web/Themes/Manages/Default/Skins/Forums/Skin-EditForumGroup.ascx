<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<h2><asp:Literal ID="PageTitle" runat="server" /></h2>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<table>
<tr><td>名称 <asp:TextBox ID="ForumGroupName" runat="server" /></td></tr>
<tr><td>类型 <SB:ForumGroupTypeDropDownList ID="GroupTypeDropDownList" runat="server" /></td></tr>
<tr id="DomainNameSet" runat="server"><td>个性域名 <asp:TextBox ID="DomainName" runat="server" /> <asp:LinkButton ID="CheckDomainNameButton" runat="server" Text="检查" /><asp:CustomValidator ID="DomainNameCustomValidator" runat="server" ErrorMessage="域名不合法" /></td></tr>
<tr id="ClubCategorySet" runat="server"><td>类别 <SB:ClubCategoryDropDownList ID="ClubCategory" runat="server" /></td></tr>
<tr id="SortOrderInForumGroup" runat="server"><td>排序 <asp:TextBox ID="SortOrder" runat="server" Text="0" /></td></tr>
<tr><td>简介 <asp:TextBox ID="Brief" runat="server" /></td></tr>
<tr><td>状态 <SB:ClubStatusDropDownList ID="ClubStatusSet" runat="server" /></td></tr>
</table>
<p><asp:LinkButton ID="SaveButton" runat="server" Text="保存" /> <asp:LinkButton ID="CancelButton" runat="server" Text="取消" /></p>
