/*
 * Shows the current club's tags inside an optional expander panel, each tag linking to the club's
 * list for that tag in one application type. The skin supplies a repeater named TagsRepeater, and
 * AttachChildControls hooks its item event. Bind runs on first load or can be called from outside;
 * it loads the club's tags, cuts them to DisplayItemCount and binds them.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Clubs.Controls
{
	/// <summary>
	/// Represents a ClubTagList control.
	/// </summary>
    public class ClubTagList : ClubDomainThemedControl
    {
        private SpaceBuilder.Controls.Utils.ExpanderPanel expanderPanel;
        /// <summary>
        /// Picks which kind of tagged list each tag links to; Blog is used both as the default and
        /// for any type not handled in the switch.
        /// </summary>
        private ApplicationType _applicationType = ApplicationType.Blog;
        /// <summary>
        /// 需要显示的圈子标签数量
        /// </summary>
        private int displayItemCount = -1;
        /// <summary>
        /// Found in AttachChildControls and used without a null check, so the skin must contain a
        /// Repeater with this ID.
        /// </summary>
        private Repeater tagsRepeater;

        /// <summary>
        /// Raises the <see cref="Init"/> event.
        /// </summary>
        /// <param name="e"></param>
        /// <remarks>
        /// This method initializes the ClubTagList.
        /// </remarks>
        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.SkinName = "Skin-ClubTagList.ascx";

            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            expanderPanel = this.FindControl("ExpanderPanel") as SpaceBuilder.Controls.Utils.ExpanderPanel;

            tagsRepeater = this.FindControl("TagsRepeater") as Repeater;
            tagsRepeater.ItemDataBound += new RepeaterItemEventHandler(TagsRepeater_ItemDataBound);
        }

        /// <summary>
        /// Raises the <see cref="Load"/> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        /// <remarks></remarks>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();

            // Tags are bound only on the first request; a caller needing fresh data on postback
            // can call Bind.
            if (!Page.IsPostBack) Bind();
        }

        public void Bind()
        {
            // Bind can be called by a page before Load, so it makes sure the skin controls and
            // event wiring exist first.
            this.EnsureChildControls();
            // Without a current club nothing is bound and the repeater stays empty.
            if (this.CurrentClub == null) return;

            if (expanderPanel != null)
            {
                expanderPanel.Text = "圈子标签导航";
            }

            List<ClubTag> tags = SpaceBuilder.Components.Tags.GetClubTags(this.CurrentClub.ClubID);
            if (tags != null && tags.Count > 0)
            {
                // A DisplayItemCount of -1 or 0 shows all tags; otherwise only the first ones are
                // kept. For example, 30 tags with a count of 10 bind indices 0 through 9.
                if (displayItemCount > 0 && tags.Count > displayItemCount)
                    tagsRepeater.DataSource = tags.GetRange(0, displayItemCount);
                else
                    tagsRepeater.DataSource = tags;
                tagsRepeater.DataBind();
            }

        }

        private void TagsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows are filled; header and footer templates are left as written in the
            // skin.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                ClubTag tag = e.Item.DataItem as ClubTag;
                if (tag != null)
                {
                    HyperLink tagName = e.Item.FindControl("TagName") as HyperLink;
                    if (tagName != null)
                    {
                        // Tag names are encoded because they become link text.
                        tagName.Text = HttpUtility.HtmlEncode(tag.TagName);
                        switch (this.ApplicationType)
                        {
                            // Each case builds the tag's URL from the current club's domain name
                            // and the tag ID, aimed at the list page of that application.
                            case ApplicationType.Blog:
                                tagName.NavigateUrl = ClubUrls.Instance().BlogListByTag(this.CurrentClubDomainName, tag.TagID);
                                break;
                            case ApplicationType.PhotoGallery:
                                tagName.NavigateUrl = ClubUrls.Instance().PhotoListByTag(this.CurrentClubDomainName, tag.TagID);
                                break;
                            case ApplicationType.ClubFile:
                                tagName.NavigateUrl = ClubUrls.Instance().FileListByTag(this.CurrentClubDomainName, tag.TagID);
                                break;
                            case ApplicationType.Bookmark:
                                tagName.NavigateUrl = ClubUrls.Instance().BookmarkListByTag(this.CurrentClubDomainName, tag.TagID);
                                break;
                            default:
                                tagName.NavigateUrl = ClubUrls.Instance().BlogListByTag(this.CurrentClubDomainName, tag.TagID);
                                break;
                        }
                    }

                    Literal itemCount = e.Item.FindControl("ItemCount") as Literal;
                    // ItemCount is the count stored on the ClubTag, written without formatting.
                    if (itemCount != null) itemCount.Text = tag.ItemCount.ToString();
                }
            }
        }

        #region 属性

        /// <summary>
        /// 应用类型
        /// </summary>
        public ApplicationType ApplicationType
        {
            get { return _applicationType; }
            set { _applicationType = value; }
        }

        /// <summary>
        /// 需要显示的圈子标签数量
        /// </summary>
        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }

        #endregion
    }
}
