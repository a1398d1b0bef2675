<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<h2><asp:Literal ID="PageTitle" runat="server" /></h2>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<div id="TipArea" runat="server" visible="false">请先添加链接类别：<asp:HyperLink ID="CreateCategory" runat="server" Text="添加链接类别" /></div>
<div id="FormArea" runat="server">
<table>
<tr><td>标题</td><td><asp:TextBox ID="Title" runat="server" /></td></tr>
<tr><td>地址</td><td><asp:TextBox ID="LinkHref" runat="server" /></td></tr>
<tr><td>提示</td><td><asp:TextBox ID="LinkTitle" runat="server" /></td></tr>
<tr><td>类别</td><td><asp:DropDownList ID="DDLCategories" runat="server" /></td></tr>
<tr><td>类型</td><td><asp:RadioButtonList ID="LinkType" runat="server"><asp:ListItem Value="0" Selected="True">文字链接</asp:ListItem><asp:ListItem Value="1">图像链接</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>图片</td><td><asp:Image ID="UploadImage" runat="server" Visible="false" /> <input id="LinkImage" type="file" runat="server" /></td></tr>
<tr id="TRSortOrder" runat="server"><td>排序</td><td><asp:TextBox ID="SortOrder" runat="server" Text="0" /></td></tr>
<tr><td>启用</td><td><asp:CheckBox ID="IsEnabled" runat="server" Checked="true" /></td></tr>
</table>
<p><asp:Button ID="SaveButton" runat="server" /> <asp:Button ID="CancelButton" runat="server" Text="取消" /></p>
</div>
