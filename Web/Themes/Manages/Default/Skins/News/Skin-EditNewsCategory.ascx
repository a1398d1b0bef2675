<%@ Control Language="C#" %>
<h2><asp:Literal ID="PageTitle" runat="server" /></h2>
<p>名称 <asp:TextBox ID="SectionName" runat="server" /></p>
<p>说明 <asp:TextBox ID="SectionDescription" runat="server" /></p>
<p>排序 <asp:TextBox ID="SortOrder" runat="server" Text="0" /></p>
<p><asp:LinkButton ID="SaveButton" runat="server" Text="保存" /> <asp:LinkButton ID="CancelButton" runat="server" Text="取消" /></p>
