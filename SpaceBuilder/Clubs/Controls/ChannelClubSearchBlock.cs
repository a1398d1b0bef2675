/*
 * Renders a club search box from an external skin and, when its button is clicked, sends the
 * browser to the club search results page. The typed text travels in the query string as a club
 * name filter. OnInit picks the skin, AttachChildControls wires the skin's controls, and the click
 * handler builds the query and redirects.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using TunyNet.Utils;
using SpaceBuilder.Controls;
using SpaceBuilder.Components;
using SpaceBuilder.Utils;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Clubs.Components;
namespace SpaceBuilder.Clubs.Controls
{
    public class ChannelClubSearchBlock : TemplatedWebControl
    {
        private TextBox postKeyword;
        private Button searchButton;

        /// <summary>
        /// Raises the <see cref="Init"/> event.
        /// </summary>
        /// <remarks></remarks>
        protected override void OnInit(EventArgs e)
        {
            //Default skin
            if (this.SkinName == null)
                this.ExternalSkinFileName = "Clubs/Skin-ChannelClubSearchBlock.ascx";
            else
                this.ExternalSkinFileName = this.SkinName;

            base.OnInit(e);
        }

        /// <summary>
        /// Raises the <see cref="Load"/> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        /// <remarks></remarks>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Forces AttachChildControls to run during Load, so the Click handler is attached
            // before ASP.NET raises postback events.
            EnsureChildControls();
        }

        protected override void AttachChildControls()
        {
            postKeyword = this.FindControl("PostKeyword") as TextBox;
            searchButton = this.FindControl("SearchButton") as Button;
            searchButton.Click += new EventHandler(SearchButton_Click);
        }

        protected void SearchButton_Click(object sender, EventArgs e)
        {
            ClubQuery query = new ClubQuery();
            query.ClubNameFilter = postKeyword.Text;

            // The results path, then "?", then the query's own query string, are passed to
            // Globals.FullPathForSearchSite to get the redirect target.
            string redirectUrl = Globals.FullPathForSearchSite(ChannelUrls.Instance().ClubSearchResults()
                + "?" + query.ConvertToQueryString());
            this.Context.Response.Redirect(redirectUrl);
        }
    }
}
