/*
 * Renders a club's links grouped by category, using two nested repeaters from the skin. On first
 * load the outer ClubLinkCategoriesRepeater is bound to the current club's link categories. As
 * each category row binds, its name and ID are written into literals, and the row's inner
 * ClubLinksRepeater is bound to that club's links in that category. Each link becomes a hyperlink
 * showing either its encoded title or an image under the configured link images path.
 */
using TunyNet.Utils;
using TunyNet.Web.UI;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Clubs.Components; 
namespace SpaceBuilder.Clubs.Controls
{
    [ToolboxData("<{0}:ClubLinksBlock runat=server></{0}:ClubLinksBlock>")]
    public class ClubLinksBlock : ClubDomainThemedControl
    {
        SBContext wlContext;
        private Repeater clubLinkCategoriesRepeater;

        protected override void OnInit(EventArgs e)
        {
            // Falls back to the default skin only when no skin name has been set.
            if (SkinName == null) SkinName = "Skin-ClubLinksBlock.ascx";
            wlContext = SBContext.Current;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            EnsureChildControls();
            // Binding happens only on the first request; on postback the repeaters keep their
            // restored state.
            if (!Page.IsPostBack) DataBind();
        }

        public override void DataBind()
        {
            base.DataBind();

            BindData();
        }

        protected override void AttachChildControls()
        {
            clubLinkCategoriesRepeater = FindControl("ClubLinkCategoriesRepeater") as Repeater;

            if (clubLinkCategoriesRepeater != null) clubLinkCategoriesRepeater.ItemDataBound += new RepeaterItemEventHandler(CategoriesRepeater_ItemDataBound);
        }

        private void BindData()
        {
            // Binding the outer repeater raises CategoriesRepeater_ItemDataBound for each
            // category, and that handler in turn binds the nested link repeaters.
            clubLinkCategoriesRepeater.DataSource = ClubLinkCategories.GetClubLinkCategoriesByClubID(this.CurrentClub.ClubID);
            clubLinkCategoriesRepeater.DataBind();

        }

        private void BindData(Repeater repeater)
        {
            repeater.ItemDataBound += new RepeaterItemEventHandler(ClubLinksRepeater_ItemDataBound);
            // The category ID is read back from the CategoryID literal in the same repeater item,
            // which CategoriesRepeater_ItemDataBound fills just before calling here. Without that
            // literal the inner repeater stays unbound. Its text must parse as an integer for
            // Convert.ToInt32.
            Literal categoryID = repeater.Parent.FindControl("CategoryID") as Literal;

            if (categoryID != null)
            {
                repeater.DataSource = ClubLinks.GetClubLinksByClubIDCategoryID(this.CurrentClub.ClubID, Convert.ToInt32(categoryID.Text));
                repeater.DataBind();
            }
        }

        private void ClubLinksRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                ClubLink link = e.Item.DataItem as ClubLink;
                if (link != null)
                {
                    HyperLink linkTitle = e.Item.FindControl("Title") as HyperLink;
                    if (linkTitle != null)
                    {
                        linkTitle.ToolTip = link.LinkTitle;
                        linkTitle.NavigateUrl = link.LinkHref;
                        // Text links show the HTML-encoded title. Any other link type shows the
                        // ImageUrl image instead and leaves the hyperlink text unset; the image
                        // path is the configured link images path followed by the link's image
                        // URL.
                        if (link.LinkType == BaseLinkType.Text)
                        {
                            linkTitle.Text = HttpUtility.HtmlEncode(link.Title);
                        }
                        else
                        {
                            Image imageUrl = e.Item.FindControl("ImageUrl") as Image;
                            imageUrl.ImageUrl = SpaceBuilder.Configuration.SBConfiguration.Instance().LinkImagesPath + link.ImageUrl;
                            imageUrl.Visible = true;
                        }
                    }

                }
            }
        }

        private void CategoriesRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {

            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                ClubLinkCategory category = e.Item.DataItem as ClubLinkCategory;
                if (category != null)
                {
                    Literal controlCategoryName = e.Item.FindControl("CategoryName") as Literal;
                    if (controlCategoryName != null)
                    {
                        controlCategoryName.Text = HttpUtility.HtmlEncode(category.CategoryName);
                    }
                    // The ID literal must be set before BindData(controlClubLinksRepeater) runs,
                    // because that method finds this literal through the inner repeater's parent
                    // and converts its text to the category ID.
                    Literal controlCategoryID = e.Item.FindControl("CategoryID") as Literal;
                    if (controlCategoryID != null)
                    {
                        controlCategoryID.Text = category.CategoryID.ToString();
                    }
                    Repeater controlClubLinksRepeater = e.Item.FindControl("ClubLinksRepeater") as Repeater;
                    if (controlClubLinksRepeater != null)
                    {
                        BindData(controlClubLinksRepeater);
                    }



                }
            }
        }
    }
}
