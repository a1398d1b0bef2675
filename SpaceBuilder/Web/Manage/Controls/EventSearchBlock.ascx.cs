/*
 * Event search form for the management area, shown only to event administrators. On the first
 * request it fills the secrecy, status and sort lists. It then reads an EventQuery from the
 * current query string and preselects the matching controls, so a results page can be refined.
 * Clicking search reads the controls back into a new EventQuery and redirects to the event search
 * results URL with that query written into the query string, so the form keeps no search state
 * between requests.
 */
using System;
using SpaceBuilder.Controls;
using SpaceBuilder.Components;
using SpaceBuilder.Events.Controls;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Events.Components;

namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// 活动搜索模块
    /// </summary>
    public class EventSearchBlock : ManageBaseControl
    {
        SBContext wlContext;

        TextBox eventName;
        AjaxAreaDropDownList ajaxAreaList;
        EventCategoryDropDownList eventCategory;
        DropDownList secrecyType;
        DropDownList status;
        DropDownList sortBy;
        SortOrderDropDownList sortOrder;
        LinkButton searchButton;


        #region Authorize
        /// <summary>
        /// Runs the base check first, then sends anyone who is not an event administrator to the
        /// no-permission handling.
        /// </summary>
        protected override void Authorize()
        {
            base.Authorize();
            if ( !SBContext.Current.User.IsEventAdministrator )
                PermissionBase.RedirectOrExcpetion( SBExceptionType.NoPermission );
        }

        #endregion

        protected override void OnInit( EventArgs e )
        {
            // A skin set from markup wins; the default skin path is used only when none was given.
            if ( SkinName == null )
                SkinName = "Events/Skin-EventSearchBlock.ascx";

            wlContext = SBContext.Current;
            base.OnInit( e );
        }

        /// <summary>
        /// Looks up the skin's child controls by ID; the skin must supply SearchButton, because its
        /// Click handler is wired here directly.
        /// </summary>
        protected override void AttachChildControls()
        {
            eventName = FindControl( "EventName" ) as TextBox;
            ajaxAreaList = FindControl( "AjaxAreaList" ) as AjaxAreaDropDownList;
            eventCategory = FindControl( "EventCategory" ) as EventCategoryDropDownList;
            secrecyType = FindControl( "SecrecyType" ) as DropDownList;
            status = FindControl( "Status" ) as DropDownList;
            sortBy = FindControl( "SortBy" ) as DropDownList;
            sortOrder = FindControl( "SortOrder" ) as SortOrderDropDownList;
            searchButton = FindControl( "SearchButton" ) as LinkButton;

            searchButton.Click += new EventHandler( SearchButton_Click );
        }

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            EnsureChildControls();

            // List items are added only on the first request; on postback they come back from view
            // state, and adding them again would duplicate them.
            if ( !Page.IsPostBack )
            {
                // -1 is the "all" entry for both secrecy and status; it is written into the query
                // unchanged on search and skipped when preselecting.
                secrecyType.Items.Add( new ListItem( "所有", ( -1 ).ToString() ) );
                secrecyType.Items.Add( new ListItem( "公开", ( (int)SecrecyType.Public ).ToString() ) );
                secrecyType.Items.Add( new ListItem( "私有", ( (int)SecrecyType.Private ).ToString() ) );
                secrecyType.Items.Add( new ListItem( "半公开", ( (int)SecrecyType.Shared ).ToString() ) );
                secrecyType.Items.Add( new ListItem( "圈子活动", ( (int)SecrecyType.AllGroupMembers ).ToString() ) );

                status.Items.Add( new ListItem( "所有状态", ( -1 ).ToString() ) );
                status.Items.Add( new ListItem( "进行中", ( (int)EventStatus.Ongoing ).ToString() ) );
                status.Items.Add( new ListItem( "已结束", ( (int)EventStatus.Finished ).ToString() ) );
                status.Items.Add( new ListItem( "已取消", ( (int)EventStatus.Cancel ).ToString() ) );

                sortBy.Items.Add( new ListItem( "最后更新日期", ((int)SortEventsBy.DateLastUpdated).ToString() ) );
                sortBy.Items.Add( new ListItem( "活动成员数", ( (int)SortEventsBy.Attends ).ToString() ) );

                EventQuery query = new EventQuery();
                query.ConvertFromQueryString();

                eventName.Text = query.EventNameFilter;

                // Zero or negative area and category IDs leave those lists at their default
                // selection.
                if ( query.AreaID > 0 )
                    ajaxAreaList.SelectedValue = query.AreaID;

                if ( query.CategoryID > 0 )
                    eventCategory.SelectedValue = query.CategoryID.ToString();

                if ( (int)query.SecrecyType != -1 )
                {
                    // FindByValue returns null for a value not among the items, so an unknown
                    // secrecy type leaves the first item ("所有") selected.
                    ListItem li = secrecyType.Items.FindByValue( ( (int)query.SecrecyType ).ToString() );

                    if ( li != null )
                        li.Selected = true;
                }

                if ( (int)query.Status != -1 )
                {
                    ListItem li = status.Items.FindByValue( ( (int)query.Status ).ToString() );
                    if ( li != null )
                        li.Selected = true;
                }

                // The sort field is matched the same way but without a -1 guard, since the sort
                // list has no "all" entry.
                ListItem l = sortBy.Items.FindByValue( ( (int)query.SortBy ).ToString() );

                if ( l != null )
                    l.Selected = true;

                sortOrder.SelectedValue = query.SortOrder;

            }
        }

        /// <summary>
        /// Rebuilds the whole query from the controls rather than from the current URL, so every
        /// filter on the form replaces what was in the query string.
        /// </summary>
        private void SearchButton_Click( object sender, EventArgs e )
        {
            EventQuery query = new EventQuery();
            query.EventNameFilter = eventName.Text.Trim();

            // AreaID is set only for a positive selection, leaving the query's own default
            // otherwise.
            if ( ajaxAreaList.SelectedValue > 0 )
                query.AreaID = ajaxAreaList.SelectedValue;

            query.CategoryID = int.Parse( eventCategory.SelectedValue );
            // Each list value is the enum's integer as text: choosing "已结束" posts
            // (int)EventStatus.Finished as a string, which is parsed and cast back to the enum
            // here.
            query.SecrecyType = (SecrecyType)int.Parse( secrecyType.SelectedValue );
            query.Status = (EventStatus)int.Parse( status.SelectedValue );
            query.SortBy = (SortEventsBy)int.Parse( sortBy.SelectedValue );
            query.SortOrder = sortOrder.SelectedValue;

            // Passing true ends the current response after the redirect, so nothing after this
            // runs.
            Page.Response.Redirect( ManagerUrls.Instance().EventSearchResult() + "?" + query.ConvertToQueryString(), true );
        }
    }
}
