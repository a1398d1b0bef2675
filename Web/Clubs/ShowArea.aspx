<%@ Page Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        SpaceBuilder.Components.SBContext context = SpaceBuilder.Components.SBContext.Current;
        Clubs.AreaID = context.GetIntFromQueryString("AreaID", -1);
        Clubs.SortBy = (SpaceBuilder.Clubs.Components.SortClubsBy)context.GetIntFromQueryString("SortBy", 0);
        ChildAreas.AreaID = Clubs.AreaID;
    }
</script>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:ChannelClubNavigation ID="ChannelClubNavigation" runat="server" />
<SB:TwoLevelClubArea ID="ChildAreas" runat="server" />
<SB:ClubRepeater ID="Clubs" runat="server" DisplayItemCount="100">
<ItemTemplate><div><SB:ClubLogo ID="ClubLogo" runat="server" /> <asp:HyperLink ID="ClubName" runat="server" /> <asp:HyperLink ID="CategoryName" runat="server" />
<asp:HyperLink ID="Area" runat="server" /> <asp:HyperLink ID="AuthorName" runat="server" /> 成员 <asp:Literal ID="MemberCount" runat="server" />
积分 <asp:Literal ID="Points" runat="server" /> 访问 <asp:Literal ID="HitTimes" runat="server" /> <asp:Literal ID="CreateDate" runat="server" />
<asp:Literal ID="Brief" runat="server" /></div></ItemTemplate>
</SB:ClubRepeater>
</form>
</body>
</html>
