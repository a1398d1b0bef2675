/*
 * Edits or adds a link category for the current club, and only the club owner may use it. The
 * CategoryID query value picks the mode. A positive ID loads that category into the form and shows
 * the sort-order row. Zero or a missing value starts an empty add form with that row hidden. On
 * save the same query value decides between update and create, and the browser is then redirected
 * to the club's category management page.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Utils;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Posts.Configuration;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Clubs.Controls
{
	public class EditClubLinkCategory : ClubAdminControl
	{
		private SBContext wlContext;
		private Literal pageTitle ;
		private Button  saveButton;

		private TextBox categoryName;
		private TextBox description;
		private TextBox sortorder;
		private HtmlTableRow  trsortorder;

		protected override void Authorize(Club club)
		{
			base.Authorize(club);

			// The owner check runs after the base club authorization; a non-owner is passed to
			// RedirectOrExcpetion with NoPermissionToDisplayClub.
			if ( ! ClubMembers.IsClubOwner( SBContext.Current.User , club.ClubID ) )
				PermissionBase.RedirectOrExcpetion( SBExceptionType.NoPermissionToDisplayClub );
		}

		protected override void OnInit(EventArgs e)
		{
			if ( this.SkinName == null )
				this.SkinName = "Admin/Skin-EditClubLinkCategory.ascx";
			this.wlContext = SBContext.Current;
			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			
			EnsureChildControls();
			// Fields are filled only on the first load, so values posted back reach
			// SaveButton_Click unchanged.
			if ( !Page.IsPostBack )
				DataBind();

			this.SetPageTitle( "链接类别" );

		}
		public override void DataBind()
		{
			base.DataBind();
			BindData();
		}

		protected override void AttachChildControls()
		{
			this.pageTitle = this.FindControl("PageTitle") as Literal;
			this.categoryName = this.FindControl("categoryName") as TextBox;
			this.description = this.FindControl("Description") as TextBox;
			this.sortorder = this.FindControl("SortOrder") as TextBox;
			this.trsortorder = this.FindControl("TRSortOrder") as HtmlTableRow;
			

			this.saveButton   = this.FindControl("SaveButton"  ) as Button;
			this.saveButton.Click += new EventHandler( SaveButton_Click );
		}

		private void BindData()
		{
			int linkCategoryID = this.wlContext.GetIntFromQueryString( "CategoryID" , 0 );
			if ( linkCategoryID > 0  )
			{
				this.pageTitle.Text = "修改链接类别";	
				this.saveButton.Text = "修改";

				// Both the category ID and the current club ID go to the lookup; when it yields
				// null the text boxes stay empty.
				ClubLinkCategory linkCategory = ClubLinkCategories.GetClubLinkCategoryByClubID( linkCategoryID , CurrentClub.ClubID );

				if ( linkCategory != null )
				{
					this.categoryName.Text = linkCategory .CategoryName;
					this.description.Text = linkCategory.Description;
					this.sortorder.Text = Convert.ToString( linkCategory.SortOrder );
					this.trsortorder.Visible = true;
				}
			}
			else
			{
				this.pageTitle.Text = "增加链接类别";
				this.saveButton.Text = "增加";
				this.trsortorder.Visible = false;
				return;
			}


		}

		protected void SaveButton_Click(object sender, EventArgs e)
		{
			// The mode is read again from the query string rather than from stored state, so it
			// matches what BindData showed.
			int linkCategoryID = this.wlContext.GetIntFromQueryString( "CategoryID" , 0 );

			ClubLinkCategory newCategory = new ClubLinkCategory();
			
			newCategory.CategoryName = this.categoryName.Text;
			newCategory.Description = this.description.Text;			
			
			if ( linkCategoryID > 0 )
			{
				// An update takes the ID from the query string and the club from CurrentClub; a
				// create sets ClubID on the entity instead.
				newCategory.CategoryID = linkCategoryID ;
				newCategory.SortOrder = Convert.ToInt32( this.sortorder.Text );
				ClubLinkCategories.UpdateCategory( newCategory , CurrentClub .ClubID );
			}
			else
			{
				newCategory.ClubID = CurrentClub  .ClubID;
				newCategory.SortOrder = Convert.ToInt32( this.sortorder.Text );
				ClubLinkCategories.CreateClubLinkCategory( newCategory );
			}

			// Passing true to Redirect ends the response, so nothing runs after this call.
			this.Context.Response.Redirect( ClubUrls.Instance().ManageClubLinkCategories( this.CurrentClubDomainName ) , true );
		}
	}
}
