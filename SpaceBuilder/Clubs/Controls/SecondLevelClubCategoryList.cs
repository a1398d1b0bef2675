/*
 * Lists club categories one level at a time: the children of CategoryID when it is set, otherwise
 * the root categories. Each entry shows a name link, a cumulative club count and a nested
 * ThirdLevelClubCategoryList for its own children. The whole control is hidden when the configured
 * category depth is below 2. A SortBy value from the query string overrides the property and is
 * carried into every category link. When DisplayItemCount cuts the list short, the footer shows a
 * More link to the full category page.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Clubs.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Utils;


namespace SpaceBuilder.Clubs.Controls
{
	public class SecondLevelClubCategoryList : TemplatedWebControl
	{
		private IList<ClubCategory> categories = new List<ClubCategory>();
		/// <summary>
		/// SBContext.
		/// </summary>
		/// <remarks></remarks>
		private SBContext wlContext = null;

		/// <summary>
		/// 深度
		/// </summary>
		private int depth = Configuration.ClubDomainConfiguration.Instance().CategoryDepth;
		private int categoryID = -1;
		private int displayItemCount = -1;
		private SortClubsBy sortBy = SortClubsBy.Hot;
		/// <summary>
		/// Holds the full list fetched in Bind, before any cut; the footer compares its count with
		/// DisplayItemCount to decide whether to show More.
		/// </summary>
		IList<ClubCategory> playCountCategories = null;

		private Repeater secondLevelClubCategoryList;

		/// <summary>
		/// Raises the <see cref="Init"/> event.
		/// </summary>
		/// <remarks></remarks>
		protected override void OnInit(EventArgs e)
		{
			//Default skin
			if (this.SkinName == null)
				this.ExternalSkinFileName = "Clubs/Skin-SecondLevelClubCategoryList.ascx";
			else
				this.ExternalSkinFileName = this.SkinName;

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
			// With fewer than two configured levels there is no second level to show, so the
			// control hides itself and skips loading and binding.
			if (depth < 2)
			{
				this.Visible = false;
				return;
			}
			base.OnLoad(e);
			EnsureChildControls();

			// Only a positive SortBy in the query string replaces the property value; 0 or a
			// missing key keeps it.
			if (wlContext.GetIntFromQueryString("SortBy", 0) > 0)
			{
				sortBy = (SortClubsBy)wlContext.GetIntFromQueryString("SortBy", 0);
			}

			if (!Page.IsPostBack)
				Bind();
		}

		protected override void AttachChildControls()
		{

			secondLevelClubCategoryList = this.FindControl("SecondLevelClubCategoryList") as Repeater;

			secondLevelClubCategoryList.ItemDataBound += new RepeaterItemEventHandler(secondLevelClubCategoryList_ItemDataBound);

		}


		private void Bind()
		{
			int i;
			if (categoryID > 0)
			{
				playCountCategories = ClubCategories.GetChildCategories(categoryID);
				// When the list is longer than DisplayItemCount, only the first that many items
				// are copied into categories. For example, 12 children with a count of 8 copy
				// items 0 to 7. Otherwise categories becomes the fetched list itself.
				if (displayItemCount > 0 && playCountCategories.Count > displayItemCount)
				{
					for (i = 0; i < displayItemCount; i++)
					{
						categories.Add(playCountCategories[i]);
					}
				}
				else
				{
					categories = playCountCategories;
				}
			}
			else
			{
				playCountCategories = ClubCategories.GetRootCategories();
				if (displayItemCount > 0 && playCountCategories.Count > displayItemCount)
				{
					for (i = 0; i < displayItemCount; i++)
					{
						categories.Add(playCountCategories[i]);
					}
				}
				else
				{
					categories = playCountCategories;
				}
			}
			// The repeater is bound only when there is something to show, so with no categories
			// its footer is never rendered.
			if (categories != null && categories.Count > 0)
			{
				secondLevelClubCategoryList.DataSource = categories;
				secondLevelClubCategoryList.DataBind();
			}
		}
		void secondLevelClubCategoryList_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				ClubCategory category = (ClubCategory)e.Item.DataItem;
				if (category != null)
				{
					HyperLink categoryName = e.Item.FindControl("CategoryName") as HyperLink;
					if (categoryName != null)
					{
						categoryName.Text = HttpUtility.HtmlEncode(category.CategoryName);
						categoryName.ToolTip = string.Format("查看类别“{0}”下的所有圈子", category.CategoryName);
						// The sort order is passed as its int value so the category page keeps the
						// same order.
						categoryName.NavigateUrl = ChannelUrls.Instance().ClubShowCategory(category.CategoryID, (int)sortBy);
					}

					Literal clubCount = e.Item.FindControl("ClubCount") as Literal;
					if (clubCount != null)
					{
						clubCount.Text = category.CumulateClubCount.ToString();
					}

					ThirdLevelClubCategoryList childCategories = e.Item.FindControl("ChildCategories") as ThirdLevelClubCategoryList;
					if (childCategories != null)
					{
						childCategories.CategoryID = category.CategoryID;
						// A limited list also limits each nested list, to five child categories.
						if(this.displayItemCount>0)
						{
							childCategories.DisplayItemCount = 5;
						}
					}
				}

			}

			if (e.Item.ItemType == ListItemType.Footer)
			{

				if (displayItemCount > 0 && playCountCategories.Count > displayItemCount)
				{
					HyperLink more = e.Item.FindControl("More") as HyperLink;
					if (more != null)
					{
						more.Visible = true;
						more.NavigateUrl = ChannelUrls.Instance().ClubCategories();
						more.ToolTip = "查看更多类别";
					}
				}
			}
		}

		//之下是属性。。。


		/// <summary>
		/// 需要显示的圈子类别
		/// </summary>
		public int CategoryID
		{
			get { return categoryID; }
			set { categoryID = value; }
		}

		/// <summary>
		/// Display Item Count
		/// </summary>
		public int DisplayItemCount
		{
			get { return displayItemCount; }
			set { displayItemCount = value; }
		}

		/// <summary>
		/// 输出顺序 
		/// </summary>
		public SortClubsBy SortBy
		{
			get { return sortBy; }
			set { sortBy = value; }
		}

	}
}
