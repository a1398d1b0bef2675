/*
 * Paged outbox of private messages for message administrators, listing the sent items stored under
 * the fixed user ID -102. BindData queries one page, sized by DisplayItemCount, at the pager's
 * current index. It binds the repeater and updates the pager's totals. Row binding stores each
 * ThreadID in the row's selector, reply and delete controls. Single delete, batch delete and page
 * changes act on those IDs and then call BindData, so the list shows the stored state after each
 * action. Initial binding happens only on the first request.
 */
using System;
using SpaceBuilder.Controls;
using SpaceBuilder.Components;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Posts.Permissions;
using TunyNet.Utils;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.PrivateMessages.Components;
using TunyNet.Data.Utils;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class MessageOutBox : ManageBaseControl
    {
        SBContext wlContext;

        LinkButton batchDeleteButton;
        Repeater messageListRepeater;
        PostBackPager pager;

        #region Authorize
        protected override void Authorize()
        {
            base.Authorize();
            if ( !SBContext.Current.User.IsMessageAdministrator )
                PermissionBase.RedirectOrExcpetion( SBExceptionType.NoPermission );
        }

        #endregion

        /// <summary>
        /// Page size for the outbox; the default of 25 is used unless another value is set on the
        /// control.
        /// </summary>
        private int displayItemCount = 25;

        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }


        protected override void OnInit( EventArgs e )
        {
            if ( SkinName == null )
                SkinName = "Messages/Skin-MessageOutBox.ascx";

            wlContext = SBContext.Current;
            base.OnInit( e );
        }

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            EnsureChildControls();

            if ( !Page.IsPostBack )
            {
                // Postbacks skip this and rely on the pager, delete and batch-delete handlers to
                // rebind after they act.
                BindData();
            }

            // Set on every request, postbacks included.
            SetPageTitle( "发件箱" );
        }

        protected override void AttachChildControls()
        {
            batchDeleteButton = FindControl( "BatchDeleteButton" ) as LinkButton;
            // BatchDeleteButton and Pager must exist in the skin, because their events are hooked
            // here directly.
            batchDeleteButton.Click += new EventHandler( BatchDeleteButton_Click );


            messageListRepeater = FindControl( "MessageListRepeater" ) as Repeater;

            pager = FindControl( "Pager" ) as PostBackPager;
            pager.PageIndexChanged += new PagerEventHandler( pager_PageIndexChanged );

            if ( messageListRepeater != null )
            {
                messageListRepeater.ItemDataBound += new RepeaterItemEventHandler( MessageListRepeater_ItemDataBound );
                messageListRepeater.ItemCommand += new RepeaterCommandEventHandler( MessageListRepeater_ItemCommand );
            }
        }

        private void BindData()
        {
            PrivateMessageOutboxItemQuery query = new PrivateMessageOutboxItemQuery();
            query.PageSize = DisplayItemCount;
            // The same -102 is passed to each delete below, so listing and deleting act on the
            // same outbox.
            query.UserID = -102;
            // Reading the pager's index makes BindData show whichever page the pager currently
            // holds, including after PageIndexChanged.
            query.PageIndex = pager.PageIndex;

            PagingDataSet<PrivateMessageOutboxItem> items = SpaceBuilder.PrivateMessages.Components.PrivateMessages.GetPrivateMessagesFromOutbox( query );

            messageListRepeater.DataSource = items.Records;
            messageListRepeater.DataBind();


            // Pager totals are updated only when a record list came back; otherwise the pager
            // keeps its previous counts.
            if ( items.Records != null )
            {
                pager.TotalRecords = items.TotalRecords;
                pager.PageSize = query.PageSize;
            }
        }


        private void MessageListRepeater_ItemDataBound( object sender, RepeaterItemEventArgs e )
        {
            if ( e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem )
            {
                PrivateMessageOutboxItem item = e.Item.DataItem as PrivateMessageOutboxItem;

                if ( item != null )
                {
                    CheckBox selector = e.Item.FindControl( "Selector" ) as CheckBox;
                    if ( selector != null )
                    {
                        // The ThreadID is kept in the checkbox's value attribute so
                        // BatchDeleteButton_Click can read it back on postback.
                        selector.Attributes[ "value" ] = item.ThreadID.ToString();
                    }

                    HyperLink receiver = e.Item.FindControl( "Receiver" ) as HyperLink;

                    if ( receiver != null )
                    {
                        receiver.Text = item.Receiver;

                        // Receivers without a positive user ID are shown as plain text, with no
                        // link or avatar.
                        if ( item.ReceiverUserID > 0 )
                        {
                            receiver.NavigateUrl = UserUrls.Instance().UserChannelHome( item.ReceiverUserID, UserDomainMenuType.PrivateMessage );
                            receiver.Attributes[ "target" ] = "_blank";
                            
                            
                            UserAvatar avatar = e.Item.FindControl( "Avatar" ) as UserAvatar;

                            if ( avatar != null )
                                avatar.UserID = item.ReceiverUserID;
                        }

                        receiver.Visible = true;
                    }

                    HyperLink subject = e.Item.FindControl( "Subject" ) as HyperLink;
                    if ( subject != null )
                    {
                        // Subject and body are shortened by StringUtils.Trim with 25 as the length
                        // argument; the full text stays available in the tooltip.
                        subject.Text = StringUtils.Trim( item.MostRecentPostSubject, 25 );
                        subject.ToolTip = item.MostRecentPostSubject;
                        subject.NavigateUrl = ManagerUrls.Instance().ShowMessage( item.ThreadID );
                    }

                    Label body = e.Item.FindControl( "Body" ) as Label;

                    if ( body != null )
                    {
                        body.Text = StringUtils.Trim( item.MostRecentPostBody, 25 );
                        body.ToolTip = item.MostRecentPostBody;
                    }


                    Literal postDate = e.Item.FindControl( "PostDate" ) as Literal;

                    if ( postDate != null )
                        postDate.Text = SpaceBuilder.Utils.Formatter.FormatFriendlyDate( item.MostRecentPostDate );


					// System messages get no reply button; for other messages it is made visible
					// and, through PostBackUrl, posts to the message's page at the #reply anchor.
					if ( item.MessageType != PrivateMessageType.SystemMessage )
					{

						ImageButton replyButton = e.Item.FindControl( "ReplyButton" ) as ImageButton;
						if ( replyButton != null )
						{
							replyButton.Visible = true;
							replyButton.CommandArgument = item.ThreadID.ToString();
							replyButton.ImageUrl = "~/Utility/Icons/icon_ReplyMessage.gif";
							replyButton.ToolTip = "回复该消息";
							replyButton.PostBackUrl = ManagerUrls.Instance().ShowMessage( item.ThreadID ) + "#reply";
						}
					}

                    ImageButton deleteButton = e.Item.FindControl( "DeleteButton" ) as ImageButton;
                    if ( deleteButton != null )
                    {
                        // The confirm script cancels the click when dismissed; the ThreadID in
                        // CommandArgument is what ItemCommand deletes.
                        deleteButton.Attributes.Add( "onclick", "if ( !confirm('是否删除选中的消息？') ) {return false; } " );
                        deleteButton.CommandArgument = item.ThreadID.ToString();
                    }
                }

            }
        }

        private void MessageListRepeater_ItemCommand( object source, RepeaterCommandEventArgs e )
        {
            // Command names come from the skin's buttons; unknown names fall through to default
            // and do nothing.
            switch ( e.CommandName )
            {
                case ( "Reply" ):
                    // A Reply command ends the response here, so no further processing or
                    // rebinding happens.
                    Context.Response.End();
                    break;
                case ( "Delete" ):
                    // Deletes the thread given by the row's ThreadID from the -102 outbox, then
                    // rebinds the current page.
                    SpaceBuilder.PrivateMessages.Components.PrivateMessages.DeletePrivateMessageFromOutbox( -102, int.Parse( (string)e.CommandArgument ) );
                    BindData();
                    break;

                default:
                    break;
            }
        }

        protected void BatchDeleteButton_Click( object sender, EventArgs e )
        {
            // Walks every row of the current page and deletes each checked thread in turn, then
            // rebinds once after all deletions.
            foreach ( RepeaterItem item in messageListRepeater.Items )
            {
                CheckBox selector = item.FindControl( "Selector" ) as CheckBox;
                if ( selector != null && selector.Checked )
                {
                    int threadID = Convert.ToInt32( selector.Attributes[ "value" ] );

                    SpaceBuilder.PrivateMessages.Components.PrivateMessages.DeletePrivateMessageFromOutbox( -102, threadID );
                }
            }
            BindData();
        }

        /// <summary>
        /// BindData reads the index from the pager, so the list follows the page the pager now
        /// reports.
        /// </summary>
        private void pager_PageIndexChanged( object sender, PagerEventArgs e )
        {
            BindData();
        }

    }
}
