/*
 * Fills in the header of a themed club-domain page, using skin controls that are looked up by ID.
 * The constructor picks a default skin. On load, the control first makes sure its child controls
 * exist, then binds data. Binding points the channel menu links at the main site, hands the
 * current club to the logo control, and writes the club's encoded name link and brief. It also
 * shows the title container and always hides the ad container. Each skin control is optional, and
 * any one the skin lacks is skipped.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;

using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Clubs.Controls
{
    public class ClubTopHeader : ClubDomainThemedControl
    {
        HyperLink menu_Club;
        HyperLink menu_Society;
        HyperLink menu_Event;
        HyperLink menu_Blog;
        HyperLink menu_Photo;
        HyperLink menu_Bookmark;

        ClubLogo clubLogo;
        HtmlContainerControl clubTitleDiv;
        Literal clubName;
        Literal brief;
        HtmlContainerControl clubAdDiv;

        public ClubTopHeader()
        {
            // The default skin file is used only when no skin name has already been set.
            if (SkinName == null)
                SkinName = "Skin-ClubTopHeader.ascx";
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // This runs before BindData so that the child-control fields are looked up before
            // BindData reads them. Without it, every field could still be null and nothing would
            // be bound.
            EnsureChildControls();
            BindData();
        }

        protected override void AttachChildControls()
        {
            // `FindControl` combined with `as` yields null when a control is missing or has
            // another type. BindData null-checks every field, so a skin may leave any of them out.
            menu_Society = FindControl("Menu_Society") as HyperLink;
            menu_Club = FindControl("Menu_Club") as HyperLink;
            menu_Event = FindControl("Menu_Event") as HyperLink;
            menu_Blog = FindControl("Menu_Blog") as HyperLink;
            menu_Photo = FindControl("Menu_Photo") as HyperLink;
            menu_Bookmark = FindControl("Menu_Bookmark") as HyperLink;

            clubLogo = FindControl("ClubLogo") as ClubLogo;
            clubTitleDiv = FindControl("ClubTitleDiv") as HtmlContainerControl;
            clubName = FindControl("ClubName") as Literal;
            brief = FindControl("Brief") as Literal;
            clubAdDiv = FindControl("ClubAdDiv") as HtmlContainerControl;
        }

        private void BindData()
        {
            // Every menu URL from ChannelUrls is passed through Globals.FullPathForMainSite, so
            // the links lead to the main site rather than to a path relative to the club page.
            if (menu_Society != null)
            {
                menu_Society.NavigateUrl =
                    Globals.FullPathForMainSite(ChannelUrls.Instance().FriendHome());
            }

            if (menu_Club != null)
            {
                menu_Club.NavigateUrl =
                    Globals.FullPathForMainSite(ChannelUrls.Instance().ClubHome());
            }

            if (menu_Event != null)
            {
                menu_Event.NavigateUrl =
                    Globals.FullPathForMainSite(ChannelUrls.Instance().EventHome());
            }

            if (menu_Blog != null)
            {
                menu_Blog.NavigateUrl =
                    Globals.FullPathForMainSite(ChannelUrls.Instance().BlogHome());
            }

            if (menu_Photo != null)
            {
                menu_Photo.NavigateUrl =
                    Globals.FullPathForMainSite(ChannelUrls.Instance().PhotoHome());
            }

            if (menu_Bookmark != null)
            {
                menu_Bookmark.NavigateUrl =
                    Globals.FullPathForMainSite(ChannelUrls.Instance().BookmarkHome());
            }

            if (clubLogo != null)
            {
                clubLogo.Club = CurrentClub;
            }

            if (clubTitleDiv != null)
            {
                clubTitleDiv.Visible = true;
            }

            if (clubName != null)
            {
                // The Literal writes this markup as-is, so the URL and the club name are both
                // HTML-encoded. The name fills both the title attribute and the link text through
                // placeholder {1}.
                clubName.Text = string.Format("<a href=\"{0}\" title=\"{1}\">{1}</a>", HttpUtility.HtmlEncode(ClubUrls.Instance().ClubDomainHome(CurrentClub.ClubID)), HttpUtility.HtmlEncode(CurrentClub.ClubName));
            }

            if (brief != null)
            {
                // The brief is encoded because a Literal does not escape its text.
                brief.Text = HttpUtility.HtmlEncode(CurrentClub.Brief);
            }

            if (clubAdDiv != null)
            {
                // The ad container is hidden on every load, while the title container is always
                // made visible.
                clubAdDiv.Visible = false;
            }
        }
    }
}
