/*
 * Lets a gallery administrator search pictures by subject keywords, user ID and an approved-only
 * filter, page through them, and delete one or several at once. OnLoad ensures the skin's child
 * controls exist, then binds only on the first request. Search, page change, single delete and
 * batch delete each end by calling Bind, which rebuilds the query from the current textbox and
 * checkbox values. Each row's selector checkbox keeps its picture's PostID in a "value" attribute
 * at bind time, and the batch delete reads it back on postback from the Attributes collection,
 * which ASP.NET keeps in view state.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using TunyNet.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Utils;
using TunyNet.Data.Utils;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Galleries.Components;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Web.Manage.Controls
{
	public class ManageGalleryThreads : ManageBaseControl
	{
		/// <summary>
		/// Rows per page; ten unless DisplayItemCount is set.
		/// </summary>
		private int displayItemCount = 10;

		private TextBox subjectKeywords;
		private CheckBox isPublicFilter;
		private TextBox userID;
		private LinkButton searchButton;
		private LinkButton batchDeleteButton;
		private PostBackPager pager;
		private Repeater galleryThreadRepeater;

		public int DisplayItemCount
		{
			get { return this.displayItemCount; }
			set { this.displayItemCount = value; }
		}

		protected override void OnInit(EventArgs e)
		{
			if ( this.SkinName == null )
				this.SkinName = "Galleries/Skin-ManageGalleryThreads.ascx";

			base.OnInit(e);
		}

		protected override void Authorize()
		{
			base.Authorize();

			// Only gallery administrators pass the extra check; others are redirected or get the
			// no-permission exception.
			if ( !SBContext.Current.User.IsGalleryAdministrator )
				PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermissionToManageThisFunction);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Child controls are created here, before Bind reads fields such as pager and
			// subjectKeywords.
			EnsureChildControls();

			if ( !Page.IsPostBack )
			{
				Bind();
			}

			// The title is set on every request, postbacks included.
			SetPageTitle("站点图片管理");
		}

		protected override void AttachChildControls()
		{
			subjectKeywords = FindControl("SubjectKeywords") as TextBox;
			isPublicFilter = FindControl("IsPublicFilter") as CheckBox;
			userID = FindControl("UserID") as TextBox;
			searchButton = FindControl("SearchButton") as LinkButton;
			if ( searchButton != null )
				searchButton.Click += new EventHandler(this.SearchButton_Click);

			batchDeleteButton = FindControl("BatchDeleteButton") as LinkButton;
			if ( batchDeleteButton != null )
			{
				batchDeleteButton.Click += new EventHandler(this.BatchDelete_Click);

				batchDeleteButton.Attributes.Add("onclick", "if ( !confirm('是否删除选中的所有图片？') ) {return false; } ");
			}

			pager = FindControl("Pager") as PostBackPager;
			if ( pager != null )
				pager.PageIndexChanged += new PagerEventHandler(this.pager_PageIndexChanged);

			galleryThreadRepeater = FindControl("GalleryThreadRepeater") as Repeater;
			if ( galleryThreadRepeater != null )
			{
				galleryThreadRepeater.ItemDataBound += new RepeaterItemEventHandler(this.galleryThreadRepeater_ItemDataBound);
				galleryThreadRepeater.ItemCommand += new RepeaterCommandEventHandler(galleryThreadRepeater_ItemCommand);
			}
		}

		/// <summary>
		/// 关键词搜索管理列表...
		/// </summary>
		public void Bind()
		{
			// Each call starts from a fresh query, so filters come only from what the form holds
			// now; for example, keywords "  cat " and user ID "12" give SubjectKeywords "cat" and
			// UserID 12.
			GalleryThreadQuery query = new GalleryThreadQuery();

			query.PageSize = DisplayItemCount;
			// The pager's current index picks the page, so a search or delete keeps the user on
			// the page they were viewing.
			query.PageIndex = pager.PageIndex;
			query.IgnorePaging = false;
			query.SortBy = GalleryThreadSortBy.MostRecent;
			query.SortOrder = SortOrder.Ascending;

			query.OnlyApproved = false;

			PagingDataSet<Picture> list;

			if ( ! ValueHelper.IsNullOrEmpty(subjectKeywords.Text) )
				query.SubjectKeywords = subjectKeywords.Text.Trim();

			// A blank user ID means no user filter; a non-numeric entry makes int.Parse throw a
			// FormatException.
			if ( ! ValueHelper.IsNullOrEmpty(userID.Text) )
				query.UserID = int.Parse(userID.Text.Trim());

			// Checked lists only approved pictures; unchecked leaves OnlyApproved false, as set
			// above.
			if ( isPublicFilter.Checked )
				query.OnlyApproved = true;
			else
				query.OnlyApproved = false;

			list = Pictures.GetPictures(query);

			if ( galleryThreadRepeater != null )
			{
				galleryThreadRepeater.DataSource = list.Records;
				galleryThreadRepeater.DataBind();
			}

			//Bind 分页控件...
			//
			if ( pager != null )
			{
				// Pager totals come from the same result set as the rows, so the page count
				// matches the list.
				pager.PageSize = DisplayItemCount;
				pager.TotalRecords = list.TotalRecords;
			}
		}

		private void galleryThreadRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if ( e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem )
				return;

			Picture picture = e.Item.DataItem as Picture;

			CheckBox selector = e.Item.FindControl("Selector") as CheckBox;
			if ( selector != null )
			{
				// The PostID stored here is what BatchDelete_Click reads back after the postback.
				selector.Attributes["value"] = picture.PostID.ToString();
			}

			GalleryImage thumbnail = e.Item.FindControl("Thumbnail") as GalleryImage;
			thumbnail.Picture = picture;
			thumbnail.NavigateUrl = GalleryUrls.Instance().ViewPicture(picture.SectionID, picture.PostID);

			HyperLink subjet = e.Item.FindControl("Subject") as HyperLink;
			if ( subjet != null )
			{
				// The visible subject is trimmed to 15 characters, while the tooltip keeps the
				// full text.
				subjet.Text = HttpUtility.HtmlEncode(StringUtils.Trim(picture.Subject, 15));
				subjet.ToolTip = picture.Subject;
				subjet.NavigateUrl = GalleryUrls.Instance().ViewPicture(picture.SectionID, picture.PostID);
				subjet.Attributes["target"] = "_blank";
			}

			// 摘要
			// 
			Label body = e.Item.FindControl("Body") as Label;
			if ( body != null )
			{
				// The summary shows up to 240 characters of HTML-trimmed body text; the tooltip
				// shows up to 200.
				body.Text = HttpUtility.HtmlEncode(HtmlUtils.TrimHtml(picture.Body, 240));
				body.ToolTip = HtmlUtils.TrimHtml(picture.Body, 200);
			}

			// 是否已发布
			//
			Image isPublic = e.Item.FindControl("IsPublic") as Image;
			if ( isPublic != null )
			{
				if ( picture.IsPublic )
				{
					isPublic.ImageUrl = "~/Utility/Icons/icon_true.gif";
					isPublic.ToolTip = "图片已发布";
				}
				else
				{
					isPublic.ImageUrl = "~/Utility/Icons/icon_false.gif";
					isPublic.ToolTip = "图片保存为私有";
				}
			}

			/// 栏目
			/// 
			HyperLink category = e.Item.FindControl("Category") as HyperLink;
			if ( category != null )
			{
				category.Text = HttpUtility.HtmlEncode(picture.Category.CategoryName);
				category.NavigateUrl = GalleryUrls.Instance().ViewCategory(picture.Gallery.ApplicationKey, picture.CategoryID);
			}

			// 会员名称(链接)
			// 
			HyperLink postedBy = e.Item.FindControl("PostedBy") as HyperLink;
			if ( postedBy != null )
			{
				postedBy.Text = string.Format("{0}", HttpUtility.HtmlEncode(picture.Author));

				// Authors with a user ID of zero or below get plain text with no profile link.
				if ( picture.UserID > 0 )
					postedBy.NavigateUrl = UserUrls.Instance().UserChannelHome(picture.UserID, UserDomainMenuType.Gallery);
			}

			Literal datePosted = e.Item.FindControl("DatePosted") as Literal;
			if ( datePosted != null )
			{
				datePosted.Text = Formatter.FormatDate(picture.PostDate);
			}

			SpaceBuilder.Controls.Utils.ModalLink commendButton = e.Item.FindControl("CommendButton") as SpaceBuilder.Controls.Utils.ModalLink;
			if ( commendButton != null )
				commendButton.Url = GlobalUrls.Instance().CreateCommendedItem(CommendType.PostInSection, picture.PostID);

			HyperLink editButton = e.Item.FindControl("EditButton") as HyperLink;
			if ( editButton != null )
			{
				editButton.NavigateUrl = GalleryUrls.Instance().Admin_AdminPicture(
					picture.Gallery.ApplicationKey, picture.CategoryID, picture.PostID);
			}

			LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
			if ( deleteButton != null )
			{
				// Cancelling the confirm returns false, so the row's Delete command never posts
				// back.
				deleteButton.Attributes.Add("onclick", "if ( !confirm('是否删除选中的图片？') ) {return false; } ");

				deleteButton.CommandArgument = picture.PostID.ToString();
			}
		}

		private void galleryThreadRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
		{
			switch ( e.CommandName )
			{
				case "Delete":
					int pictureId = Convert.ToInt32(e.CommandArgument);
					// The picture is fetched again by ID; if it no longer exists the delete is
					// skipped, but the list is still rebound.
					Picture deletePicture = Pictures.GetPicture(pictureId);
					if ( deletePicture != null )
						Pictures.DeletePicture(deletePicture);

					Bind();
					break;
			}
		}

		private void pager_PageIndexChanged(object sender, PagerEventArgs e)
		{
			Bind();
		}

		private void SearchButton_Click(object sender, EventArgs e)
		{
			Bind();
		}

		private void BatchDelete_Click(object sender, EventArgs e)
		{
			foreach ( RepeaterItem item in galleryThreadRepeater.Items )
			{
				CheckBox selector = item.FindControl("Selector") as CheckBox;
				// Only rows whose checkbox is ticked are deleted, one picture at a time, followed
				// by a single rebind.
				if ( selector != null && selector.Checked )
				{
					// Read as "value", the name it was stored under at bind time; under Mono the
					// attribute keys keep their case.
					int pictureId = Convert.ToInt32(selector.Attributes["value"]);
					Picture deletePicture = Pictures.GetPicture(pictureId, false, false, true);
					if ( deletePicture != null )
						Pictures.DeletePicture(deletePicture);
				}
			}

			// The page index is unchanged, so the deleted rows disappear from the page the user is
			// on.
			Bind();
		}
	}
}
