<%@ Control Language="C#" %>
<p><asp:HyperLink ID="Advertising" runat="server" Text="广告" />
<asp:HyperLink ID="AdvertisingPosition" runat="server" Text="广告位" />
<asp:HyperLink ID="HYSiteLinkManage" runat="server" Text="友情链接" />
<asp:HyperLink ID="HYSiteLinkCategoryManage" runat="server" Text="链接类别" /></p>
