/*
 * Admin page control that lets a club owner list the club's link categories, open one for editing,
 * start a new one and delete several at once. Authorize rejects anyone but the owner, OnLoad binds
 * the category repeater on first load, and ItemDataBound stamps each row's checkbox and edit
 * button with the category ID. On a batch delete, the checked IDs are read back from the repeater
 * rows and deleted through ClubLinkCategories.DeleteCategories. The page then redirects to its own
 * URL so the list is reloaded.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using TunyNet.Utils;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Clubs.Controls
{
	/// <summary>
	/// Represents a ManageClubLinkCategories control.
	/// </summary>
    public class ManageClubLinkCategories : ClubAdminControl
    {
        #region 声明变量

        /// <summary>
        /// SBContext.
        /// </summary>
        /// <remarks></remarks>
        private SBContext wlContext = null;
        #endregion

        #region 内部控件
        /// <summary>
        /// These skin controls are looked up in AttachChildControls. PageTitle, CreateMessageButton
        /// and BatchDeleteButton are used there without checks, and CategoriesRepeater is required
        /// once data is bound.
        /// </summary>
        private Literal pageTitle;
        private HtmlContainerControl createMessageSpan;
        private LinkButton createMessageButton;
        private LinkButton batchDeleteButton;
        private Repeater CategoriesRepeater;
        private HtmlTable toolbarTable;
        #endregion

        #region 覆盖父类的方法

        protected override void Authorize(Club club)
        {
            // The base check runs first; then any user who is not the owner of this club is sent
            // to the no-permission-to-edit handling, even if the base check passed.
            base.Authorize(club);

            if (!ClubMembers.IsClubOwner(SBContext.Current.User, club.ClubID))
                PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermissionEdit);
        }
        #endregion

        /// <summary>
        /// Raises the <see cref="Init"/> event.
        /// </summary>
        /// <param name="e"></param>
        /// <remarks>
        /// This method initializes the ManageClubLinkCategories.
        /// </remarks>
        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.SkinName = "Admin/Skin-ManageClubLinkCategories.ascx";

            // The context is captured at Init so the batch delete handler can later redirect to
            // the request's raw URL.
            wlContext = SBContext.Current;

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
            EnsureChildControls();

            // Binding only on first load keeps the rows, and the checkbox states posted with them,
            // intact for the delete handler on postback.
            if (!Page.IsPostBack)
                this.DataBind();

            SetPageTitle("链接类别");
        }

        public override void DataBind()
        {
            // DataBind is overridden so that a page-level call also reloads the categories after
            // the base binding.
            base.DataBind();
            BindData();
        }

        /// <summary>
        /// 链接控件
        /// </summary>
        protected override void AttachChildControls()
        {
            pageTitle = this.FindControl("PageTitle") as Literal;
            pageTitle.Text = "链接类别";

            toolbarTable = this.FindControl("ToolbarTable") as HtmlTable;

            createMessageSpan = this.FindControl("CreateMessageSpan") as HtmlContainerControl;

            createMessageButton = this.FindControl("CreateMessageButton") as LinkButton;
            createMessageButton.Click += new EventHandler(CreateButton_Click);

            batchDeleteButton = this.FindControl("BatchDeleteButton") as LinkButton;
            batchDeleteButton.Click += new EventHandler(BatchDeleteButton_Click);
            // A client-side confirm returns false when the user cancels, which stops the postback
            // and so the delete.
            batchDeleteButton.Attributes["onclick"] = "return confirm('您确定要删除选中的类别及所属的链接吗?');";

            CategoriesRepeater = this.FindControl("CategoriesRepeater") as Repeater;
            if (CategoriesRepeater != null)
            {
                CategoriesRepeater.ItemDataBound += new RepeaterItemEventHandler(CategoriesRepeater_ItemDataBound);
                CategoriesRepeater.ItemCommand += new RepeaterCommandEventHandler(CategoriesRepeater_ItemCommand);
            }
        }

        private void BindData()
        {
            CategoriesRepeater.DataSource = ClubLinkCategories.GetClubLinkCategoriesByClubID(this.CurrentClub.ClubID);
            CategoriesRepeater.DataBind();
        }

        private void CategoriesRepeater_ItemDataBound(Object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {

                ClubLinkCategory category = e.Item.DataItem as ClubLinkCategory;
                if (category != null)
                {
                    CheckBox chkBox;
                    chkBox = e.Item.FindControl("Selector") as CheckBox;
                    if (chkBox != null)
                    {
                        // The category ID is stored as a value attribute on the checkbox;
                        // GetSelectedIDs reads it back on postback to know which rows were
                        // checked.
                        chkBox.Attributes["value"] = category.CategoryID.ToString();
                    }
                    HyperLink categoryName = e.Item.FindControl("CategoryName") as HyperLink;
                    if (categoryName != null)
                    {
                        // Name and description go through StringUtils.Trim with limits of 25 and
                        // 50 and are then encoded; the full name stays in the tooltip.
                        categoryName.Text = HttpUtility.HtmlEncode(StringUtils.Trim(category.CategoryName, 25));
                        categoryName.ToolTip = category.CategoryName;
                        categoryName.NavigateUrl = ClubUrls.Instance().EditClubLinkCategories(CurrentClubDomainName, category.CategoryID);
                    }

                    Literal description = e.Item.FindControl("Description") as Literal;
                    if (description != null)
                    {
                        description.Text = HttpUtility.HtmlEncode(StringUtils.Trim(category.Description, 50));
                    }

                    Literal sortOrder = e.Item.FindControl("SortOrder") as Literal;
                    if (sortOrder != null)
                    {
                        sortOrder.Text = Convert.ToString(category.SortOrder);
                    }

                    ImageButton editButton = e.Item.FindControl("EditButton") as ImageButton;
                    if (editButton != null)
                    {
                        // The edit button carries the category ID as its command argument, which
                        // ItemCommand parses back into an int.
                        editButton.CommandArgument = category.CategoryID.ToString();
                        editButton.ImageUrl = "~/Utility/Icons/icon_edit.gif";
                        editButton.ToolTip = "修改该记录";
                    }
                }

            }
        }
        //点击编辑
        private void CategoriesRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Edit":
                    // Only the Edit command is handled; any other command name reaching this
                    // switch is ignored.
                    this.Context.Response.Redirect(ClubUrls.Instance().EditClubLinkCategories(CurrentClubDomainName, int.Parse((string)e.CommandArgument)));
                    this.Context.Response.End();
                    break;
            }

        }
        /// <summary>
        /// Handles the Click event of the CreateMessageButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        /// <remarks>
        /// Redirect to the page for creating a new link category of the current club.
        /// </remarks>
        protected void CreateButton_Click(Object sender, EventArgs e)
        {
            // The edit URL is built with category ID 0, and the true argument ends the response
            // after the redirect.
            this.Context.Response.Redirect(ClubUrls.Instance().EditClubLinkCategories(CurrentClubDomainName, 0), true);
        }

        /// <summary>
        /// The handle for the batch delete event
        /// </summary>
        protected void BatchDeleteButton_Click(Object sender, EventArgs e)
        {
            int[] categoriesArray = GetSelectedIDs();
            // With nothing checked, no delete call and no redirect happen, and the page simply
            // posts back.
            if (categoriesArray.Length > 0)
            {
                ClubLinkCategories.DeleteCategories(CurrentClub.ClubID, categoriesArray);
                this.Context.Response.Redirect(wlContext.RawUrl, true);
            }
        }

        /// <summary>
        /// Gets the selected ids
        /// </summary>
        protected int[] GetSelectedIDs()
        {

            ArrayList itemsSelected = new ArrayList();
            // Rows come from the repeater as rebuilt on postback. Only checked rows that have a
            // checkbox add their ID, so a page with no rows yields an empty array.
            foreach (RepeaterItem item in CategoriesRepeater.Items)
            {
                CheckBox chkBox;
                chkBox = item.FindControl("Selector") as CheckBox;
                if (chkBox != null && chkBox.Checked)
                {
                    int id;
                    id = Convert.ToInt32(chkBox.Attributes["value"]);
                    itemsSelected.Add(id);
                }
            }

            int[] ids;
            // The ArrayList of boxed ints is copied into a typed int array sized to the number of
            // checked rows.
            ids = new int[itemsSelected.Count];
            itemsSelected.CopyTo(ids);
            return ids;
        }


    }
}
