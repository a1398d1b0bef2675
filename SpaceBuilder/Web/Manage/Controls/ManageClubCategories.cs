/*
 * Lists every club category for club administrators in a repeater, indented by depth, with links
 * to view, edit, delete and add a child. The maximum depth comes from the club configuration when
 * the control is created; rows deeper than it are hidden, and only rows shallower than it get an
 * add-child link. Deleting runs through the repeater's command event and then rebinds; a category
 * that still has clubs is kept and the user gets an alert. Create and edit open modal links, and a
 * refresh script is registered on each load.
 */
#region

using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Clubs.Configuration;

#endregion

namespace SpaceBuilder.Web.Manage.Controls
{
    public class ManageClubCategories : ManageBaseControl
    {
        private SBContext sbContext;
        /// <summary>
        /// Read once per control instance; it drives both the row filter and the add-child rule.
        /// </summary>
        private int depth = SpaceBuilder.Clubs.Configuration.ClubDomainConfiguration.Instance().CategoryDepth;
        private Repeater clubCategoryListRepeater;
        private System.Collections.Generic.IList<ClubCategory> categories;

        private TunyNet.Data.Utils.PagingDataSet<Club> clubs = new TunyNet.Data.Utils.PagingDataSet<Club>();
        private ClubQuery query = new ClubQuery();

        private SpaceBuilder.Controls.Utils.ModalLink createButton;

        protected override void Authorize()
        {
            base.Authorize();
            if (!SBContext.Current.User.IsClubAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.AuthenticationException);
        }

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
            {
                SkinName = "Clubs/Skin-ManageClubCategories.ascx";
            }

            this.sbContext = SBContext.Current;


            base.OnInit(e);
        }

       
        
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.EnsureChildControls();
            // Sits outside the IsPostBack check, so the script is registered on postbacks too.
            SpaceBuilder.Controls.Utils.RefreshJavaScript.RegisterRefresh(this.Page);
            if (!Page.IsPostBack)
                BindData();
        }


        protected override void AttachChildControls()
        {
            this.clubCategoryListRepeater = this.FindControl("ClubCategoryListRepeater") as Repeater;


            this.createButton = this.FindControl("CreateButton") as SpaceBuilder.Controls.Utils.ModalLink;
            if (this.clubCategoryListRepeater != null)
            {
                this.clubCategoryListRepeater.ItemDataBound += new RepeaterItemEventHandler(this.clubCategoryListRepeater_ItemDataBound);
                this.clubCategoryListRepeater.ItemCommand += new RepeaterCommandEventHandler(this.clubCategoryListRepeater_ItemCommand);
            }
        }

        void clubCategoryListRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {

            switch (e.CommandName)
            {
                case "Delete":
                    #region 删除
                    {
                        int categoryID = System.Convert.ToInt32(e.CommandArgument);
                        // Delete reports a status; only the case where the category still has
                        // clubs is shown to the user, as an alert asking them to delete those
                        // clubs first. Other statuses pass silently.
                        if (DeleteClubCategoryStatus.TheSubordinateClubCountNoZero == ClubCategories.Delete(categoryID))
                        {
                            // Uses the type's full name as the script key, so at most one such
                            // alert is registered per request.
                            Page.ClientScript.RegisterClientScriptBlock(this.GetType(), this.GetType().FullName, "alert('您必须删除该类别下的所有圈子才能删除此类别！');", true);
                        }
                        // Rebinding after any delete result makes the list reflect the current
                        // categories, since the postback skipped the first-load bind.
                        BindData();
                    }
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        private void BindData()
        {
            //设置平台标题
            this.SetPageTitle("圈子类别管理");

            // The repeater renders categories in the returned order; nesting is shown only through
            // the depth prefix.
            this.categories = ClubCategories.GetAllCategories();
            if (this.createButton != null)
            {
                this.createButton.Url = Components.ManagerUrls.Instance().AddRootClubCategory();
            }

            clubCategoryListRepeater.DataSource = this.categories;
            this.clubCategoryListRepeater.DataBind();
        }

        void clubCategoryListRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no category and are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                ClubCategory category = (ClubCategory)e.Item.DataItem;
                if (category != null)
                {
                    // Example with a configured depth of 3: rows at depth 1 to 3 are shown, and a
                    // depth 4 row is hidden.
                    if (category.Depth <= this.depth)
                    {
                        Literal prefix = e.Item.FindControl("Prefix") as Literal;
                        if (prefix != null)
                        {
                            prefix.Text = this.PrefixForDepth(category);
                        }
                        HyperLink categoryName = e.Item.FindControl("ClubCategoryName") as HyperLink;
                        if (categoryName != null)
                        {
                            categoryName.Text = category.CategoryName;
                            categoryName.NavigateUrl = Components.ChannelUrls.Instance().ClubShowCategory(category.CategoryID);
                            categoryName.Target = "_blank";
                        }

                        Literal clubCount = e.Item.FindControl("ClubCount") as Literal;
                        if (clubCount != null) clubCount.Text = category.CumulateClubCount.ToString();

                        SpaceBuilder.Controls.Utils.ModalLink updateButton = e.Item.FindControl("UpdateButton") as SpaceBuilder.Controls.Utils.ModalLink;
                        if (updateButton != null)
                        {
                            updateButton.Url = Components.ManagerUrls.Instance().EditClubCategory(category.CategoryID);
                        }
                        LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
                        deleteButton.CommandArgument = category.CategoryID.ToString();
                        // The browser confirm dialog cancels the postback when the user declines.
                        deleteButton.Attributes["onclick"] = "if(!confirm(\"确认要删除此圈子类别吗？\")) return false;";

                        // Only categories shallower than the limit can take a child: with depth 3,
                        // rows at depth 1 and 2 get the link and depth 3 rows do not, so a new
                        // child stays within the limit.
                        if (this.depth >= (category.Depth + 1))
                        {
                            SpaceBuilder.Controls.Utils.ModalLink addChildCategory = e.Item.FindControl("AddChildCategory") as SpaceBuilder.Controls.Utils.ModalLink;
                            if (addChildCategory != null)
                            {
                                addChildCategory.Visible = true;
                                addChildCategory.Url = Components.ManagerUrls.Instance().AddChildClubCategory(category.CategoryID);
                            }
                        }
                    }
                    else
                    {
                        e.Item.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the indentation from two full-width spaces per level below the first: depth 1
        /// gives none, and depth 3 loops for i = 1 and 2 and gives four.
        /// </summary>
        private string PrefixForDepth(ClubCategory clubCategory)
        {
            string result = string.Empty;
            for (int i = 1; i < clubCategory.Depth; i++)
            {
                result += "　　";
            }

            return result;
        }
    }
}
