<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Editor" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Events.Controls" Assembly="SpaceBuilder" %>
<h2><asp:Literal ID="PageTitle" runat="server" /></h2>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<div id="EditContent" runat="server">
<table>
<tr><td>名称</td><td><asp:TextBox ID="EventName" runat="server" /></td></tr>
<tr><td>类别</td><td><SB:EventCategoryDropDownList ID="CategoryID" runat="server" /></td></tr>
<tr><td>地区</td><td><SB:AjaxAreaDropDownList ID="AjaxAreaList" runat="server" /></td></tr>
<tr><td>公开程度</td><td><asp:RadioButtonList ID="SecrecyType" runat="server" /></td></tr>
<tr id="ClubIDTr" runat="server" visible="false"><td>圈子</td><td><SB:MyClubsDropDownList ID="ClubID" runat="server" />
<asp:CustomValidator ID="ClubIDCustomValidator" runat="server" EnableClientScript="false" ErrorMessage="请选择活动所在的圈子" /></td></tr>
<tr><td>开始时间</td><td><SB:DatePickerCalendar ID="StartTime" runat="server" /></td></tr>
<tr><td>结束时间</td><td><SB:DatePickerCalendar ID="EndTime" runat="server" /></td></tr>
<tr><td>报名截止</td><td><SB:DatePickerCalendar ID="SignEndTime" runat="server" /></td></tr>
<tr><td>人数限制</td><td><asp:TextBox ID="MeberCountLimit" runat="server" Text="0" /> <asp:CheckBox ID="MeberCountLimitCheckBox" runat="server" Text="不限" /></td></tr>
<tr><td>允许携伴</td><td><SB:YesNoRadioButtonList ID="AllowPartner" runat="server" /></td></tr>
<tr><td>地点</td><td><asp:TextBox ID="Address" runat="server" /></td></tr>
<tr><td>费用</td><td><asp:TextBox ID="Charge" runat="server" /></td></tr>
<tr><td>电子邮件</td><td><asp:TextBox ID="Email" runat="server" /></td></tr>
<tr><td>联系电话</td><td><asp:TextBox ID="LinkTel" runat="server" /></td></tr>
<tr><td>活动标志</td><td><SB:EventLogo ID="EventLogo" runat="server" Width="160" Height="120" /> <input id="LogoToUpload" type="file" runat="server" />
<asp:CustomValidator ID="LogoCustomValidator" runat="server" EnableClientScript="false" ErrorMessage="活动标志的格式不正确" /></td></tr>
<tr><td>介绍</td><td><SB:Editor ID="Body" runat="server" /></td></tr>
<tr id="EventStatusSetTr" runat="server" visible="false"><td>状态</td><td><SB:EventStatusDropDownList ID="EventStatusSet" runat="server" /></td></tr>
</table>
<asp:LinkButton ID="SaveButton" runat="server" Text="保存" /> <asp:LinkButton ID="CancelButton" runat="server" Text="取消" CausesValidation="false" />
</div>
