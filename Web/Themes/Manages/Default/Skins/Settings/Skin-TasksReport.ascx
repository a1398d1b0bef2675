<%@ Control Language="C#" %>
<asp:Repeater ID="ThreadsRepeater" runat="server">
<ItemTemplate><h3><asp:Literal ID="ThreadTitle" runat="server" /></h3>
<p>创建 <asp:Label ID="Created" runat="server" /> 最近开始 <asp:Label ID="LastStart" runat="server" /> 最近结束 <asp:Label ID="LastStop" runat="server" />
运行中 <asp:Label ID="IsRunning" runat="server" /> 间隔（分钟） <asp:Label ID="Minutes" runat="server" /></p>
<asp:Repeater ID="TasksRepeater" runat="server">
<ItemTemplate><p>任务 <%# Eval("Name") %> 类型 <%# Eval("Type") %> 启用 <%# Eval("Enabled") %> 最近开始 <%# Eval("LastStarted") %> 最近结束 <%# Eval("LastEnd") %> 成功 <%# Eval("LastSucceeded") %></p>
</ItemTemplate>
</asp:Repeater>
</ItemTemplate>
</asp:Repeater>
