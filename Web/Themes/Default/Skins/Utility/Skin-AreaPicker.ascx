<%@ Control Language="C#" %>
<p><asp:DropDownList ID="FirstLevel" runat="server" AutoPostBack="true" />
<asp:DropDownList ID="SecondLevel" runat="server" AutoPostBack="true" Visible="false" />
<asp:DropDownList ID="ThirdLevel" runat="server" AutoPostBack="true" Visible="false" />
<asp:DropDownList ID="ForthLevel" runat="server" AutoPostBack="true" Visible="false" /></p>
<asp:RadioButtonList ID="ChildAreas" runat="server" AutoPostBack="true" />
<p><asp:LinkButton ID="Save" runat="server" /></p>
