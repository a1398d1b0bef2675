/*
 * Admin control for the user rank table. OnInit picks the skin, Authorize limits the page to
 * member administrators, and OnLoad builds the child controls and binds every rank from
 * UserRanks.GetAllUserRanks on first load. ItemDataBound fills the header with ten rank-type names
 * from site settings and fills each row with the point range, ten titles, an edit link and a
 * delete button. Deleting runs through ItemCommand and ends with a redirect. Resetting
 * recalculates all users' ranks and then rebinds in the same response.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using SpaceBuilder.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Posts;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Forums;
using SpaceBuilder.Forums.Components;

namespace SpaceBuilder.Web.Manage.Controls
{
	/// <summary>
	/// Admin page that lists user ranks with their point ranges and ten per-type titles, and
	/// deletes or recalculates them.
	/// </summary>
	public class ManageUserRanks : ManageBaseControl
	{
		/// <summary>
		/// Captured in OnInit and used only by the delete handler to redirect.
		/// </summary>
		private SBContext wlContext;
		
		/// <summary>
		/// Set in AttachChildControls; BindData uses it without a null check, so the skin must
		/// contain a UserRankRepeater.
		/// </summary>
		private Repeater userRankRepeater;
		
		/// <summary>
		/// Optional in the skin; the reset handler checks it before writing a message.
		/// </summary>
		private StatusMessage statusMessage;
		
		private ModalLink createButton;
		
		private LinkButton reSetRanksButton;
		
		protected override void OnInit(EventArgs e)
		{
			// A SkinName already set by the page is kept; only a null name falls back to the
			// default rank skin.
			if (this.SkinName == null) this.SkinName = "Users/Skin-ManageUserRanks.ascx";
			
			wlContext = SBContext.Current;
			
			base.OnInit(e);
		}

        protected override void Authorize()
        {
            // The base checks run first, then the member-administrator check.
            base.Authorize();

            // Only member administrators may open the page; everyone else is sent to the
            // access-denied handling.
            if (!SpaceBuilder.Components.SBContext.Current.User.IsMemberAdministrator) SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.AccessDenied);
        }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// Registered on every load so that modal edit dialogs can refresh this page.
			RefreshJavaScript.RegisterRefresh(this.Page);
			
			// This triggers AttachChildControls, which finds the repeater and wires its events
			// before BindData needs them.
			this.EnsureChildControls();
			
			// On postback the rows are restored from ViewState, which lets their Delete commands
			// still raise ItemCommand.
			if (!this.Page.IsPostBack)
                BindData();
				
			// The title is set on postbacks too, not only on first load.
			SetPageTitle("站点用户等级管理");
		}


		
		private void BindData()
		{
			// Only the collection's values are bound, and rows follow the order in which that
			// collection enumerates them.
			userRankRepeater.DataSource = UserRanks.GetAllUserRanks().Values;
            userRankRepeater.DataBind(); 
		}
		
		
		protected override void AttachChildControls()
		{
			// Both controls are optional; each use below checks for null first.
			createButton = this.FindControl( "CreateButton" ) as ModalLink;
            statusMessage = this.FindControl("StatusMessage") as StatusMessage;
			
			if( createButton != null )
			{
				// Rank -1 opens the edit dialog for a new rank.
				createButton.Url = ManagerUrls.Instance().EditUserRank(-1);
			}
			
            userRankRepeater = this.FindControl("UserRankRepeater") as Repeater;
            
            if (userRankRepeater != null)
            {
                // ItemCommand handles the Delete buttons; ItemDataBound fills the header and the
                // rank rows.
                userRankRepeater.ItemCommand += new RepeaterCommandEventHandler(UserRankRepeater_ItemCommand);
                userRankRepeater.ItemDataBound += new RepeaterItemEventHandler(userRankRepeater_ItemDataBound);
            }
			
            reSetRanksButton = this.FindControl("ReSetRanksButton") as LinkButton;
			
			if( reSetRanksButton != null )
			{
                // The browser confirmation returns false on cancel, which stops the postback and
                // the reset.
                reSetRanksButton.Attributes["onclick"] = "if ( !confirm('确认要重新设置所有用户级别吗？') ) {return false; } ";
				// Click is only raised when the confirm dialog above lets the postback go through.
				reSetRanksButton.Click += new EventHandler(reSetRanksButton_Click);
			}
		}

        /// <summary>
        /// Recalculates every user's rank from the current rank table, then rebinds to show the
        /// result.
        /// </summary>
        void reSetRanksButton_Click(object sender, EventArgs e)
        {
            //更新所有用户等级
            UserRanks.ResetRankOfAllUser();

            // The message only appears when the skin provides a StatusMessage control.
            if (statusMessage != null)
            {
                statusMessage.Text = "重新设置所有用户级别操作成功！";
                statusMessage.MessageType = StatusMessageType.Success;
                statusMessage.Visible = true;
            }

            // The list is rebound in the same response, so the recalculated ranks and the success
            // message show together.
            this.BindData();
        }

        void userRankRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header rows are handled inside this branch; footers and separators reach the return
            // without changes.
            if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem)
			{
                // The header row gets the ten rank-type names from site settings;
                // NameOfUserRankTypes must have at least ten entries or indexing throws.
                if (e.Item.ItemType == ListItemType.Header)
                {
                    Literal RankTitle1 = e.Item.FindControl("RankTitle1") as Literal;
                    Literal RankTitle2 = e.Item.FindControl("RankTitle2") as Literal;
                    Literal RankTitle3 = e.Item.FindControl("RankTitle3") as Literal;
                    Literal RankTitle4 = e.Item.FindControl("RankTitle4") as Literal;
                    Literal RankTitle5 = e.Item.FindControl("RankTitle5") as Literal;
                    Literal RankTitle6 = e.Item.FindControl("RankTitle6") as Literal;
                    Literal RankTitle7 = e.Item.FindControl("RankTitle7") as Literal;
                    Literal RankTitle8 = e.Item.FindControl("RankTitle8") as Literal;
                    Literal RankTitle9 = e.Item.FindControl("RankTitle9") as Literal;
                    Literal RankTitle10 = e.Item.FindControl("RankTitle10") as Literal;

                    // Settings are read once, when the header row is bound.
                    SiteSettings ss = SpaceBuilder.Configuration.SiteSettingsManager.GetSiteSettings();

                    // A slot is filled only when both the name and the literal exist; otherwise
                    // the skin's own header text stays.
                    if (ss.NameOfUserRankTypes[0] != null && RankTitle1 != null)
                        RankTitle1.Text = ss.NameOfUserRankTypes[0];
                    if (ss.NameOfUserRankTypes[1] != null && RankTitle2 != null)
                        RankTitle2.Text = ss.NameOfUserRankTypes[1];
                    if (ss.NameOfUserRankTypes[2] != null && RankTitle3 != null)
                        RankTitle3.Text = ss.NameOfUserRankTypes[2];
                    if (ss.NameOfUserRankTypes[3] != null && RankTitle4 != null)
                        RankTitle4.Text = ss.NameOfUserRankTypes[3];
                    if (ss.NameOfUserRankTypes[4] != null && RankTitle5 != null)
                        RankTitle5.Text = ss.NameOfUserRankTypes[4];
                    if (ss.NameOfUserRankTypes[5] != null && RankTitle6 != null)
                        RankTitle6.Text = ss.NameOfUserRankTypes[5];
                    if (ss.NameOfUserRankTypes[6] != null && RankTitle7 != null)
                        RankTitle7.Text = ss.NameOfUserRankTypes[6];
                    if (ss.NameOfUserRankTypes[7] != null && RankTitle8 != null)
                        RankTitle8.Text = ss.NameOfUserRankTypes[7];
                    if (ss.NameOfUserRankTypes[8] != null && RankTitle9 != null)
                        RankTitle9.Text = ss.NameOfUserRankTypes[8];
                    if (ss.NameOfUserRankTypes[9] != null && RankTitle10 != null)
                        RankTitle10.Text = ss.NameOfUserRankTypes[9];



                }
				return;
			}
            // A direct cast, so data items that are not UserRank throw here rather than being
            // skipped.
            UserRank ur = (UserRank)e.Item.DataItem;
            if (ur != null)
            {
                Literal Rank = e.Item.FindControl("Rank") as Literal;
				if( Rank != null )
				{
                    // The rank number gets the suffix 级, so rank 3 shows as "3级".
                    Rank.Text = ur.Rank + "级";
				}
				
				Literal PointUpper = e.Item.FindControl("PointUpper") as Literal;
				if( PointUpper != null )
				{
                    // Upper and lower point bounds are shown as plain numbers without formatting.
                    PointUpper.Text = ur.PointUpper.ToString();
				}
				
				Literal PointLower = e.Item.FindControl("PointLower") as Literal;
				if( PointLower != null )
				{
                    PointLower.Text = ur.PointLower.ToString();
				}

                // Title column N pairs with header RankTitleN, which shows
                // NameOfUserRankTypes[N-1]; column 1 therefore sits under NameOfUserRankTypes[0].
                Literal TitleOfUserRankType1 = e.Item.FindControl("TitleOfUserRankType1") as Literal;
                if (TitleOfUserRankType1 != null)
                {
                    TitleOfUserRankType1.Text = ur.TitleOfUserRankType1;
                }

                Literal TitleOfUserRankType2 = e.Item.FindControl("TitleOfUserRankType2") as Literal;
                if (TitleOfUserRankType2 != null)
                {
                    TitleOfUserRankType2.Text = ur.TitleOfUserRankType2;
                }

                Literal TitleOfUserRankType3 = e.Item.FindControl("TitleOfUserRankType3") as Literal;
                if (TitleOfUserRankType3 != null)
                {
                    TitleOfUserRankType3.Text = ur.TitleOfUserRankType3;
                }

                Literal TitleOfUserRankType4 = e.Item.FindControl("TitleOfUserRankType4") as Literal;
                if (TitleOfUserRankType4 != null)
                {
                    TitleOfUserRankType4.Text = ur.TitleOfUserRankType4;
                }

                Literal TitleOfUserRankType5 = e.Item.FindControl("TitleOfUserRankType5") as Literal;
                if (TitleOfUserRankType5 != null)
                {
                    TitleOfUserRankType5.Text = ur.TitleOfUserRankType5;
                }

                Literal TitleOfUserRankType6 = e.Item.FindControl("TitleOfUserRankType6") as Literal;
                if (TitleOfUserRankType6 != null)
                {
                    TitleOfUserRankType6.Text = ur.TitleOfUserRankType6;
                }

                Literal TitleOfUserRankType7 = e.Item.FindControl("TitleOfUserRankType7") as Literal;
                if (TitleOfUserRankType7 != null)
                {
                    TitleOfUserRankType7.Text = ur.TitleOfUserRankType7;
                }

                Literal TitleOfUserRankType8 = e.Item.FindControl("TitleOfUserRankType8") as Literal;
                if (TitleOfUserRankType8 != null)
                {
                    TitleOfUserRankType8.Text = ur.TitleOfUserRankType8;
                }

                Literal TitleOfUserRankType9 = e.Item.FindControl("TitleOfUserRankType9") as Literal;
                if (TitleOfUserRankType9 != null)
                {
                    TitleOfUserRankType9.Text = ur.TitleOfUserRankType9;
                }

                Literal TitleOfUserRankType10 = e.Item.FindControl("TitleOfUserRankType10") as Literal;
                if (TitleOfUserRankType10 != null)
                {
                    TitleOfUserRankType10.Text = ur.TitleOfUserRankType10;
                }



                ModalLink EditButton = e.Item.FindControl("EditButton") as ModalLink;
				if( EditButton != null )
				{
                    // Existing ranks are edited by rank number, where -1 means a new one.
                    EditButton.Url = ManagerUrls.Instance().EditUserRank(ur.Rank);
				}
				
				LinkButton DeleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
				if( DeleteButton != null )
				{
                    // The rank number travels back as the command argument and is parsed in
                    // UserRankRepeater_ItemCommand.
                    DeleteButton.CommandArgument = ur.Rank.ToString();
					// Same pattern as the reset button: cancelling the confirm stops the postback,
					// so nothing is deleted.
					DeleteButton.Attributes["onclick"] = "if ( !confirm('确认要删除此等级吗？') ) {return false; } ";
				}
			}
        }

		
		/// <summary>
		/// Only the Delete command changes data; any other command name just redirects. With
		/// argument "3", rank 3 is deleted, then the list reloads.
		/// </summary>
		private void UserRankRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
		{
            // Runs before the command name is checked, so every command needs a numeric argument.
            int Rank = Convert.ToInt32((string)e.CommandArgument);

			switch( e.CommandName )
			{
				case "Delete":
                    // The rank number is the one ItemDataBound stored in the button's
                    // CommandArgument.
                    UserRanks.DeleteUserRank(Rank);
					break;
			}
			
            // Redirecting after the command reloads the list from scratch and keeps a browser
            // refresh from resending the delete.
            wlContext.Context.Response.Redirect(ManagerUrls.Instance().ManageUserRanks());
		}
	}
}
