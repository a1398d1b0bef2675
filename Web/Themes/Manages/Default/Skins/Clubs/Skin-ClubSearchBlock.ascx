<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<p>名称 <asp:TextBox ID="ClubName" runat="server" /> 地区 <SB:AjaxAreaDropDownList ID="AjaxAreaList" runat="server" />
类别 <SB:ClubCategoryDropDownList ID="ClubCategory" runat="server"><asp:ListItem Value="-1" Text="所有类别" /></SB:ClubCategoryDropDownList>
<asp:DropDownList ID="SecrecyType" runat="server" /> <asp:DropDownList ID="Status" runat="server" />
排序 <asp:DropDownList ID="SortBy" runat="server" /> <SB:SortOrderDropDownList ID="SortOrder" runat="server" />
<asp:LinkButton ID="SearchButton" runat="server" Text="查找" /></p>
