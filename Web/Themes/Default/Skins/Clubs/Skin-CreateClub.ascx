<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Editor" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<div id="AdminClubDiv" runat="server" visible="false"><asp:HyperLink ID="AdminClubButton" runat="server" Text="管理圈子" /></div>
<div id="CreateContent" runat="server">
<table>
<tr><td>圈子名称</td><td><asp:TextBox ID="ClubName" runat="server" /></td></tr>
<tr><td>口号</td><td><asp:TextBox ID="Brief" runat="server" /></td></tr>
<tr><td>类别</td><td><SB:ClubCategoryDropDownList ID="ClubCategory" runat="server" /></td></tr>
<tr><td>地区</td><td><SB:AjaxAreaDropDownList ID="AjaxAreaList" runat="server" /></td></tr>
<tr><td>公开程度</td><td><SB:ClubSecrecyRadioButtonList ID="Secrecy" runat="server" /></td></tr>
<tr id="ClubTypeSetTr" runat="server" visible="false"><td>圈子类型</td><td><SB:ForumGroupTypeDropDownList ID="ClubTypeSet" runat="server" /></td></tr>
<tr><td>介绍</td><td><SB:Editor ID="AboutUs" runat="server" />
<asp:CustomValidator ID="AboutUsCustomValidator" runat="server" EnableClientScript="false" ErrorMessage="介绍不能超过5000个字" /></td></tr>
<tr><td>加入须知</td><td><asp:TextBox ID="JoinNotice" runat="server" /></td></tr>
<tr><td>个性网址</td><td><asp:Literal ID="DomainNamePrefix" runat="server" /><asp:TextBox ID="DomainName" runat="server" /><asp:Literal ID="DomainNamePostfix" runat="server" />
<SB:HelpIcon ID="helpiconDomainName" runat="server" ToolTip="2到25个字母、数字、“_”或“-”" />
<asp:LinkButton ID="CheckDomainNameButton" runat="server" Text="检查" CausesValidation="false" />
<asp:CustomValidator ID="DomainNameCustomValidator" runat="server" EnableClientScript="false" ErrorMessage="个性网址须是2到25个字母、数字、“_”或“-”" /></td></tr>
<tr><td>圈子标志</td><td><input id="LogoUpload" type="file" runat="server" />
<asp:CustomValidator ID="LogoUploadCustomValidator" runat="server" EnableClientScript="false" ErrorMessage="圈子标志的格式不正确" /></td></tr>
<tr><td>个性图标</td><td><input id="PhotoUpload" type="file" runat="server" />
<asp:CustomValidator ID="PhotoUploadCustomValidator" runat="server" EnableClientScript="false" ErrorMessage="个性图标的格式不正确" /></td></tr>
</table>
<asp:LinkButton ID="SaveButton" runat="server" Text="创建" />
</div>
