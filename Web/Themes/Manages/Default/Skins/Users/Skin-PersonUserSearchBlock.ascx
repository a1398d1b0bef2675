<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<p>用户名 <asp:TextBox ID="UserName" runat="server" />
电子邮件 <asp:TextBox ID="Email" runat="server" />
真实姓名 <asp:TextBox ID="CommonName" runat="server" />
昵称 <asp:TextBox ID="NickName" runat="server" /></p>
<p>角色 <asp:DropDownList ID="Roles" runat="server" />
状态 <SB:AccountStatusDropDownList ID="AccountStatus" runat="server"><asp:ListItem Value="9999" Text="全部" /></SB:AccountStatusDropDownList>
排序 <asp:DropDownList ID="SortBy" runat="server" /> <SB:SortOrderDropDownList ID="SortOrder" runat="server" />
<asp:LinkButton ID="SearchButton" runat="server" Text="查找" /></p>
