<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Editor" Assembly="SpaceBuilder" %>
<h2><asp:Literal ID="PageTitle" runat="server" /></h2>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<p id="TipArea" runat="server" visible="false">还没有资讯类别 <asp:HyperLink ID="CreateCategory" runat="server" Text="添加类别" /></p>
<div id="FormArea" runat="server">
<p>标题 <asp:TextBox ID="Subject" runat="server" /></p>
<p>类别 <SB:SiteNewsCategoryDropDownList ID="SiteNewsCategoryDropDownList" runat="server" /></p>
<p><SB:Editor ID="Body" runat="server" /><asp:CustomValidator ID="BodyCustomValidator1" runat="server" ErrorMessage="请填写内容" /><asp:CustomValidator ID="BodyCustomValidator2" runat="server" /></p>
<p>发布日期 <asp:TextBox ID="PubDate" runat="server" /> <asp:CheckBox ID="IsEnable" runat="server" Text="启用" /></p>
<p><asp:Button ID="SaveButton" runat="server" /> <asp:Button ID="CancelButton" runat="server" Text="取消" /></p>
</div>
