/*
 * Lists club categories, optionally capped at DisplayItemCount entries. It shows the children of
 * CategoryID when that is positive, otherwise the root categories. Bind keeps the full fetched
 * list in playCountCategories and puts the shown subset in categories, so the footer can add a
 * More link when entries were cut off. Each category links to its club listing, using the sort
 * order from the SortBy query value when that is positive and from the SortBy property otherwise.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Clubs.Components;
using System.Collections.Generic;

namespace SpaceBuilder.Clubs.Controls
{
	public class ThirdLevelClubCategoryList : TemplatedWebControl
	{
		private SBContext wlContext;

		/// <summary>
		/// Receives the first DisplayItemCount entries when the list is truncated; otherwise it is
		/// replaced by the full fetched list.
		/// </summary>
		private IList<ClubCategory> categories = new List<ClubCategory>();
		/// <summary>
		/// -1 means no parent was set, so the root categories are listed.
		/// </summary>
		int categoryID = -1;
		/// <summary>
		/// Zero or a negative value means no cap.
		/// </summary>
		int displayItemCount = -1;
		SortClubsBy sortBy = SortClubsBy.MemberCount;

		private IList<ClubCategory> playCountCategories;

		private Repeater thirdLevelClubCategoryList;


		protected override void OnInit(EventArgs e)
		{
			if ( this.SkinName == null )
				this.ExternalSkinFileName = "Clubs/Skin-ThirdLevelClubCategoryList.ascx";
			else
				this.ExternalSkinFileName = this.SkinName;

			this.wlContext = SBContext.Current;

			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			
			EnsureChildControls();

			// Only a positive query value overrides the property, so 0 or a missing value keeps
			// MemberCount or whatever was set on the control. This is read on every request,
			// postbacks included.
			if ( this.wlContext.GetIntFromQueryString( "SortBy" , 0 ) > 0 )
			{
				this.sortBy = ( SortClubsBy )this.wlContext.GetIntFromQueryString( "SortBy" , 0 );
			}

			if ( !this.Page.IsPostBack )
				Bind();
		}

		protected override void AttachChildControls()
		{
			this.thirdLevelClubCategoryList = this.FindControl( "ThirdLevelClubCategoryList" ) as Repeater;

			this.thirdLevelClubCategoryList.ItemDataBound += new RepeaterItemEventHandler( thirdLevelClubCategoryList_ItemDataBound );
		}

		private void Bind()
		{
			if ( this.categoryID > 0 )
			{
				this.playCountCategories = ClubCategories.GetChildCategories( this.categoryID ) ;

				// Example: with DisplayItemCount 5 and 8 child categories, the first 5 are copied;
				// with 5 or fewer categories, or with no cap, the whole list is used.
				if ( this.displayItemCount > 0 && this.playCountCategories.Count > this.displayItemCount )
				{
					for ( int i = 0 ; i < this.displayItemCount ; i++ )
					{
						this.categories.Add( this.playCountCategories[ i ] );
					}
				}
				else
				{
					this.categories = this.playCountCategories;
				}
			}
			else
			{
				this.playCountCategories = ClubCategories.GetRootCategories() ;

				if ( this.displayItemCount > 0 && this.playCountCategories.Count > this.displayItemCount )
				{
					for ( int i = 0 ; i < this.displayItemCount ; i++ )
					{
						this.categories.Add( this.playCountCategories[ i ] );
					}
				}
				else
				{
					this.categories = this.playCountCategories;
				}
			}

			// With no categories the repeater is not bound, so it renders no rows and no footer.
			if ( this.categories != null && this.categories.Count > 0 )
			{
				this.thirdLevelClubCategoryList.DataSource = this.categories;
				this.thirdLevelClubCategoryList.DataBind();
			}
		}

		private void thirdLevelClubCategoryList_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if ( e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem )
			{
				ClubCategory category = (ClubCategory)e.Item.DataItem;

				if ( category != null )
				{
					HyperLink CategoryName = e.Item.FindControl( "CategoryName" ) as HyperLink;
					if ( CategoryName != null )
					{
						CategoryName.Text = category.CategoryName ;
						CategoryName.ToolTip = String.Format( "查看类别“{0}”下的所有圈子" , category.CategoryName );
						// The current sort order goes into the URL, so the category page keeps the
						// same ordering.
						CategoryName.NavigateUrl = ChannelUrls.Instance().ClubShowCategory( category.CategoryID , Convert.ToInt32( this.sortBy ) );
					}

					Literal ClubCount = e.Item.FindControl( "ClubCount" ) as Literal;

					if ( ClubCount != null )
					{
						// The displayed count is CumulateClubCount rather than a direct club
						// count.
						ClubCount.Text = category.CumulateClubCount.ToString() ;
					}
				}
			}

			if ( e.Item.ItemType == ListItemType.Footer )
			{
				// This repeats the truncation test from Bind, so More appears exactly when entries
				// were left out.
				if ( this.displayItemCount > 0 && this.playCountCategories.Count > this.displayItemCount )
				{
					HyperLink More = e.Item.FindControl( "More" ) as HyperLink;

					if ( More != null )
					{
						More.Visible = true;
						More.NavigateUrl = ChannelUrls.Instance().ClubCategories();
						More.ToolTip = "查看更多类别";
					}
				}
			}
		}

		/// <summary>
		/// 获取或设置父分类ID
		/// </summary>
		public int CategoryID
		{
			get { return categoryID; }

			set { this.categoryID = value; }
		}

		/// <summary>
		/// 获取或设置显示条数
		/// </summary>
		public int DisplayItemCount
		{
			get { return displayItemCount; }

			set { this.displayItemCount = value; }
		}
    
		public SortClubsBy SortBy
		{
			get { return sortBy; }

			set { sortBy = value; }
		}
	}
}
