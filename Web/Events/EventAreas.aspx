<%@ Page Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Events.Controls" Assembly="SpaceBuilder" %>
<script runat="server">
    // 顶级地区，由 ThreeLevelEventArea 各显示它和它的下级地区
    // The top areas, each shown with its lower areas by a ThreeLevelEventArea.
    void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            RootAreas.DataSource = SpaceBuilder.Components.Areas.GetRootAreas();
            RootAreas.DataBind();
        }
    }
</script>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:EventBreadCrumb ID="EventBreadCrumb" runat="server" />
<asp:Repeater ID="RootAreas" runat="server">
<ItemTemplate><SB:ThreeLevelEventArea ID="ThreeLevelEventArea" runat="server" AreaID='<%# Eval("AreaID") %>' /></ItemTemplate>
</asp:Repeater>
</form>
</body>
</html>
