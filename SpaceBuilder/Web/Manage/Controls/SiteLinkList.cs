/*
 * Shows the site's friendly links to a site administrator in a paged repeater, with a create
 * button and a batch delete of checked rows. OnLoad ensures the skin's controls exist and binds on
 * the first request. Page changes and deletes rebind through BindData, which reads the page index
 * from the pager. Rows are edited on a separate page reached through SiteLinkOperate. Each row's
 * checkbox carries its LinkID in a "value" attribute, which GetSelectedIDs reads back on postback
 * to build the list of links to delete.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using TunyNet.Utils;
using SpaceBuilder.Components;
using System.Collections.Generic;
using System.Collections;
using SpaceBuilder.Controls.Utils;
using TunyNet.Data.Utils;
using SpaceBuilder.Posts.Permissions;


namespace SpaceBuilder.Web.Manage.Controls
{
	/// <summary>
	/// 友情链接列表
	/// </summary>
	public class SiteLinkList : ManageBaseControl
	{
		#region 构造函数

		/// <summary>
		/// Rows per page, passed to both the query and the pager; 25 unless DisplayItemCount is
		/// set.
		/// </summary>
		private int displayItemCount = 25;

		public SiteLinkList()
		{
		}

		#endregion

		#region 属性

		public int DisplayItemCount
		{
			get { return this.displayItemCount; }
			set { this.displayItemCount = value; }
		}

		#endregion

		#region 变量

		private SBContext wlContext;
		private LinkButton createButton;
		private LinkButton deleteButton;
		private Repeater siteLinkListRepeater;
		private PostBackPager pager;
		#endregion

		#region

		protected override void Authorize()
		{
			// Only full site administrators pass after the base check; others are redirected or
			// get the no-permission exception.
			base.Authorize();
			if(!SBContext.Current.User.IsAdministrator)
				PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermissionToManageThisFunction);
		}

		#endregion

		#region 方法

		protected override void OnInit(EventArgs e)
		{
			if(this.SkinName == null)
				this.SkinName = "Others/Skin-SiteLinkList.ascx";

			this.wlContext = SBContext.Current;

			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Child controls are created here, before BindData reads the pager and repeater
			// fields.
			EnsureChildControls();

			if ( ! this.Page.IsPostBack )
			{
				this.BindData();
			}
		}

		protected override void AttachChildControls()
		{
			// Each control found here is used without a null check, so the skin must supply
			// CreateButton, DeleteButton, SiteLinkListRepeater and Pager.
			this.createButton = this.FindControl("CreateButton") as LinkButton;
			this.createButton.Click += new EventHandler(this.CreateButton_Click);

			this.deleteButton = this.FindControl("DeleteButton") as LinkButton;
			this.deleteButton.Click += new EventHandler(this.DeleteButton_Click);
			// Cancelling the confirm returns false and stops the postback, so DeleteButton_Click
			// is not raised.
			this.deleteButton.Attributes["onclick"] = "return confirm('您确定要删除选中的友情链接吗?');";

			this.siteLinkListRepeater = this.FindControl("SiteLinkListRepeater") as Repeater;
			this.siteLinkListRepeater.ItemDataBound += new RepeaterItemEventHandler(this.SiteLinkListRepeater_ItemDataBound);

			this.pager = this.FindControl("Pager") as PostBackPager;
			this.pager.PageIndexChanged += new PagerEventHandler(this.pager_PageIndexChanged);
		}
		
		private void BindData()
		{
			SiteLinkQuery query = new SiteLinkQuery();
			query.PageSize = this.displayItemCount;
			query.PageIndex = this.pager.PageIndex;

			PagingDataSet<SpaceBuilder.Components.SiteLink> PDS = SiteLinks.GetSiteLinks(query); // SiteLink alone names this namespace's control

			// Pager totals are set from the same result as the rows.
			this.pager.TotalRecords = PDS.TotalRecords;
			this.pager.PageSize = query.PageSize;

			this.siteLinkListRepeater.DataSource = PDS.Records;
			this.siteLinkListRepeater.DataBind();
		}

		private void SiteLinkListRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if ( e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem )
				return;

			SpaceBuilder.Components.SiteLink siteLink = e.Item.DataItem as SpaceBuilder.Components.SiteLink;

			if ( siteLink == null )
				return;

			CheckBox selector = e.Item.FindControl("Selector") as CheckBox;
			if ( selector != null )
			{
				// The LinkID stored here survives the postback with the control's attributes and
				// is read back by GetSelectedIDs.
				selector.Attributes["value"] = siteLink.LinkID.ToString();
			}

			HyperLink title = e.Item.FindControl("Title") as HyperLink;
			if ( title != null )
			{
				title.Text = siteLink.Title;

				title.NavigateUrl = ManagerUrls.Instance().SiteLinkOperate(siteLink.LinkID);
			}

			Literal categoryId = e.Item.FindControl("CategoryID") as Literal;
			if ( categoryId != null )
			{
				categoryId.Text = Convert.ToString(siteLink.CategoryID);
			}

			Literal categoryName = e.Item.FindControl("CategoryName") as Literal;
			if ( categoryName != null )
			{
				categoryName.Text = siteLink.CategoryName;
			}

			Literal linkType = e.Item.FindControl("LinkType") as Literal;
			if ( linkType != null )
			{
				// Link types other than text and image leave the literal's text as the skin has
				// it.
				switch ( siteLink.LinkType )
				{
					case BaseLinkType.Text:
						linkType.Text = "文字链接";
						break;
					case BaseLinkType.Image:
						linkType.Text = "图像链接";
						break;
				}
			}

			Literal sortOrder = e.Item.FindControl("SortOrder") as Literal;
			if ( sortOrder != null )
			{
				sortOrder.Text = siteLink.SortOrder.ToString();
			}

			Literal isLocked = e.Item.FindControl("IsEnabled") as Literal;
			if ( isLocked != null )
			{
				if ( siteLink.IsEnabled )
				{
					isLocked.Text = "启用";
				}
				else
				{
					isLocked.Text = "暂停";
				}
			}

			HyperLink editButton = e.Item.FindControl("EditButton") as HyperLink;
			if ( editButton != null )
			{
				editButton.NavigateUrl = ManagerUrls.Instance().SiteLinkOperate(siteLink.LinkID);
			}
		}

		protected void CreateButton_Click(object sender, EventArgs e)
		{
			// Passes 0 as the link ID, whereas rows pass their own LinkID to the same page.
			string url = ManagerUrls.Instance().SiteLinkOperate(0);
			this.Context.Response.Redirect(url, true);
		}

		protected void DeleteButton_Click(object sender, EventArgs e)
		{
			int[] linkIds = this.GetSelectedIDs();

			// With nothing ticked the array is empty, and neither the delete nor the rebind
			// happens.
			if ( linkIds.Length > 0 )
			{
				SiteLinks.DeleteLinks(linkIds);

				this.BindData();
			}
		}

		void pager_PageIndexChanged(object sender, PagerEventArgs e)
		{
			this.BindData();
		}

		protected int[] GetSelectedIDs()
		{
			// Collects the IDs of checked rows in repeater order; for example, ticked rows holding
			// 3 and 7 give {3, 7}, and no ticks give an empty array.
			ArrayList ids = new ArrayList();

			foreach ( RepeaterItem item in this.siteLinkListRepeater.Items )
			{
				CheckBox selector = item.FindControl("Selector") as CheckBox;

				if ( selector != null && selector.Checked )
				{
					int id = Convert.ToInt32(selector.Attributes["value"]);

					ids.Add(id);
				}
			}

			int[] idList = new int[ids.Count];
			ids.CopyTo(idList);

			return idList;
		}

		#endregion
	}
}
