<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Editor" Assembly="SpaceBuilder" %>
<p>收件人 <asp:Literal ID="Receivers" runat="server" /><asp:HiddenField ID="ReceiverUserIDs" runat="server" /></p>
<p>标题 <asp:TextBox ID="Subject" runat="server" /></p>
<p><SB:Editor ID="Body" runat="server" /> <asp:CustomValidator ID="BodyCustomValidator" runat="server" ErrorMessage="内容不能超过2900个字" /></p>
<p><asp:Button ID="SendButton" runat="server" Text="发送" /> <asp:Button ID="CancelButton" runat="server" Text="取消" /></p>
