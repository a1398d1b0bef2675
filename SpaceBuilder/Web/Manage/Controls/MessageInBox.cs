/*
 * Lists the private messages of the inbox owned by the constant ID -102, with reply and delete on
 * each row, plus bulk delete and read or unread marking driven by checkboxes. AttachChildControls
 * looks up the skin controls and wires their handlers, and OnLoad binds on the first request. Bind
 * fetches one page through PrivateMessages, using the pager's index and DisplayItemCount as the
 * page size. Every bulk action, and every page change of the postback pager, reruns Bind in the
 * same postback, so counts and rows show the change. Deleting a single row instead redirects back
 * to the inbox.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;

using TunyNet;
using TunyNet.Utils;
using TunyNet.Web;
using TunyNet.Web.UI;
using TunyNet.Data;
using TunyNet.Data.Utils;

using SpaceBuilder;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Utils;
using SpaceBuilder.PrivateMessages.Components;

using SpaceBuilder.Posts;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// 显示收件箱
    /// </summary>
    public class MessageInBox : ManageBaseControl
    {
        /// <summary>
        /// 收件箱所属用户
        /// </summary>
        private const int InboxUserID = -102;

        #region 控件属性声明
        /// <summary>
        /// Page size for each inbox query: 20 unless DisplayItemCount is set before Bind runs.
        /// </summary>
        private int displayItemCount = 20;

        /// <summary>
        /// 系统上下文
        /// </summary>
        private SBContext wlContext;


        /// <summary>
        /// 批量删除按钮
        /// </summary>
        private LinkButton batchDeleteButton;

        /// <summary>
        /// Marks the checked messages as read; setNotReadButton marks them as unread.
        /// </summary>
        private LinkButton setIsReadButton;

        private LinkButton setNotReadButton;

        /// <summary>
        /// 消息列表
        /// </summary>
        private Repeater messageListRepeater;

        /// <summary>
        /// 分页
        /// </summary>
        private PostBackPager pager;


        /// <summary>
        /// Shows the total message count of the inbox; notReadCount shows the unread count. Both
        /// are refreshed on every Bind.
        /// </summary>
        private Literal totalCount;

        private Literal notReadCount;

        #endregion

        /// <summary>
        /// 访问权限控制
        /// </summary>
        protected override void Authorize()
        {
            //执行基类的检查
            base.Authorize();

            //消息管理权限
            if (!SBContext.Current.User.IsMessageAdministrator)
                PermissionBase.RedirectOrExcpetion( SBExceptionType.NoPermissionPage );
        }

        /// <summary>
        /// 设置 Skin 并指定 Web 访问权限
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // 如果没有指定使用那个 Skin
            // 则指定本控件的默认 Skin
            if (SkinName == null)
            {
                SkinName = "Messages/Skin-MessageInBox.ascx";
            }

            //获取系统上下文
            wlContext = SBContext.Current;

            base.OnInit(e);
        }


        /// <summary>
        /// 链接本类控件与设计文件(.aspx)中控件
        /// </summary> 
        protected override void AttachChildControls()
        {
            // Bind writes to both Literals without null checks, so the skin must supply them.
            totalCount = FindControl("TotalCount") as Literal;
            notReadCount = FindControl("NotReadCount") as Literal;



            batchDeleteButton = FindControl("BatchDeleteButton") as LinkButton;
            // The three bulk buttons are dereferenced right after lookup, so the skin must contain
            // LinkButtons with these IDs.
            batchDeleteButton.Click += new EventHandler(BatchDeleteButton_Click);

            setIsReadButton = FindControl("SetIsReadButton") as LinkButton;
            setIsReadButton.Click += new EventHandler(SetIsReadButton_Click);


            setNotReadButton = FindControl("SetNotReadButton") as LinkButton;
            setNotReadButton.Click += new EventHandler(SetNotReadButton_Click);




            messageListRepeater = FindControl("MessageListRepeater") as Repeater;
            pager = FindControl("Pager") as PostBackPager;
            // Paging posts back instead of changing the URL, so a new page is bound from the
            // PageIndexChanged handler, not from OnLoad.
            pager.PageIndexChanged+=new PagerEventHandler(pager_PageIndexChanged);

            // Row filling and row commands are attached only when the skin provides the repeater.
            if (messageListRepeater != null)
            {
                messageListRepeater.ItemDataBound += new RepeaterItemEventHandler(MessageListRepeater_ItemDataBound);

                messageListRepeater.ItemCommand += new RepeaterCommandEventHandler(MessageListRepeater_ItemCommand);

            }
        }

	    /// <summary>
        /// 响应Load事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Makes sure the skin controls have been set up before Bind dereferences them.
            EnsureChildControls();

            // On postbacks the repeater keeps the rows from the previous binding, so the bulk
            // handlers can read the checked rows before they rebind.
            if (!Page.IsPostBack)
                Bind();
            
            // The title is set on every request, postbacks included.
            this.SetPageTitle("收件箱");
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void Bind()
        {
            // The unread count is fetched separately from the list, for the same inbox user.
            notReadCount.Text = PrivateMessages.Components.PrivateMessages.GetNoReadCount(InboxUserID).ToString();

            PrivateMessageInboxItemQuery query = new PrivateMessageInboxItemQuery();
            query.PageSize = displayItemCount;
            query.UserID = InboxUserID;
            // The pager's current index chooses which page is fetched.
            query.PageIndex = pager.PageIndex;

            //绑定消息列表
            PagingDataSet<PrivateMessageInboxItem> records = PrivateMessages.Components.PrivateMessages.GetPrivateMessagesFromInbox(query);
            messageListRepeater.DataSource = records.Records;
            messageListRepeater.DataBind();

            // The total is shown even when Records is null, but the pager is updated only when a
            // record list came back.
            totalCount.Text = records.TotalRecords.ToString();

            if (records.Records != null)
            {
                pager.TotalRecords = records.TotalRecords;
                pager.PageSize = query.PageSize;
            }

        }

        /// <summary>
        /// 消息列表数据绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MessageListRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {

            if (e.Item.ItemType == ListItemType.Item ||
                e.Item.ItemType == ListItemType.AlternatingItem)
            {

                PrivateMessageInboxItem record = e.Item.DataItem as PrivateMessageInboxItem;
                if (record != null)
                {

                    #region 阅读状态图片

                    CheckBox selector = e.Item.FindControl("Selector") as CheckBox;
                    if (selector != null)
                    {
                        // The thread ID goes into the checkbox's value attribute; the bulk
                        // handlers read it back with Convert.ToInt32.
                        selector.Attributes["value"] = record.ThreadID.ToString();
                    }


                    Image readImage = e.Item.FindControl("ReadImage") as Image;
                    HtmlContainerControl messageRow = e.Item.FindControl("MessageRow") as HtmlContainerControl;

                    if (readImage != null)
                    {
                        // Unread rows get an extra CSS class and the unread icon, while read rows
                        // just hide the icon. The row class is changed only when the ReadImage
                        // control exists.
                        if (!record.IsRead)
                        {
                            if (messageRow != null)
                            {
                                messageRow.Attributes["class"] = "messageListRow messageReadAnon";
                            }

                            readImage.ImageUrl = "~/Utility/Icons/icon_message_notread.gif";
                            readImage.ToolTip = "未读";
                        }
                        else
                            readImage.Visible = false;
                    }


                    #endregion

                    #region 发件人及类型

                    HyperLink senderLink = e.Item.FindControl("Sender") as HyperLink;
                    if (senderLink != null)
                    {
                        senderLink.Text = record.Sender;

                        // Sender IDs -102 and -101 get no profile link, so their name is shown
                        // without a URL.
                        if (record.SenderUserID != -102 && record.SenderUserID != -101)
                        {
                            senderLink.NavigateUrl = UserUrls.Instance().UserChannelHome(record.SenderUserID, UserDomainMenuType.Blog);
                            senderLink.Attributes["target"] = "_blank";
                        }

                        senderLink.Visible = true;
                    }

                    Literal messageType = e.Item.FindControl("MessageType") as Literal;
                    if (messageType != null)
                    {
                        // The label comes from a resource key built from the enum name; for
                        // example, an admin message looks up PrivateMessageType:AdminMessage.
                        messageType.Text = ResourceManager.GetString( string.Format("PrivateMessageType:{0}", record.MessageType.ToString() ));
                    }

                    #endregion

                    #region subject

                    HyperLink subject = e.Item.FindControl("Subject") as HyperLink;
                    if (subject != null)
                    {
                        // The subject is trimmed to 25 and the body to 30, with the full text kept
                        // in the tooltips. The subject links to the thread view for this ThreadID.
                        subject.Text = StringUtils.Trim(record.MostRecentPostSubject, 25);
                        subject.ToolTip = record.MostRecentPostSubject;
                        subject.NavigateUrl = ManagerUrls.Instance().ShowMessage(record.ThreadID);
                    }

                    Label bodyLabel = e.Item.FindControl("Body") as Label;
                    bodyLabel.Text = StringUtils.Trim(record.MostRecentPostBody, 30);
                    bodyLabel.ToolTip = record.MostRecentPostBody;

                    #endregion

                    UserAvatar avatar = e.Item.FindControl("Avatar") as UserAvatar;
                    if (avatar != null)
                        avatar.User =Users.GetUser(record.SenderUserID,false);

                    Literal postDate = e.Item.FindControl("PostDate") as Literal;
                    if (postDate != null)
                        postDate.Text = Formatter.FormatFriendlyDate(record.MostRecentPostDate);


                    // Admin messages get no reply button. For other types, the button carries the
                    // thread ID and a PostBackUrl to the message view with the #reply anchor, so a
                    // click posts to that page.
                    if (record.MessageType != PrivateMessageType.AdminMessage)
                    {
                        ImageButton replyButton = e.Item.FindControl("ReplyButton") as ImageButton;
                        replyButton.Visible = true;

                        if (replyButton != null)
                        {

                            replyButton.CommandArgument = record.ThreadID.ToString();

                            replyButton.ImageUrl = "~/Utility/Icons/icon_ReplyMessage.gif";
                            replyButton.ToolTip = "回复该消息";
                            replyButton.PostBackUrl = ManagerUrls.Instance().ShowMessage(record.ThreadID) + "#reply";
                        }
                    }

                    ImageButton deleteButton = e.Item.FindControl("DeleteButton") as ImageButton;
                    if (deleteButton != null)
                    {
                        // The client-side confirm returns false when declined, which cancels the
                        // click before any postback. The thread ID travels to the command handler
                        // as CommandArgument.
                        deleteButton.Attributes.Add("onclick", "if ( !confirm('是否删除选中的消息？') ) {return false; } ");
                        deleteButton.CommandArgument = record.ThreadID.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// 消息列表命令
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void MessageListRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            // Command names come from the buttons in the skin's item template.
            switch (e.CommandName)
            {
                case "Reply":
                    
                    // Reply only ends the response here; the reply itself is handled at the
                    // button's PostBackUrl target.
                    Context.Response.End();
                    break;

                case "Delete":

                    // CommandArgument holds the thread ID set in ItemDataBound, and int.Parse
                    // throws if it is not numeric. After the delete, the redirect with endResponse
                    // true reloads the inbox as a fresh GET.
                    PrivateMessages.Components.PrivateMessages.DeletePrivateMessageFromInbox(InboxUserID, int.Parse((string)e.CommandArgument));
                    Context.Response.Redirect(ManagerUrls.Instance().MessageInbox(),true);
                    break;

            }
        }


        /// <summary>
        /// 批量删除收件箱消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void BatchDeleteButton_Click(object sender, EventArgs e)
        {
            // Items still hold the rows bound before this postback, so each checkbox's Checked
            // reflects what the user ticked. Checked threads are deleted one call at a time, and
            // Bind then rebuilds the list at the current page index.
            foreach (RepeaterItem item in messageListRepeater.Items)
            {
                CheckBox selector = item.FindControl("Selector") as CheckBox;

                if (selector != null && selector.Checked)
                {
                    int threadID = Convert.ToInt32(selector.Attributes["value"]);
                    PrivateMessages.Components.PrivateMessages.DeletePrivateMessageFromInbox(InboxUserID, threadID);
                }
            }

            Bind();
        }

        /// <summary>
        /// 设置已读状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void SetIsReadButton_Click(object sender, EventArgs e)
        {
            foreach (RepeaterItem item in messageListRepeater.Items)
            {
                CheckBox selector = item.FindControl("Selector") as CheckBox;

                if (selector != null && selector.Checked)
                {
                    int threadID = Convert.ToInt32(selector.Attributes["value"]);
                    // Read flags are set per thread for the inbox user: true marks a thread read,
                    // and SetNotReadButton_Click passes false for the reverse.
                    PrivateMessages.Components.PrivateMessages.SetReadFlag(InboxUserID, threadID, true);
                }
            }

            Bind();
        }


        /// <summary>
        /// 设置未读状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void SetNotReadButton_Click(object sender, EventArgs e)
        {
            foreach (RepeaterItem item in messageListRepeater.Items)
            {
                CheckBox selector = item.FindControl("Selector") as CheckBox;

                if (selector != null && selector.Checked)
                {
                    int threadID = Convert.ToInt32(selector.Attributes["value"]);
                    PrivateMessages.Components.PrivateMessages.SetReadFlag(InboxUserID, threadID, false);
                }
            }

            Bind();
        }

        #region 页码事件
        private void pager_PageIndexChanged(object sender, PagerEventArgs e)
        {
            // Bind reads pager.PageIndex to choose the page to fetch.
            Bind();
        }
        #endregion


        /// <summary>
        /// A new value takes effect only at the next Bind, which copies it into the query's page
        /// size.
        /// </summary>
        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }

    }
}
