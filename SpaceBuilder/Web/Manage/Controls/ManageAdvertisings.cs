/*
 * Shows administrators a paged list of general advertisings in a skinned repeater, where they can
 * create a new one or delete the ones they check. OnInit picks the default skin and keeps the
 * context. AttachChildControls wires up the buttons, repeater and pager found in the skin.
 * BindData loads one page, and ItemDataBound fills in each row. The first request binds in OnLoad,
 * while deletes and page changes rebind from their own handlers. Each row's checkbox stores the
 * advertising ID in its value attribute, and GetSelectedIDs reads those IDs back when deleting.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;

using TunyNet.Utils;
using TunyNet.Data.Utils;
using TunyNet.Web.UI;

using SpaceBuilder.Components;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Posts.Permissions;
using SBPermissions = SpaceBuilder.Posts.Permissions.Permissions;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class ManageAdvertisings : ManageBaseControl
    {
        protected override void Authorize()
        {
            base.Authorize();
            // Only administrators get past this check; any other user goes to RedirectOrExcpetion
            // with the normal-user error type.
            if (!SBContext.Current.User.IsAdministrator)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.NormalUserNoPermissionToVisit);
        }

        protected override void OnInit(EventArgs e)
        {
            // A skin name set from markup is kept, and the default is used only when none was
            // given.
            if (this.SkinName == null)
                this.SkinName = "Others/Skin-ManageAdvertisings.ascx";

            // The context is kept so DeleteButton_Click can pass the acting user's ID.
            this.wlContext = SBContext.Current;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // This attaches the skin controls before BindData reads the pager and repeater.
            this.EnsureChildControls();

            // Postbacks skip binding here, because the delete and pager handlers call BindData
            // themselves.
            if (!this.Page.IsPostBack)
            {
                this.BindData();
            }
        }

        protected override void AttachChildControls()
        {
            // The buttons, repeater and pager are used without a null check, so the skin must
            // contain all of them.
            this.createButton = this.FindControl("CreateButton") as LinkButton;
            this.createButton.Click += new EventHandler(this.CreateButton_Click);

            this.deleteButton = this.FindControl("DeleteButton") as LinkButton;
            this.deleteButton.Click += new EventHandler(this.DeleteButton_Click);

            // If the client-side confirm returns false, the postback is cancelled and
            // DeleteButton_Click never runs.
            this.deleteButton.Attributes["onclick"] = "return confirm('您确定要删除选中的广告吗?');";

            this.advertisingsRepeater = this.FindControl("AdvertisingsRepeater") as Repeater;
            // The handler has to be attached before BindData calls DataBind, or the rows stay
            // empty.
            this.advertisingsRepeater.ItemDataBound += new RepeaterItemEventHandler(this.AdvertisingsRepeater_ItemDataBound);

            this.pager = this.FindControl("Pager") as PostBackPager;
            this.pager.PageIndexChanged += new PagerEventHandler(this.pager_PageIndexChanged);
        }

        private void BindData()
        {
            AdvertisingQuery wlQuery = new AdvertisingQuery();

            wlQuery.OwnerType = AdvertisingOwnerType.General;
            wlQuery.PageSize = this.displayItemCount;
            // The page comes from the pager's current index, so after a page change BindData loads
            // that page.
            wlQuery.PageIndex = this.pager.PageIndex;

            // The manager is fetched for the General owner type, the same type the query filters
            // on.
            PagingDataSet<Advertising> wlPDS = AdvertisingsManager.GetAdvertisings(AdvertisingOwnerType.General).GetAdvertisings(wlQuery);

            // The pager gets both the total and the page size from this query, so its paging
            // matches the records it shows.
            this.pager.TotalRecords = wlPDS.TotalRecords;
            this.pager.PageSize = wlQuery.PageSize;

            this.advertisingsRepeater.DataSource = wlPDS.Records;
            this.advertisingsRepeater.DataBind();
        }

        private void AdvertisingsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows have no Advertising, so only data rows are filled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Advertising wlAdvertising = e.Item.DataItem as Advertising;

                if (wlAdvertising != null)
                {
                    CheckBox selector = e.Item.FindControl("Selector") as CheckBox;

                    if (selector != null)
                    {
                        // The ID is stored as a string attribute so GetSelectedIDs can convert it
                        // back on postback.
                        selector.Attributes["value"] = wlAdvertising.AdvertisingID.ToString();
                    }

                    HyperLink advertisingNameLink = e.Item.FindControl("AdvertisingName") as HyperLink;

                    if (advertisingNameLink != null)
                    {
                        string wlText = wlAdvertising.AdvertisingName;

                        // For example, with a limit of 10, a 14-character name is passed to
                        // StringUtils.Trim with "..."; a limit of 0 leaves every name whole.
                        if (this.displayAdvertisingNameLength > 0 && wlText.Length > this.displayAdvertisingNameLength)
                        {
                            wlText = StringUtils.Trim(wlText, this.displayAdvertisingNameLength, "...");
                        }

                        advertisingNameLink.Text = wlText;

                        // The name link and the edit link both open the edit page for this
                        // advertising.
                        advertisingNameLink.NavigateUrl = ManagerUrls.Instance().EditAdvertising(wlAdvertising.AdvertisingID);
                    }

                    Literal lnDescription = e.Item.FindControl("Description") as Literal;

                    if (lnDescription != null)
                    {
                        string wlText = wlAdvertising.Description;

                        // Descriptions follow the same length rule as names, using their own
                        // limit.
                        if (this.displayAdvertisingDescriptionLength > 0 && wlText.Length > this.displayAdvertisingDescriptionLength)
                        {
                            wlText = StringUtils.Trim(wlText, this.displayAdvertisingDescriptionLength, "...");
                        }

                        lnDescription.Text = wlText;
                    }

                    Literal lnAdvertisingType = e.Item.FindControl("AdvertisingType") as Literal;

                    if (lnAdvertisingType != null)
                    {
                        // The stored type name is converted to display text for the column.
                        lnAdvertisingType.Text = AdvertisingTypeConvert.ConvertNameToText(wlAdvertising.AdvertisingType);
                    }

                    Literal lnUsedNumber = e.Item.FindControl("UsedNumber") as Literal;

                    if (lnUsedNumber != null)
                        lnUsedNumber.Text = wlAdvertising.UsedNumber.ToString();

                    HyperLink editLink = e.Item.FindControl("EditButton") as HyperLink;

                    if (editLink != null)
                    {
                        editLink.NavigateUrl = ManagerUrls.Instance().EditAdvertising(wlAdvertising.AdvertisingID);
                    }
                }
            }
        }

        protected void CreateButton_Click(object sender, EventArgs e)
        {
            // Creating reuses the edit page, opened with ID 0.
            string wlUrl = ManagerUrls.Instance().EditAdvertising(0);

            // Passing true ends the response, so nothing after the redirect runs.
            Context.Response.Redirect(wlUrl, true);
        }

        protected void DeleteButton_Click(object sender, EventArgs e)
        {
            int[] wlIDs = GetSelectedIDs();

            // If nothing is checked, there is no delete call and no rebind.
            if (wlIDs.Length > 0)
            {
                // The acting user's ID is passed along with every selected ID in a single call.
                AdvertisingsManager.GetAdvertisings(AdvertisingOwnerType.General).DeleteAdvertisings(wlContext.UserID, wlIDs);

                // The list is rebound so deleted rows disappear and the pager totals are updated.
                BindData();
            }
        }

        private void pager_PageIndexChanged(object sender, PagerEventArgs e)
        {
            BindData();
        }

        protected int[] GetSelectedIDs()
        {
            ArrayList wlArrayList = new ArrayList();

            // Only rows on the current page are checked, and their checked state comes from the
            // posted form.
            foreach (RepeaterItem wlItem in this.advertisingsRepeater.Items)
            {
                CheckBox selector = wlItem.FindControl("Selector") as CheckBox;

                if (selector != null && selector.Checked)
                {
                    int wlID = Convert.ToInt32(selector.Attributes["value"]);

                    wlArrayList.Add(wlID);
                }
            }

            // The list is copied into an int array; if nothing is selected, the array has length
            // zero.
            int[] wlIDs = new int[wlArrayList.Count];

            wlArrayList.CopyTo(wlIDs);

            return wlIDs;
        }

        #region 属性

        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }

        public int DisplayAdvertisingNameLength
        {
            get { return displayAdvertisingNameLength; }
            set { displayAdvertisingNameLength = value; }
        }

        public int DisplayAdvertisingDescriptionLength
        {
            get { return displayAdvertisingDescriptionLength; }
            set { displayAdvertisingDescriptionLength = value; }
        }

        #endregion

        #region 成员变量

        private SBContext wlContext;
        private LinkButton createButton;
        private LinkButton deleteButton;
        private Repeater advertisingsRepeater;
        private PostBackPager pager;
        /// <summary>
        /// This is the page size used for each query; it can be changed through DisplayItemCount.
        /// </summary>
        private int displayItemCount = 25;
        /// <summary>
        /// Zero turns off name trimming, and the description length works the same way.
        /// </summary>
        private int displayAdvertisingNameLength = 0;
        private int displayAdvertisingDescriptionLength = 0;

        #endregion
    }
}
