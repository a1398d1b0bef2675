<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Forums.Controls" Assembly="SpaceBuilder" %>
<h2><asp:Literal ID="PageTitle" runat="server" /></h2>
<p><asp:Literal ID="SectionBelongTo" runat="server" /><SB:ForumGroupsDropDownList ID="ForumGroups" runat="server" Visible="false" /><SB:ForumSectionDropDownList ID="ForumSections" runat="server" Visible="false" /></p>
<p>名称 <asp:TextBox ID="ForumSectionName" runat="server" /></p>
<p>说明 <asp:TextBox ID="ForumSectionDiscription" runat="server" /></p>
<p>版主 <asp:TextBox ID="ForumSectionOwner" runat="server" /> <asp:Literal ID="InheriteModerators" runat="server" /></p>
<p>版规 <asp:TextBox ID="ForumSectionRule" runat="server" /></p>
<p>排序 <asp:TextBox ID="SortOrder" runat="server" Text="0" /></p>
<p>启用 <SB:YesNoRadioButtonList ID="IsActive" runat="server" /> 可搜索 <SB:YesNoRadioButtonList ID="IsSearchable" runat="server" />
继承版主 <SB:YesNoRadioButtonList ID="IsInherite" runat="server" /> 匿名发帖 <SB:YesNoRadioButtonList ID="IsAllowAnonymous" runat="server" />
主题状态 <SB:YesNoRadioButtonList ID="EnableSetStatus" runat="server" /> RSS <SB:YesNoRadioButtonList ID="IsAllowRss" runat="server" /></p>
<p><asp:LinkButton ID="SaveButton" runat="server" Text="保存" /> <asp:LinkButton ID="CancelButton" runat="server" Text="取消" /></p>
