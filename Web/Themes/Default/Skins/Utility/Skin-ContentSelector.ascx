<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls.Utils" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Files.Controls" Assembly="SpaceBuilder" %>
<asp:TreeView ID="CategoryTreeView" runat="server" />
<div id="EmptyArea" runat="server">请从左边选择内容的类别</div>
<div id="GalleryArea" runat="server" visible="false">
<p>尺寸 <asp:DropDownList ID="ImageSizeDropDownList" runat="server" /> 链接 <asp:DropDownList ID="ImageLinkDropDownList" runat="server" /> <asp:HyperLink ID="AddPictureLink" runat="server" Text="上传图片" /></p>
<asp:Repeater ID="PicturesRepeater" runat="server">
<ItemTemplate><span id="ContentItemBlock" runat="server"><SB:GalleryImage ID="ThumbImage" runat="server" /> <asp:Literal ID="PictureName" runat="server" /></span></ItemTemplate>
</asp:Repeater>
</div>
<div id="BlogArea" runat="server" visible="false">
<p><SB:ModalLink ID="AddBlogAttachment" runat="server" Text="上传附件" /></p>
<asp:Repeater ID="BlogAttachmentsRepeater" runat="server">
<ItemTemplate><span id="ContentItemBlock" runat="server"><asp:Literal ID="PreviewHtml" runat="server" /> <asp:Literal ID="FileName" runat="server" /></span></ItemTemplate>
</asp:Repeater>
</div>
<div id="FileArea" runat="server" visible="false">
<p><asp:HyperLink ID="AddNewFileLink" runat="server" Text="上传文件" /></p>
<asp:Repeater ID="FilesRepeater" runat="server">
<ItemTemplate><span id="ContentItemBlock" runat="server"><SB:FileThumbnail ID="FileThumbnail" runat="server" /> <asp:Literal ID="FileName" runat="server" /></span></ItemTemplate>
</asp:Repeater>
</div>
<asp:HiddenField ID="CurrentSelectedItemKey" runat="server" />
<p><asp:LinkButton ID="selectButton" runat="server" Text="插入" /> <asp:LinkButton ID="cancelButton" runat="server" Text="取消" /></p>
