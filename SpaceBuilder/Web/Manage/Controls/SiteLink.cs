/*
 * Admin form that creates a site link, or edits one when the keyID query string is above 0. The
 * categories drop-down fills itself through its DataBinding event when BindData calls DataBind;
 * with no categories the form is hidden and a tip linking to category creation is shown.
 * SaveButton_Click copies the form into a new or loaded SiteLink and requires an uploaded image
 * for image links, unless an existing image link is being edited. It then saves the link, uploads
 * any image and saves again, then redirects to the management list. Cancel redirects to the same
 * list.
 */
namespace SpaceBuilder.Web.Manage.Controls {
	using System;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.WebControls.WebParts;
	using System.Web.UI.HtmlControls;

	using SpaceBuilder.Configuration;
    using SpaceBuilder.Components;
using SpaceBuilder.Controls.Utils;

	/// <summary>
	/// 添加或修改友情链接
	/// </summary>
	public class SiteLink : ManageBaseControl {

		private SBContext wlContext;
        private Literal pageTitle;
        private StatusMessage statusMessage;
		private TextBox title;
		private TextBox linkHref;
		private TextBox linkTitle;
		private DropDownList ddlCategories;
		private RadioButtonList linkType;
		private HtmlInputFile linkImage;
		private Image uploadImage;
		private TextBox sortOrder;
		private CheckBox isEnabled;
		private Button saveButton;
        private Button cancelButton;
        private HtmlTableRow TRSortOrder;
        private HtmlContainerControl tipArea;
        private HyperLink createCategory;
        private HtmlContainerControl formArea;

        protected override void Authorize() {
            base.Authorize();
            if ( !SBContext.Current.User.IsAdministrator )
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion( SBExceptionType.AnoymousForbidden );
        }


        protected override void OnInit( EventArgs e ) {
            if ( SkinName == null )
                SkinName = "Others/Skin-SiteLink.ascx";

            this.wlContext = SBContext.Current;
            base.OnInit( e );
        }

		protected override void	OnLoad(EventArgs e) {
            base.OnLoad(e);

			if (!Page.IsPostBack) {
                this.DataBind();
			}
		}

        public override void DataBind() {
            base.DataBind();

            BindData();
        }

        /// <summary>
        /// 初始化子控件
        /// </summary>
        protected override void AttachChildControls() {
            this.pageTitle = this.FindControl("PageTitle") as Literal;
			// Default heading; BindData replaces it for both add and edit.
			this.pageTitle.Text = "增加友情链接";
            this.statusMessage = this.FindControl("StatusMessage") as StatusMessage;
            this.title = this.FindControl("Title") as TextBox;
			this.linkHref = this.FindControl("LinkHref") as TextBox;
			this.linkTitle = this.FindControl("LinkTitle") as TextBox;
			this.ddlCategories = this.FindControl("DDLCategories") as DropDownList;
			// Hooked to DataBinding, so the data source is set just before ddlCategories.DataBind
			// in BindData pulls the records.
			ddlCategories.DataBinding+=new EventHandler(DDLCategories_BindData);
			this.linkType = this.FindControl("LinkType") as RadioButtonList;
			this.linkImage= this.FindControl("LinkImage") as HtmlInputFile;
			this.uploadImage = this.FindControl("UploadImage") as Image;
			this.sortOrder = this.FindControl("SortOrder") as TextBox;
			this.isEnabled = this.FindControl("IsEnabled") as CheckBox;
            this.TRSortOrder = this.FindControl("TRSortOrder") as HtmlTableRow;
			this.saveButton = this.FindControl("SaveButton") as Button;
			this.cancelButton = this.FindControl("CancelButton") as Button;
			this.saveButton.Click += new EventHandler(SaveButton_Click);
			this.cancelButton.Click+=new EventHandler(cancelButton_Click);

            this.tipArea = this.FindControl("TipArea") as HtmlContainerControl;
            this.createCategory = this.FindControl("CreateCategory") as HyperLink;
            this.formArea = this.FindControl( "FormArea" ) as HtmlContainerControl;
        }

		protected void DDLCategories_BindData(object sender, EventArgs e){
			// A fresh query with default settings is used, so the list holds whatever categories
			// that default returns.
			SiteLinkCategoryQuery query = new SiteLinkCategoryQuery();

			// 绑定数据
			this.ddlCategories.DataTextField="CategoryName";
			this.ddlCategories.DataValueField="CategoryID";
			this.ddlCategories.DataSource= SiteLinkCategories.GetSiteLinkCategories(query).Records;
		}

        private void BindData() {
            ddlCategories.DataBind();

            // With no category to choose, the form is swapped for the tip, whose link leads to the
            // category operate page with id 0.
            if ( ddlCategories.Items.Count == 0 ) {
                this.formArea.Visible = false;
                this.tipArea.Visible = true;

                createCategory.NavigateUrl = ManagerUrls.Instance().SiteLinkCategoryOperate( 0 );
            }

            // A keyID above 0 means editing an existing link; 0 or a missing value means adding
            // one.
            int keyID = wlContext.GetIntFromQueryString("keyID", 0);
            if (keyID > 0) {
                SpaceBuilder.Components.SiteLink siteLink = SiteLinks.GetSiteLink(keyID, true, true);
                if (siteLink != null) {
                	this.pageTitle.Text = "修改友情链接";
					this.saveButton.Text = "修 改";
					this.title.Text = siteLink.Title;
					this.linkHref.Text = siteLink.LinkHref;
					this.linkTitle.Text = siteLink.LinkTitle;
					// LinkType is matched by its integer value as a string, so a type with value 1
					// selects the item "1"; an unmatched value leaves the default selection.
					ListItem item = linkType.Items.FindByValue(Convert.ToString(Convert.ToInt32(siteLink.LinkType)));
					if (item != null) {
						this.linkType.ClearSelection();
						item.Selected = true;
					}
					if (siteLink.IsEnabled) {
						isEnabled.Checked = true;
					}
					else {
						isEnabled.Checked = false;
					}
					// Category selection works the same way; a category missing from the list
					// leaves the default.
					ListItem item2 = ddlCategories.Items.FindByValue(Convert.ToString(siteLink.CategoryID));
					if (item2 != null) {
						this.ddlCategories.ClearSelection();
						item2.Selected = true;
					}
					// Only image links show the current picture, built from the configured link
					// image path plus the stored relative ImageUrl.
					if (siteLink.LinkType == BaseLinkType.ImageLink) {
						this.uploadImage.Visible = true;
                        uploadImage.ImageUrl = SBConfiguration.Instance().LinkImagesPath + siteLink.ImageUrl;
					}
                    // The sort order row is optional in the skin and appears only when editing.
                    if (TRSortOrder != null)
                    {
                        TRSortOrder.Visible = true;
                    }
					this.sortOrder.Text = Convert.ToString(siteLink.SortOrder);
				}
            }
            else {
                this.pageTitle.Text = "添加友情链接";

				this.saveButton.Text = "添 加";

                if (TRSortOrder != null)
                {
                    TRSortOrder.Visible = false;
                }
            }
        }

        protected void SaveButton_Click(object sender, EventArgs e) {
			// Set when a usable image was posted that must be uploaded after the link is saved.
			bool flag = false;
            int linkID = wlContext.GetIntFromQueryString("keyID", 0);

			SpaceBuilder.Components.SiteLink siteLink = null;
            if (linkID > 0) {
                siteLink = SiteLinks.GetSiteLink(linkID);
            }
            else {
                siteLink = new SpaceBuilder.Components.SiteLink();
            }
			// Captured before the form overwrites LinkType, so an edited link that was already an
			// image link may keep its image without a new upload.
			BaseLinkType originalLinkType = siteLink.LinkType;
			siteLink.Title = this.title.Text;
			siteLink.LinkHref = this.linkHref.Text;
			siteLink.LinkTitle = this.linkTitle.Text;
			siteLink.LinkType = (BaseLinkType)Convert.ToInt32(this.linkType.SelectedValue);
			// The sort order text and the selected values go through Convert.ToInt32, so they must
			// hold integers.
			siteLink.SortOrder = Convert.ToInt32(this.sortOrder.Text);
			siteLink.IsEnabled = isEnabled.Checked;
			siteLink.CategoryID = Convert.ToInt32(this.ddlCategories.SelectedValue);

			if (siteLink.LinkType == BaseLinkType.ImageLink) {
				// A file counts only if it is non-empty and its content type starts with "image"
				// in any letter case, such as "image/png" or "IMAGE/GIF".
				if (linkImage.PostedFile != null && (linkImage.PostedFile.ContentLength > 0)
					&& linkImage.PostedFile.ContentType.ToLower().StartsWith("image")) {
					flag = true;
				}
				else {
                    // With no usable image, new links and links switching to the image type get an
                    // error and nothing is saved.
                    if (linkID > 0) {
						if (originalLinkType == BaseLinkType.ImageLink) {
							;
						}
						else {
							statusMessage.Visible = true;
                            statusMessage.MessageType = SpaceBuilder.Controls.Utils.StatusMessageType.Error;
							statusMessage.Text = "您选择了图像链接，请上传正确的链接图片";
							return;
						}
                    }
                    else {
                        statusMessage.Visible = true;
                        statusMessage.MessageType = SpaceBuilder.Controls.Utils.StatusMessageType.Error;
						statusMessage.Text = "您选择了图像链接，请上传正确的链接图片";
						return;
					}
				}
			}

            if (linkID > 0) {
                SiteLinks.UpdateSiteLink(siteLink);
            }
            else {
                SiteLinks.CreateSiteLink(siteLink);
            }

            // The upload comes after the create or update and is keyed by siteLink.LinkID; a
            // second update then stores the returned image URL.
            if (flag) {
                string linkImgUrl = SiteLinks.UploadImage(siteLink.LinkID, linkImage.PostedFile.InputStream);
				siteLink.ImageUrl = linkImgUrl;
                SiteLinks.UpdateSiteLink(siteLink);
            }

			// Passing true ends the response after the redirect.
			Context.Response.Redirect(ManagerUrls.Instance().SiteLinkManage(), true);
        }

		private void cancelButton_Click(object sender, EventArgs e){
			Context.Response.Redirect(ManagerUrls.Instance().SiteLinkManage(), true);
		}
    }
}
