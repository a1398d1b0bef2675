<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<p>上级地区 <asp:Literal ID="ParentName" runat="server" /></p>
<p>编号 <asp:TextBox ID="AreaID" runat="server" /></p>
<p>名称 <asp:TextBox ID="AreaName" runat="server" /></p>
<p>排序 <asp:TextBox ID="DisplayOrder" runat="server" Text="0" /></p>
<p><asp:Button ID="SaveButton" runat="server" Text="保存" /> <asp:Button ID="CancelButton" runat="server" Text="取消" /></p>
