<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<h2><asp:Literal ID="PageTitle" runat="server" /></h2>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<p>名称 <asp:TextBox ID="AdvertisingName" runat="server" /></p>
<p>说明 <asp:TextBox ID="Description" runat="server" /></p>
<p>类型 <asp:DropDownList ID="ddlAdvertisingType" runat="server" /></p>
<p>脚本 <asp:TextBox ID="Script" runat="server" TextMode="MultiLine" /></p>
<p>图片 <asp:Image ID="ImageDisplay" runat="server" /> <asp:FileUpload ID="FileUploadImage" runat="server" /> 链接到 <asp:TextBox ID="tbxRedirectURLImage" runat="server" /></p>
<p>Flash <asp:Literal ID="litFlashPlayer" runat="server" /> <asp:FileUpload ID="FileUploadFlash" runat="server" /></p>
<p>有效期 <SB:DatePickerCalendar ID="EffectiveDateFrom" runat="server" /> 至 <SB:DatePickerCalendar ID="EffectiveDateTo" runat="server" /></p>
<asp:Repeater ID="UsedAdvertisingPositionRepeater" runat="server">
<ItemTemplate><p><asp:CheckBox ID="Selector" runat="server" Text='<%# Eval("PositionName") %>' /> 全站 <asp:Image ID="AllowSystem" runat="server" /> 圈子 <asp:Image ID="AllowClub" runat="server" /> 用户 <asp:Image ID="AllowUser" runat="server" /></p>
</ItemTemplate>
</asp:Repeater>
<script type="text/javascript">function ChangeAdvertisingType() { }</script>
<p><asp:Button ID="SaveButton" runat="server" Text="保存" /> <asp:Button ID="CancelButton" runat="server" Text="取消" CausesValidation="false" /></p>
