<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<h2><asp:Literal ID="PageTitle" runat="server" /></h2>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<table>
<tr><td>名称</td><td><asp:TextBox ID="AdvertisingName" runat="server" /></td></tr>
<tr><td>说明</td><td><asp:TextBox ID="Description" runat="server" /></td></tr>
<tr><td>类型</td><td><asp:DropDownList ID="ddlAdvertisingType" runat="server" /></td></tr>
<tr><td>脚本</td><td><asp:TextBox ID="Script" runat="server" TextMode="MultiLine" /></td></tr>
<tr><td>图片</td><td><asp:Image ID="ImageDisplay" runat="server" /> <asp:FileUpload ID="FileUploadImage" runat="server" /> 链接到 <asp:TextBox ID="tbxRedirectURLImage" runat="server" /></td></tr>
<tr><td>Flash</td><td><asp:Literal ID="litFlashPlayer" runat="server" /> <asp:FileUpload ID="FileUploadFlash" runat="server" /></td></tr>
<tr><td>有效期</td><td><SB:DatePickerCalendar ID="EffectiveDateFrom" runat="server" /> 至 <SB:DatePickerCalendar ID="EffectiveDateTo" runat="server" /></td></tr>
<tr><td>广告位</td><td><asp:Repeater ID="UsedAdvertisingPositionRepeater" runat="server">
<ItemTemplate><asp:CheckBox ID="Selector" runat="server" Text='<%# Eval("PositionName") %>' /> </ItemTemplate>
</asp:Repeater></td></tr>
</table>
<script type="text/javascript">function ChangeAdvertisingType() { }</script>
<asp:Button ID="SaveButton" runat="server" />
