<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<p>类别1 <asp:TextBox ID="TypeName1" runat="server" /></p>
<p>类别2 <asp:TextBox ID="TypeName2" runat="server" /></p>
<p>类别3 <asp:TextBox ID="TypeName3" runat="server" /></p>
<p>类别4 <asp:TextBox ID="TypeName4" runat="server" /></p>
<p>类别5 <asp:TextBox ID="TypeName5" runat="server" /></p>
<p>类别6 <asp:TextBox ID="TypeName6" runat="server" /></p>
<p>类别7 <asp:TextBox ID="TypeName7" runat="server" /></p>
<p>类别8 <asp:TextBox ID="TypeName8" runat="server" /></p>
<p>类别9 <asp:TextBox ID="TypeName9" runat="server" /></p>
<p>类别10 <asp:TextBox ID="TypeName10" runat="server" /></p>
<p>允许用户选择等级类别 <SB:YesNoRadioButtonList ID="EnableUserSelectRankType" runat="server" AutoPostBack="true" /></p>
<table>
<tr id="SetUserDefaultRankRegion" runat="server"><td>默认等级类别 <asp:RadioButtonList ID="UserRankTypes_rad" runat="server" /></td></tr>
<tr id="SetUserSelectRankRegion" runat="server"><td>可选的等级类别 <asp:CheckBoxList ID="UserRankTypes_che" runat="server" /></td></tr>
</table>
<p><asp:LinkButton ID="SaveButton" runat="server" Text="保存" /> <asp:LinkButton ID="CancelButton" runat="server" Text="取消" /></p>
