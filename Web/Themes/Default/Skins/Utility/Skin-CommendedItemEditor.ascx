<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" Visible="false" Text="已在全部推荐类别中推荐" />
<div id="CommendItemBlock" runat="server">
<p>推荐类别 <asp:DropDownList ID="CommendTypesDropDownList" runat="server" /> 排序 <asp:TextBox ID="SortOrder" runat="server" Columns="4" />
<asp:LinkButton ID="CommendButton" runat="server" Text="推荐" /></p>
</div>
<asp:Repeater ID="CommendedRepeater" runat="server">
<HeaderTemplate><p>已推荐到：</p></HeaderTemplate>
<ItemTemplate><p><asp:Label ID="TypeName" runat="server" /> <asp:ImageButton ID="DeleteButton" runat="server" CommandName="Delete" ImageUrl="~/Utility/Icons/icon_delete2.gif" /></p></ItemTemplate>
</asp:Repeater>
