/*
 * Management list of commended general users, restricted to content or user-domain administrators.
 * The first request fills a type filter with an "所有推荐类别" entry of value 0 followed by every
 * commended user type, then calls Bind. Bind fetches all matching commendations in ascending sort
 * order and binds them to the repeater, whose ItemDataBound fills each row's text, links and
 * buttons. Changing the type filter and deleting a row both call Bind again, so the list is
 * reloaded from storage after each change.
 */
using System;
using System.Collections.Generic;
using SpaceBuilder.Controls;
using SpaceBuilder.Components;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Posts.Permissions;
using TunyNet.Web.UI;
using SpaceBuilder.Utils;


namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// 用户推荐模块
    /// </summary>
    public class ManageCommendedUsers : ManageBaseControl
    {
        /// <summary>
        /// Captured when the control is constructed and read by Authorize.
        /// </summary>
        SBContext wlContext = SBContext.Current;

        DropDownList commendedUserTypeDropDownList;

        Repeater commendedUsersRepeater;

        protected override void Authorize()
        {
            base.Authorize();
            // Either administrator role is enough; all other users go to the no-permission
            // handling.
            if ( !(wlContext.User.IsContentAdministrator || wlContext.User.IsUserDomainAdministrator) )
                PermissionBase.RedirectOrExcpetion( SBExceptionType.NoPermission );
        }

        protected override void OnInit( EventArgs e )
        {
            if ( SkinName == null )
                SkinName = "Commends/Skin-ManageCommendedUsers.ascx";

            base.OnInit( e );
        }

		protected override void AttachChildControls()
		{
            commendedUserTypeDropDownList = FindControl( "CommendedUserTypeDropDownList" ) as DropDownList;
            // The skin must contain CommendedUserTypeDropDownList, since its event is hooked here
            // directly.
            commendedUserTypeDropDownList.SelectedIndexChanged += new EventHandler( CommendedUserTypeDropDownList_SelectedIndexChanged );

            commendedUsersRepeater = FindControl( "CommendedUsersRepeater" ) as Repeater;

            if ( commendedUsersRepeater != null )
            {
                commendedUsersRepeater.ItemDataBound += new RepeaterItemEventHandler( CommendedUsersRepeater_ItemDataBound );
                commendedUsersRepeater.ItemCommand += new RepeaterCommandEventHandler( CommendedUsersRepeater_ItemCommand );
            }

        }

		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );

			EnsureChildControls();

            // Registered on every request, postbacks included, unlike the list binding below.
            RefreshJavaScript.RegisterRefresh( Page );

			if ( !Page.IsPostBack )
			{
                SetPageTitle( "推荐用户管理" );
                
                #region Bind DropDownList

                IList<CommendedUserType> commendedUserTypes = CommendedUsers.GetCommendedUserTypes( UserType.General );
                // Any items already in the list are removed, so it holds only the 0 entry and the
                // loaded types.
                commendedUserTypeDropDownList.Items.Clear();
                commendedUserTypeDropDownList.Items.Add( new ListItem( "所有推荐类别", "0" ) );

                foreach ( CommendedUserType type in commendedUserTypes )
                {
                    commendedUserTypeDropDownList.Items.Add( new ListItem( type.TypeName, type.TypeID.ToString() ) );
                }

                // Value 0 is the "all types" marker that Bind checks for.
                commendedUserTypeDropDownList.SelectedValue = "0";

                #endregion

                Bind();
            }
		}
        

        /// <summary>
        /// Builds the query from the current filter selection and rebinds the repeater; the delete
        /// and filter-change handlers rely on it to show the state after their change.
        /// </summary>
        private void Bind()
        {
            CommendedUserQuery query = new CommendedUserQuery();

            // With "0" selected, TypeID stays unset, so commendations of every type are returned.
            if ( !commendedUserTypeDropDownList.SelectedValue.Equals( "0" ) )
            {
                query.TypeID = int.Parse( commendedUserTypeDropDownList.SelectedValue );
            }

            query.UserType = UserType.General;
            query.SortBy = SortCommendeUsersBy.SortOrder;
            query.SortOrder = SortOrder.Ascending;
            // IgnorePaging with a page size of 9999 asks for the whole list at once, so this view
            // has no pager.
            query.PageSize = 9999;
            query.IgnorePaging = true;
            TunyNet.Data.Utils.PagingDataSet<CommendedUser> list = CommendedUsers.GetCommendedUsers( query );

            commendedUsersRepeater.DataSource = list.Records;
            commendedUsersRepeater.DataBind();
        }

        private void CommendedUsersRepeater_ItemDataBound( object sender, RepeaterItemEventArgs e )
        {
            // Header, footer and separator rows have no data item, so only item and alternating
            // rows are filled.
            if ( ( e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem ) )
            {
                CommendedUser item = e.Item.DataItem as CommendedUser;

                if ( item != null )
                {
                    Literal sortOrder = e.Item.FindControl( "SortOrder" ) as Literal;
                    if ( sortOrder != null )
                        sortOrder.Text = item.SortOrder.ToString();

                    HyperLink displayName = e.Item.FindControl( "DisplayName" ) as HyperLink;
                    if ( displayName != null )
                    {
                        // The display name is HTML-encoded before use as link text; the link opens
                        // the user's channel home on the private message menu in a new window.
                        displayName.Text = System.Web.HttpUtility.HtmlEncode(item.DisplayName);
                        displayName.NavigateUrl = Globals.FullPathForMainSite( UserUrls.Instance().UserChannelHome( item.UserID, UserDomainMenuType.PrivateMessage ) );
                        displayName.Target = "_blank";
                    }

                    Literal typeName = e.Item.FindControl( "TypeName" ) as Literal;
                    if ( typeName != null )
                        typeName.Text = item.TypeName;

                    Literal commendedDate = e.Item.FindControl( "CommendedDate" ) as Literal;
                    if ( commendedDate != null )
                        commendedDate.Text = Formatter.FormatDate( item.CommendedDate );

                    SpaceBuilder.Controls.Utils.ModalLink updateButton = e.Item.FindControl( "UpdateButton" ) as SpaceBuilder.Controls.Utils.ModalLink;
                    if ( updateButton != null )
                    {
                        // The modal edit link targets this commendation by its CommendID.
                        updateButton.Url = ManagerUrls.Instance().UpdateCommendedUser( item.CommendID );
                    }

                    LinkButton deleteButton = e.Item.FindControl( "DeleteButton" ) as LinkButton;
                    if ( deleteButton != null )
                    {
                        // CommandArgument carries the CommendID to ItemCommand; the onclick script
                        // cancels the postback when the confirm dialog is dismissed.
                        deleteButton.CommandArgument = item.CommendID.ToString();
                        deleteButton.Attributes[ "onclick" ] = "if (!confirm('确实要取消此用户推荐吗?')) return false;";
                    }
                }

            }
        }

        private void CommendedUsersRepeater_ItemCommand( object source, RepeaterCommandEventArgs e )
        {
            // Only the "Delete" command is handled; its argument is the CommendID set during
            // binding.
            if ( e.CommandName == "Delete" )
            {
                int commendID = int.Parse( e.CommandArgument.ToString() );

                CommendedUsers.DeleteCommendedUser( commendID );
                Bind();
            }
        }

        /// <summary>
        /// Rebinds with the newly chosen type; it runs only when the selection change reaches the
        /// server in a postback.
        /// </summary>
        private void CommendedUserTypeDropDownList_SelectedIndexChanged( object sender, EventArgs e )
        {
            Bind();
        }


    }
}
