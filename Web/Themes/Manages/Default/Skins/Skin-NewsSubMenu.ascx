<%@ Control Language="C#" %>
<p><asp:HyperLink ID="NewsManage" runat="server" Text="资讯管理" />
<asp:HyperLink ID="NewsEdit" runat="server" Text="发布资讯" />
<asp:HyperLink ID="NewsCategoryManage" runat="server" Text="资讯类别" />
<asp:HyperLink ID="NewsCategoryEdit" runat="server" Text="添加类别" /></p>
