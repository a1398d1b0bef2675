<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Editor" Assembly="SpaceBuilder" %>
<h3><asp:Literal ID="PageTitle" runat="server" /></h3>
<p><asp:HyperLink ID="SpeakerName" runat="server" /> 与 <asp:HyperLink ID="YourName" runat="server" />：<asp:Literal ID="Subject" runat="server" />
<span id="RelativeItemSpan" runat="server" visible="false"><asp:Label ID="RelativeItemLabel" runat="server" /><asp:HyperLink ID="RelativeItem" runat="server" /></span></p>
<asp:Repeater ID="ReplyRepeater" runat="server">
<ItemTemplate><div><SB:UserAvatar ID="Avatar" runat="server" /><asp:Image ID="OtherAvatar" runat="server" Visible="false" />
<asp:HyperLink ID="Replier" runat="server" /> <asp:Literal ID="ReplyDate" runat="server" />
<div><asp:Literal ID="ReplyBody" runat="server" /></div></div>
</ItemTemplate>
</asp:Repeater>
<p><a name="reply"></a><SB:Editor ID="TextBoxReplyMessage" runat="server" /></p>
<p><asp:LinkButton ID="ReplyButton" runat="server" Text="回复" /> <asp:HyperLink ID="ReturnButton" runat="server" Text="返回" /></p>
