<%@ Page Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Clubs.Controls" Assembly="SpaceBuilder" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        SpaceBuilder.Components.User user = SpaceBuilder.Components.Users.FindUserByUsername(SpaceBuilder.Components.SBContext.Current.GetStringFromQueryString("UserDomainName", string.Empty));
        if (user != null && !IsPostBack)
        {
            MyClubs.UserID = user.UserID;
            MyClubs.Bind();
        }
    }
</script>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:ChannelClubNavigation ID="ChannelClubNavigation" runat="server" />
<SB:ManageMyClubs ID="ManageMyClubs" runat="server" />
<SB:MyClubsCheckBoxList ID="MyClubs" runat="server" />
</form>
</body>
</html>
