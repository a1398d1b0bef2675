<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Editor" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<ul>
<li id="EventHomeLi" runat="server"><asp:HyperLink ID="EventHome" runat="server" /></li>
<li id="EventMembersLi" runat="server"><asp:HyperLink ID="EventMembers" runat="server" Text="成员名单" /></li>
<li id="EventPhotosLi" runat="server"><asp:HyperLink ID="EventPhotos" runat="server" Text="活动照片" /></li>
<li id="SignUpLi" runat="server" visible="false"><asp:HyperLink ID="SignUpButton" runat="server" Text="报名参加" Visible="false" /></li>
<li id="UploadPhotoLi" runat="server" visible="false"><asp:HyperLink ID="UploadPhotoButton" runat="server" Text="上传照片" Visible="false" /></li>
</ul>
<SB:StatusMessage ID="StatusMessage" runat="server" />
<div id="eventHomeDiv" runat="server">
<table>
<tr><td>时间</td><td><asp:Literal ID="EventTime" runat="server" /></td></tr>
<tr><td>报名截止</td><td><asp:Literal ID="SignEndTime" runat="server" /></td></tr>
<tr><td>类别</td><td><asp:HyperLink ID="Category" runat="server" /></td></tr>
<tr><td>地区</td><td><asp:HyperLink ID="Area" runat="server" /></td></tr>
<tr><td>地点</td><td><asp:Literal ID="Address" runat="server" /></td></tr>
<tr><td>公开程度</td><td><asp:Literal ID="SecrecyType" runat="server" /></td></tr>
<tr id="ClubIDTr" runat="server" visible="false"><td>圈子</td><td><asp:HyperLink ID="ClubID" runat="server" /></td></tr>
<tr><td>携伴</td><td><asp:Literal ID="AllowPartner" runat="server" /></td></tr>
<tr><td>费用</td><td><asp:Literal ID="Charge" runat="server" /></td></tr>
<tr><td>联系方式</td><td><asp:Label ID="LinkMode" runat="server" /></td></tr>
</table>
<div><asp:Literal ID="Body" runat="server" /></div>
</div>
<div id="FeedbacksDiv" runat="server">
<asp:Repeater ID="FeedbacksRepeater" runat="server">
<ItemTemplate><div><SB:UserAvatar ID="Avatar" runat="server" /> <asp:HyperLink ID="Replier" runat="server" /> <asp:Literal ID="CreateDate" runat="server" />
<asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="删除" Visible="false" />
<div><asp:Literal ID="Body" runat="server" /></div></div></ItemTemplate>
</asp:Repeater>
</div>
<div id="NotApprovedMembersDiv" runat="server" visible="false">
<asp:Repeater ID="NotApprovedMembersRepeater" runat="server">
<ItemTemplate><div><asp:HyperLink ID="Replier" runat="server" /> <asp:Literal ID="Gender" runat="server" /> <asp:Literal ID="OtherActorCount" runat="server" /> <asp:Literal ID="CreateDate" runat="server" />
<asp:Label ID="LinkMode" runat="server" /> <asp:Literal ID="Address" runat="server" /> <asp:Literal ID="Body" runat="server" /> <asp:Literal ID="ReplyStatus" runat="server" />
<asp:LinkButton ID="ApproveButton" runat="server" CommandName="Approve" Text="批准" Visible="false" />
<asp:LinkButton ID="NotApproveButton" runat="server" CommandName="NotApprove" Text="不批准" Visible="false" />
<asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="删除" Visible="false" /></div></ItemTemplate>
</asp:Repeater>
</div>
<div id="MembersDiv" runat="server">
<asp:Repeater ID="MembersRepeater" runat="server">
<HeaderTemplate><div>成员 <asp:Literal ID="ManageTh" runat="server" Text="管理" Visible="false" /></div></HeaderTemplate>
<ItemTemplate><div><asp:HyperLink ID="Replier" runat="server" /> <asp:Literal ID="Gender" runat="server" /> <asp:Literal ID="OtherActorCount" runat="server" /> <asp:Literal ID="CreateDate" runat="server" />
<asp:Label ID="LinkMode" runat="server" /> <asp:Literal ID="Address" runat="server" /> <asp:Label ID="Body" runat="server" />
<asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="删除" Visible="false" /></div></ItemTemplate>
</asp:Repeater>
<asp:HyperLink ID="ExportMembersToCSVButton" runat="server" Text="导出成员名单" Visible="false" />
</div>
<div id="PhotosDiv" runat="server">
<table><tr>
<asp:Repeater ID="PhotosRepeater" runat="server">
<ItemTemplate><td><asp:HyperLink ID="PhotoHyperLink" runat="server"><asp:Image ID="Photo" runat="server" /></asp:HyperLink>
<asp:HyperLink ID="Replier" runat="server" /> <asp:Literal ID="CreateDate" runat="server" /> <asp:Label ID="Body" runat="server" />
<asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="删除" Visible="false" /></td><asp:Literal ID="ShowTr" runat="server" Visible="false" /></ItemTemplate>
</asp:Repeater>
</tr></table>
</div>
<div id="SaveDiv" runat="server">
<div id="ReplyTip" runat="server" visible="false"><asp:Literal ID="TipContent" runat="server" /></div>
<div id="ReplyArea" runat="server">
<table>
<tr id="MyName" runat="server"><td>名字</td><td><asp:TextBox ID="Replier" runat="server" /></td></tr>
<tbody id="ReplyEventDiv" runat="server">
<tr id="ComateCount" runat="server" visible="false"><td>性别</td><td><SB:GenderRadioButtonList ID="Gender" runat="server" /></td></tr>
<tr id="OtherActorCountTr" runat="server" visible="false"><td>同伴人数</td><td><asp:TextBox ID="OtherActorCount" runat="server" /></td></tr>
<tr id="LinkModeTr" runat="server" visible="false"><td>联系电话</td><td><asp:TextBox ID="LinkTel" runat="server" /></td></tr>
<tr id="EmailTr" runat="server"><td>电子邮件</td><td><asp:TextBox ID="Email" runat="server" Visible="false" /></td></tr>
<tr id="ReplyAddressTr" runat="server" visible="false"><td>地址</td><td><asp:TextBox ID="ReplyAddress" runat="server" /></td></tr>
<tr id="UploadPhotoTr" runat="server" visible="false"><td>照片</td><td><input id="UploadPhoto" type="file" runat="server" />
<asp:CustomValidator ID="UploadPhotoCustomValidator" runat="server" EnableClientScript="false" ErrorMessage="照片的格式不正确" /></td></tr>
</tbody>
<tr id="ReplayTr" runat="server"><td>内容</td><td><SB:Editor ID="ReplyBody" runat="server" />
<asp:CustomValidator ID="ReplyBodyCustomValidator" runat="server" EnableClientScript="false" ErrorMessage="请填写内容" />
<asp:Literal ID="MaxLengthPerReply" runat="server" /></td></tr>
</table>
<asp:LinkButton ID="SaveReplyEventButton" runat="server" Text="提交" />
</div>
</div>
