/*
 * Finds the club a page is showing and writes it into the page's browser title, keywords and
 * description. During init the club domain name comes from the current context. When there is
 * none, a positive ClubID query value is looked up and the request is redirected to that club's
 * domain home. At pre-render the title is built from BrowseTitleText, the club name and the site
 * name, and CurrentClub loads the club lazily by domain name.
 */
using TunyNet.Utils;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Utils;
using SpaceBuilder.Configuration;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Clubs.Controls
{
	[ToolboxData("<{0}:ClubBrowseTitle runat=server></{0}:ClubBrowseTitle>")]
    public class ClubBrowseTitle : WebControl
    {
        /// <summary>
        /// Default title text. Setting BrowseTitleText to null or an empty string switches
        /// SetBrowserTitle to the title that shows only the club and site.
        /// </summary>
        private string browseTitleText = "圈子首页";
        private Club _currentClub = null;
        private string _currentClubDomainName = null;

        SBContext wlContext;
        protected override void OnInit(EventArgs e)
        {
            wlContext = SBContext.Current;

            _currentClubDomainName = wlContext.ClubDomainName;

            if (string.IsNullOrEmpty(_currentClubDomainName))
            {
                int clubID = wlContext.GetIntFromQueryString("ClubID", -1);
                if (clubID > 0)
                {
                    _currentClub = SpaceBuilder.Clubs.Components.Clubs.GetClub(clubID);
                    // Passing true ends the response, so a request addressed by ClubID never
                    // reaches pre-render. An unknown ClubID goes to RedirectOrExcpetion instead.
                    if (_currentClub != null) Context.Response.Redirect(ClubUrls.Instance().ClubDomainHome(this.CurrentClub.DomainName),true);
                    else SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.ObjectNotFound, "您访问的Club不存在");
                    
                }
            }

            base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            SetBrowserTitle(browseTitleText);
            base.OnPreRender(e);
        }

		public string BrowseTitleText
		{
			get
			{
				return browseTitleText;
			}
			set
			{
				browseTitleText = value;
			}
        }
        protected void SetBrowserTitle(string text)
        {
            // Earlier title parts are cleared first, so this title replaces any earlier one rather
            // than adding to it. Example: text "Links", club "Foo" and separator " - " give "Links
            // - Foo - " followed by the site name.
            Header.ClearTitle(this.Context);
            if (string.IsNullOrEmpty(text))
            {
                Header.AddTitle(CurrentClub.ClubName + Globals.BrowserTitleSeparator + Globals.SiteName, this.Context);
                Header.AddMetaKeywords(CurrentClub.ClubName, this.Context);
                Header.AddMetaDescription(CurrentClub.ClubName + Globals.SiteName, this.Context);
            }
            else
            {
                Header.AddTitle(text + Globals.BrowserTitleSeparator + CurrentClub.ClubName + Globals.BrowserTitleSeparator + Globals.SiteName, this.Context);
                Header.AddMetaKeywords(text, this.Context);
                Header.AddMetaDescription(text, this.Context);
            }
        }

        protected Club CurrentClub
        {
            get
            {
                // Loaded once by domain name and cached in _currentClub; the ClubID path in OnInit
                // may already have filled it. If the lookup still gives null, RedirectOrExcpetion
                // is called with a parameter error.
                if (_currentClub == null)
                    _currentClub = SpaceBuilder.Clubs.Components.Clubs.GetClub(CurrentClubDomainName);
                if (_currentClub == null) PermissionBase.RedirectOrExcpetion(SBExceptionType.U_ParameterError, string.Format("圈子{0} 不存在", CurrentClubDomainName));
                return _currentClub;
            }
        }

        protected string CurrentClubDomainName
        {
            get
            {
                return _currentClubDomainName;
            }
        }
    }
}
