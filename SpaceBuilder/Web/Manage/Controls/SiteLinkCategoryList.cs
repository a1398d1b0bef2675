/*
 * Administrators page through site-link categories here, open a category for editing, start a new
 * one and delete checked rows in bulk. BindData loads one page through SiteLinkCategories into the
 * repeater and gives the PostBackPager the totals. It runs on first load, after a page change and
 * after a deletion. Each row's checkbox carries its category ID in a value attribute, and
 * GetSelectedIDs reads that back on postback to build the delete list.
 */
namespace SpaceBuilder.Web.Manage.Controls
{
    using System;
    using System.Collections;
    using System.Web.UI.WebControls;
    using SpaceBuilder.Components;
    using SpaceBuilder.Controls.Utils;

    public class SiteLinkCategoryList : ManageBaseControl
    {
        private SBContext wlContext;

        protected override void Authorize()
        {
            // The base check runs first, and then any user who is not an administrator is
            // rejected.
            base.Authorize();
            if (!SBContext.Current.User.IsAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);
        }

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null) SkinName = "Others/Skin-SiteLinkCategoryList.ascx";
            wlContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.EnsureChildControls();

            // On postback, rebinding happens only in the pager or delete handlers.
            if (!Page.IsPostBack)
            {
                BindData();
            }
        }

        private LinkButton createButton;
        private LinkButton deleteButton;
        private Repeater siteLinkCategoryListRepeater;
        private PostBackPager pager;

        protected override void AttachChildControls()
        {
            createButton = this.FindControl("CreateButton") as LinkButton;
            // The skin must provide all four controls, since each is used directly here.
            createButton.Click += new EventHandler(CreateButton_Click);

            deleteButton = this.FindControl("DeleteButton") as LinkButton;
            deleteButton.Click += new EventHandler(DeleteButton_Click);
            // A false result from the browser confirmation stops the postback, so
            // DeleteButton_Click runs only after the user agrees.
            deleteButton.Attributes["onclick"] = "return confirm('您确定要删除选中的友情链接类别吗?');";

            siteLinkCategoryListRepeater = this.FindControl("SiteLinkCategoryListRepeater") as Repeater;
            siteLinkCategoryListRepeater.ItemDataBound += new RepeaterItemEventHandler(SiteLinkCategoryListRepeater_ItemDataBound);
            siteLinkCategoryListRepeater.ItemCommand += new RepeaterCommandEventHandler(siteLinkCategoryListRepeater_ItemCommand);

            pager = this.FindControl("Pager") as PostBackPager;
            pager.PageIndexChanged += new SpaceBuilder.Controls.Utils.PagerEventHandler(pager_PageIndexChanged);
        }

        /// <summary>
        /// Rows per page; setting DisplayItemCount changes it for any later BindData.
        /// </summary>
        private int displayItemCount = 25;

        private void BindData()
        {
            SiteLinkCategoryQuery query = new SiteLinkCategoryQuery();
            query.PageSize = displayItemCount;
            // The pager's PageIndex picks the page, and the pager receives the total and page size
            // back, e.g. 60 categories at 25 per page make three pages.
            query.PageIndex = pager.PageIndex;
            
            TunyNet.Data.Utils.PagingDataSet<SpaceBuilder.Components.SiteLinkCategory> records = SiteLinkCategories.GetSiteLinkCategories(query); // SiteLinkCategory alone names this namespace's control
            pager.TotalRecords = records.TotalRecords;
            pager.PageSize = query.PageSize;

            siteLinkCategoryListRepeater.DataSource = records.Records;
            siteLinkCategoryListRepeater.DataBind();
        }
        private void SiteLinkCategoryListRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if ((e.Item.ItemType != ListItemType.Item) && (e.Item.ItemType != ListItemType.AlternatingItem)) return;

            SpaceBuilder.Components.SiteLinkCategory categoryItem = e.Item.DataItem as SpaceBuilder.Components.SiteLinkCategory;
            if (categoryItem == null) return;

            CheckBox checkbox = e.Item.FindControl("Selector") as CheckBox;
            if (checkbox != null)
            {
                // GetSelectedIDs later converts the ID stored here back to an int.
                checkbox.Attributes["value"] = categoryItem.CategoryID.ToString();
            }

            HyperLink categoryNameLink = e.Item.FindControl("CategoryName") as HyperLink;
            if (categoryNameLink != null)
            {
                categoryNameLink.Text = categoryItem.CategoryName;
                categoryNameLink.NavigateUrl = ManagerUrls.Instance().SiteLinkCategoryOperate(categoryItem.CategoryID);
            }

            Literal description = e.Item.FindControl("Description") as Literal;
            if (description != null)
            {
                description.Text = categoryItem.Description;
            }

            Literal sortOrder = e.Item.FindControl("SortOrder") as Literal;
            if (sortOrder != null)
            {
                sortOrder.Text = Convert.ToString(categoryItem.SortOrder);
            }

            HyperLink editButton = e.Item.FindControl("EditButton") as HyperLink;
            if (editButton != null)
            {
                editButton.NavigateUrl = ManagerUrls.Instance().SiteLinkCategoryOperate(categoryItem.CategoryID);
            }
        }

        protected void CreateButton_Click(object sender, EventArgs e)
        {
            // Passes 0 rather than an existing category ID to the same operate URL that editing
            // uses. The true argument ends the current response after the redirect.
            string url = ManagerUrls.Instance().SiteLinkCategoryOperate(0);
            this.Context.Response.Redirect(url, true);
        }

        protected void DeleteButton_Click(object sender, EventArgs e)
        {
            int[] ids = GetSelectedIDs();

            // When nothing is checked, nothing is deleted and the list is not rebound.
            if (ids.Length > 0)
            {
                SiteLinkCategories.DeleteSiteLinkCategories(ids);

                BindData();
            }
        }

        private void pager_PageIndexChanged(object sender, SpaceBuilder.Controls.Utils.PagerEventArgs e)
        {
            // Rebinds using the new PageIndex now held by the pager.
            BindData();
        }

        /// <summary>
        /// Collects the IDs of checked rows in repeater order. Rows with a missing or unchecked
        /// checkbox are skipped, so with nothing checked the result is an empty array.
        /// </summary>
        protected int[] GetSelectedIDs()
        {
            ArrayList ids = new ArrayList();

            foreach (RepeaterItem item in siteLinkCategoryListRepeater.Items)
            {
                CheckBox checkbox = item.FindControl("Selector") as CheckBox;

                if (checkbox == null) continue;

                if (!checkbox.Checked) continue;

                int ch = Convert.ToInt32(checkbox.Attributes["value"]);

                ids.Add(ch);
            }

            int[] retValue = new int[ids.Count];
            ids.CopyTo(retValue);
            return retValue;
        }

        private void siteLinkCategoryListRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {

        }


        /// <summary>
        /// Page size used by BindData; the default is 25.
        /// </summary>
        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }
    }
}
