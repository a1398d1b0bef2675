/*
 * A management control that lists the point items of one category in a repeater, under a tab bar
 * that links to every category. OnLoad reads the category from the PointCategory query-string
 * value, defaulting to the basic items. On a first request, BindLinks points each tab at its
 * category URL and marks the current tab selected, and Bind then loads the items for that
 * category. AttachChildControls must run before either of them, because both use the controls it
 * looks up. It also hooks the repeater row handler, which fills each row's labels and its edit
 * link.
 */
using System;
using System.Collections.Generic;
using SpaceBuilder.Components;
using TunyNet.Utils;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Communications.Components;
using SpaceBuilder.Controls.Editor;
using SpaceBuilder.Posts;
using SpaceBuilder.Posts.Permissions;
using TunyNet.Data.Utils;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using TunyNet.Web.UI;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class ManagePointItems : ManageBaseControl
    {
        /// <summary>
        /// List-item containers for the category tabs; BindLinks sets class "selected" on the one
        /// matching Category.
        /// </summary>
        private System.Web.UI.HtmlControls.HtmlContainerControl basicPointItemsLi;
        private System.Web.UI.HtmlControls.HtmlContainerControl blogPointItemsLi;
        private System.Web.UI.HtmlControls.HtmlContainerControl galleryPointItemsLi;
        private System.Web.UI.HtmlControls.HtmlContainerControl filePointItemsLi;
        private System.Web.UI.HtmlControls.HtmlContainerControl bookMarkPointItemsLi;
        private System.Web.UI.HtmlControls.HtmlContainerControl forumPointItemsLi;
        private System.Web.UI.HtmlControls.HtmlContainerControl eventPointItemsLi;
        private System.Web.UI.HtmlControls.HtmlContainerControl clubPointItemsLi;
        /// <summary>
        /// Tab anchors, each given the management URL for its own category.
        /// </summary>
        private System.Web.UI.WebControls.HyperLink basicPointItems;
        private System.Web.UI.WebControls.HyperLink blogPointItems;
        private System.Web.UI.WebControls.HyperLink galleryPointItems;
        private System.Web.UI.WebControls.HyperLink filePointItems;
        private System.Web.UI.WebControls.HyperLink bookMarkPointItems;
        private System.Web.UI.WebControls.HyperLink forumPointItems;
        private System.Web.UI.WebControls.HyperLink eventPointItems;
        private System.Web.UI.WebControls.HyperLink clubPointItems;
        /// <summary>
        /// Shows the category's point items; its ItemDataBound handler is attached in
        /// AttachChildControls.
        /// </summary>
        private System.Web.UI.WebControls.Repeater pointItemsRepeater;
        private CategoryOfPoint category = CategoryOfPoint.BasicPointItems;

        protected override void OnInit(EventArgs e)
        {
            // An existing SkinName is kept; otherwise the point-items skin is used.
            if (SkinName == null)
                SkinName = "Points/Skin-ManagePointItems.ascx";
            base.OnInit(e);
        }

        protected override void Authorize()
        {
            // Beyond the base check, access requires the blog administrator flag; other users go
            // through RedirectOrExcpetion.
            base.Authorize();
            if (!SBContext.Current.User.IsBlogAdministrator)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.NoAccessPermission);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // If reading the query value throws, OnLoad returns early: controls are not ensured,
            // nothing is bound and the title is not set.
            try
            {
                // The integer is cast straight to the enum, so a number outside its members
                // becomes a Category that matches no tab case in BindLinks.
                Category = (CategoryOfPoint)SBContext.Current.GetIntFromQueryString("PointCategory", (int)CategoryOfPoint.BasicPointItems);
            }
            catch
            {
                return;
            }
            // Makes sure AttachChildControls has filled the fields before BindLinks and Bind use
            // them.
            EnsureChildControls();
            // Only the first request binds; on postbacks the tab URLs, the selection and the
            // repeater rows are restored from view state.
            if (!Page.IsPostBack)
            {
                BindLinks();
                Bind();
            }
            SetPageTitle("设置积分项");
        }

        protected override void AttachChildControls()
        {
            // Every ID looked up here must exist in the skin, because BindLinks uses each field
            // without a null check and the repeater is used at once.
            this.basicPointItemsLi = this.FindControl("BasicPointItemsLi") as HtmlContainerControl;
            this.blogPointItemsLi = this.FindControl("BlogPointItemsLi") as HtmlContainerControl;
            this.galleryPointItemsLi = this.FindControl("GalleryPointItemsLi") as HtmlContainerControl;
            this.filePointItemsLi = this.FindControl("FilePointItemsLi") as HtmlContainerControl;
            this.bookMarkPointItemsLi = this.FindControl("BookMarkPointItemsLi") as HtmlContainerControl;
            this.forumPointItemsLi = this.FindControl("ForumPointItemsLi") as HtmlContainerControl;
            this.eventPointItemsLi = this.FindControl("EventPointItemsLi") as HtmlContainerControl;
            this.clubPointItemsLi = this.FindControl("ClubPointItemsLi") as HtmlContainerControl;

            basicPointItems = this.FindControl("BasicPointItems") as HyperLink;
            blogPointItems = this.FindControl("BlogPointItems") as HyperLink;
            galleryPointItems = this.FindControl("GalleryPointItems") as HyperLink;
            bookMarkPointItems = this.FindControl("BookMarkPointItems") as HyperLink;
            forumPointItems = this.FindControl("ForumPointItems") as HyperLink;
            eventPointItems = this.FindControl("EventPointItems") as HyperLink;
            clubPointItems = this.FindControl("ClubPointItems") as HyperLink;
            filePointItems = this.FindControl("FilePointItems") as HyperLink;

            pointItemsRepeater = this.FindControl("PointItemsRepeater") as Repeater;
            pointItemsRepeater.ItemDataBound += new RepeaterItemEventHandler(pointItemsRepeater_ItemDataBound);
        }

        private void BindLinks()
        {
            // Each tab gets the management URL built from its category's integer value.
            basicPointItems.NavigateUrl = ManagerUrls.Instance().ManagePointItems((int)CategoryOfPoint.BasicPointItems);
            blogPointItems.NavigateUrl = ManagerUrls.Instance().ManagePointItems((int)CategoryOfPoint.Blogs);
            galleryPointItems.NavigateUrl = ManagerUrls.Instance().ManagePointItems((int)CategoryOfPoint.Galleries);
            bookMarkPointItems.NavigateUrl = ManagerUrls.Instance().ManagePointItems((int)CategoryOfPoint.Bookmarks);
            forumPointItems.NavigateUrl = ManagerUrls.Instance().ManagePointItems((int)CategoryOfPoint.Forums);
            eventPointItems.NavigateUrl = ManagerUrls.Instance().ManagePointItems((int)CategoryOfPoint.Events);
            clubPointItems.NavigateUrl = ManagerUrls.Instance().ManagePointItems((int)CategoryOfPoint.Clubs);
            filePointItems.NavigateUrl = ManagerUrls.Instance().ManagePointItems((int)CategoryOfPoint.Files);


            // Only the tab for the current Category is marked; a value outside the listed cases
            // marks none.
            switch (Category)
            {
                case CategoryOfPoint.BasicPointItems:
                    basicPointItemsLi.Attributes["class"] = "selected";
                    break;
                case CategoryOfPoint.Blogs:
                    blogPointItemsLi.Attributes["class"] = "selected";
                    break;
                case CategoryOfPoint.Bookmarks:
                    bookMarkPointItemsLi.Attributes["class"] = "selected";
                    break;
                case CategoryOfPoint.Clubs:
                    clubPointItemsLi.Attributes["class"] = "selected";
                    break;
                case CategoryOfPoint.Events:
                    eventPointItemsLi.Attributes["class"] = "selected";
                    break;
                case CategoryOfPoint.Files:
                    filePointItemsLi.Attributes["class"] = "selected";
                    break;
                case CategoryOfPoint.Forums:
                    forumPointItemsLi.Attributes["class"] = "selected";
                    break;
                case CategoryOfPoint.Galleries:
                    galleryPointItemsLi.Attributes["class"] = "selected";
                    break;
            }
        }

        /// <summary>
        /// OnLoad overwrites this from the query string, so a value set earlier does not survive
        /// unless reading the query throws.
        /// </summary>
        public CategoryOfPoint Category
        {
            get { return category; }
            set { category = value; }
        }

        public void Bind()
        {
            Dictionary<UserPointItemEnum, UserPointItem> userPointItems = new Dictionary<UserPointItemEnum, UserPointItem>();
            // The result is keyed by item enum, and only its values are bound, in the dictionary's
            // enumeration order.
            userPointItems = Points.GetUserPointItemsByCategory(Category);

            // With no items the repeater is not data-bound, so it renders no rows on a first load.
            if (userPointItems.Count > 0)
            {
                pointItemsRepeater.DataSource = userPointItems.Values;
                pointItemsRepeater.DataBind();
            }
        }

        private void pointItemsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows are ignored.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                UserPointItem pointItem = (UserPointItem)e.Item.DataItem;
                if (pointItem != null)
                {
                    Literal actionLabel = e.Item.FindControl("Action") as Literal;
                    if (actionLabel != null) actionLabel.Text = pointItem.ItemName;

                    Literal basicPointLabel = e.Item.FindControl("BasicPoint") as Literal;
                    // The four point columns show the item's basic, report, credit and trade
                    // values converted to text.
                    if (basicPointLabel != null) basicPointLabel.Text = Convert.ToString(pointItem.BasicPoints);

                    Literal reportPointLabel = e.Item.FindControl("ReportPoint") as Literal;
                    if (reportPointLabel != null) reportPointLabel.Text = Convert.ToString(pointItem.ReportPoints);

                    Literal creditPointLabel = e.Item.FindControl("CreditPoint") as Literal;
                    if (creditPointLabel != null) creditPointLabel.Text = Convert.ToString(pointItem.CreditPoints);

                    Literal tradePointLabel = e.Item.FindControl("TradePoint") as Literal;
                    if (tradePointLabel != null) tradePointLabel.Text = Convert.ToString(pointItem.TradePoints);

                    Literal descriptionLabel = e.Item.FindControl("Description") as Literal;
                    if (descriptionLabel != null) descriptionLabel.Text = pointItem.Description;

                    // The edit link opens the point-item editor for this item's ID, converted to
                    // int for the URL builder.
                    SpaceBuilder.Controls.Utils.ModalLink whereTitleEditButton = e.Item.FindControl("EditButton") as SpaceBuilder.Controls.Utils.ModalLink;
                    if (whereTitleEditButton != null)
                        whereTitleEditButton.Url = ManagerUrls.Instance().EditPointItem(Convert.ToInt32(pointItem.ItemID));
                }
            }
        }
    }
}
