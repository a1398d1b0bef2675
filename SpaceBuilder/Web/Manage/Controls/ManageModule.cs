/*
 * Provides four admin-area page controls built on ManageBaseControl: a paged person-user list, a
 * private-message thread view with a reply box, a news category page, and a news list with search,
 * paging and batch delete. Each control's Authorize override calls the base check and then sends
 * users without the needed admin flag to RedirectOrExcpetion. OnInit picks a default skin when
 * none is set, and AttachChildControls finds controls in that skin by ID and hooks up their
 * events. Paging goes through PostBackPager: a page change posts back, the list is re-queried with
 * the pager's PageIndex, and the result's TotalRecords and PageSize are copied back to the pager.
 * News search criteria are carried in the query string across a redirect and read back when the
 * list is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

using SpaceBuilder.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Controls.Editor;

namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// 个人用户搜索结果
    /// </summary>
    public class PersonUserSearchResult : ManageBaseControl
    {
        /// <summary>
        /// Captured in OnInit. The ItemDataBound handler reads its User to decide whether the
        /// per-row admin buttons are shown.
        /// </summary>
        private SBContext wlContext;
        private Repeater userListRepeater;
        /// <summary>
        /// Supplies PageIndex to the query in BindData and receives TotalRecords and PageSize after
        /// each bind.
        /// </summary>
        private PostBackPager pager;

        /// <summary>
        /// The base check runs first. After it, only member administrators get through, and
        /// everyone else is sent to RedirectOrExcpetion with NoPermission.
        /// </summary>
        protected override void Authorize()
        {
            base.Authorize();

            if (!SBContext.Current.User.IsMemberAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);

        }

        protected override void OnInit(EventArgs e)
        {
            // The default skin is only assigned when the hosting page has not set one. It is
            // assigned before base.OnInit, so it is already in place when the base init runs.
            if (SkinName == null)
                SkinName = "Users/Skin-PersonUserSearchResult.ascx";

            wlContext = SBContext.Current;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Forces AttachChildControls to have run, so userListRepeater and pager are set before
            // BindData reads them.
            EnsureChildControls();

            RefreshJavaScript.RegisterRefresh(Page);

            // Only the first request binds here. On postbacks, pager_PageIndexChanged does the
            // binding, so a page change runs a single query with the new index.
            if (!Page.IsPostBack)
                BindData();

            SetPageTitle("个人用户管理");
        }

        protected override void AttachChildControls()
        {
            // The controls are looked up by ID in the loaded skin. The row handler is attached
            // only when the skin contains the repeater.
            userListRepeater = FindControl("UserListRepeater") as Repeater;
            pager = FindControl("Pager") as PostBackPager;
            pager.PageIndexChanged += new PagerEventHandler(pager_PageIndexChanged);
            if (userListRepeater != null)
            {
                userListRepeater.ItemDataBound += new RepeaterItemEventHandler(UserListRepeater_ItemDataBound);
            }

        }

        /// <summary>
        /// Number of users per page. BindData copies it into query.PageSize, which is then copied
        /// to pager.PageSize.
        /// </summary>
        private int displayItemCount = 25;
        /// <summary>
        /// 显示项个数
        /// </summary>
        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }

        /// <summary>
        /// Builds a PersonUserQuery, fetches one page through Users.GetPersonUsers, binds its
        /// records to the repeater and updates the pager. For example, 60 matching users at 25 per
        /// page give the pager TotalRecords 60 and PageSize 25, and the pager derives its page
        /// links from those two values.
        /// </summary>
        private void BindData()
        {

            //----------------------------------------------------
            // 绑定数据到 UserListRepeater 控件
            //----------------------------------------------------

            PersonUserQuery query = new PersonUserQuery();
            // NoFilter is set before the query string is read, which may name the status searched for
            query.AccountStatus = UserAccountStatus.NoFilter;
            // The query string can narrow the search, for example by status, on top of the
            // NoFilter default set just above.
            query.ConvertFromQueryString();
            // These four settings are applied after ConvertFromQueryString, so they hold whatever
            // it read. Hidden users are listed, statistics are loaded (the Rank cell reads
            // pu.Statistics), and the page size and index come from this control.
            query.IncludeHiddenUsers = true;
            query.ReturnUserStatistics = true;
            query.PageSize = displayItemCount;
            // Read at bind time. When called from pager_PageIndexChanged, it already holds the
            // page the user picked.
            query.PageIndex = pager.PageIndex;
            TunyNet.Data.Utils.PagingDataSet<PersonUser> entities = Users.GetPersonUsers(query);
            userListRepeater.DataSource = entities.Records;
            userListRepeater.DataBind();

            // 设置分页控制的属性值
            if (entities.Records != null)
            {
                // The pager is only updated when Records is non-null. Otherwise it keeps the
                // totals from the previous bind.
                pager.TotalRecords = entities.TotalRecords;
                pager.PageSize = query.PageSize;
            }
        }
        
        /// <summary>
        /// Fills one data row; header and footer items are skipped. Anonymous users get only their
        /// name, with no link. All other cells in their row stay as the skin renders them.
        /// </summary>
        private void UserListRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                PersonUser pu = e.Item.DataItem as PersonUser;
                if (pu != null)
                {
                    HyperLink UserName = e.Item.FindControl("UserName") as HyperLink;  
                    if (UserName != null)
                    {
                        // HyperLink.Text is written out as markup, so the name is HTML-encoded
                        // first. The same is done for every user-supplied string in this handler.
                        UserName.Text = System.Web.HttpUtility.HtmlEncode(pu.UserName);
                        if (!pu.IsAnonymous)
                        {
                            // Links to the user's channel home as a full main-site URL and opens
                            // it in a new window.
                            UserName.NavigateUrl = Globals.FullPathForMainSite(UserUrls.Instance().UserChannelHome(pu.UserID, UserDomainMenuType.Home));
                            UserName.Target = "_blank";
                        }
                    }


                    // Everything from here on is filled only for registered users.
                    if (!pu.IsAnonymous)
                    {
                        HyperLink commonNameAndNickName = e.Item.FindControl("CommonNameAndNickName") as HyperLink;
                        if (commonNameAndNickName != null)
                        {
                            // Formats the two names as CommonName(NickName). For example, "A" and
                            // "b" become "A(b)". The whole string is encoded after formatting.
                            commonNameAndNickName.Text = System.Web.HttpUtility.HtmlEncode(string.Format("{0}({1})", pu.CommonName, pu.NickName));

                            commonNameAndNickName.NavigateUrl = Globals.FullPathForMainSite(UserUrls.Instance().UserChannelHome(pu.UserID, UserDomainMenuType.Home));
                            commonNameAndNickName.Target = "_blank";
                        }

                        Literal Email = e.Item.FindControl("Email") as Literal;
                        if (Email != null)
                            Email.Text = System.Web.HttpUtility.HtmlEncode(pu.Email);

                        Literal CreateDate = e.Item.FindControl("CreateDate") as Literal;
                        if (CreateDate != null)
                            CreateDate.Text = Formatter.FormatDate(pu.DateCreated);       

                        Literal LastLoginDate = e.Item.FindControl("LastLoginDate") as Literal;
                        if (LastLoginDate != null)
                            LastLoginDate.Text = Formatter.FormatDate(pu.LastLoginDate);

                        // Shown with the 级 suffix, so rank 3 displays as "3级". This is why
                        // BindData asks for user statistics.
                        Literal Rank = e.Item.FindControl("Rank") as Literal;
                        if (Rank != null)
                            Rank.Text = string.Format("{0}级", pu.Statistics.Rank);

                        Literal AccountStatus = e.Item.FindControl("AccountStatus") as Literal;
                        if (AccountStatus != null)
                        {
                            // Maps the status to a resource string. A status not listed here
                            // leaves the Literal with the skin's text.
                            switch (pu.AccountStatus)
                            { 
                                case UserAccountStatus.ApprovalPending:
                                    AccountStatus.Text = ResourceManager.GetString("AccountStatus_ApprovalPending");
                                    break;
                                case UserAccountStatus.Normal:
                                    AccountStatus.Text = ResourceManager.GetString("AccountStatus_Approved");
                                    break;
                                case UserAccountStatus.Banned:
                                    AccountStatus.Text = ResourceManager.GetString("AccountStatus_Banned");
                                    break;
                                case UserAccountStatus.Disapproved:
                                    AccountStatus.Text = ResourceManager.GetString("AccountStatus_Disapproved");
                                    break;
                                case UserAccountStatus.NotActive:
                                    AccountStatus.Text = ResourceManager.GetString("AccountStatus_NotActive");
                                    break;
                            }
                        }

                        // The action buttons are only made visible for full administrators. A
                        // member administrator without that flag sees the list without them,
                        // because Visible is set nowhere else.
                        if (wlContext.User.IsAdministrator)
                        {
                            ModalLink AwardOrPunishButton = e.Item.FindControl("AwardOrPunishButton") as ModalLink;
                            if (AwardOrPunishButton != null)
                            {
                                AwardOrPunishButton.Visible = true;
                                AwardOrPunishButton.Url = ManagerUrls.Instance().AwardOrPunishUserPoint(pu.UserID);
                            }

                            ModalLink UserRolesEditorButton = e.Item.FindControl("UserRolesEditorButton") as ModalLink;
                            if (UserRolesEditorButton != null)
                            {
                                UserRolesEditorButton.Visible = true;
                                UserRolesEditorButton.Url = ManagerUrls.Instance().UserRolesEditor(pu.UserID);
                            }

                            ModalLink UserInfoSet = e.Item.FindControl("UserInfoSet") as ModalLink;
                            if (UserInfoSet != null)
                            {
                                UserInfoSet.Visible = true;
                                UserInfoSet.Url = ManagerUrls.Instance().EditPersonUser(pu.UserID);
                            }

                            ModalLink ChangeUserPassword = e.Item.FindControl("ChangeUserPassword") as ModalLink;
                            if (ChangeUserPassword != null)
                            {
                                ChangeUserPassword.Visible = true;
                                ChangeUserPassword.Url = ManagerUrls.Instance().ResetPassword(pu.UserID);
                            }

                            ModalLink SendMessageButton = e.Item.FindControl("SendMessageButton") as ModalLink;
                            if (SendMessageButton != null)
                            {
                                SendMessageButton.Visible = true;
                                // The message link is keyed by user name; every other action here
                                // uses the user ID.
                                SendMessageButton.Url = ManagerUrls.Instance().CreateMessage(pu.UserName);
                            }

                            ModalLink DeleteUserButton = e.Item.FindControl("DeleteUserButton") as ModalLink;
                            if (DeleteUserButton != null)
                            {
                                DeleteUserButton.Visible = true;
                                DeleteUserButton.Url = ManagerUrls.Instance().DeleteUser(pu.UserID);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebinds after a page change. BindData reads pager.PageIndex, which already holds the new
        /// page.
        /// </summary>
        private void pager_PageIndexChanged(object sender, PagerEventArgs e)
        {
            BindData();
        }
    }

    /// <summary>
    /// 显示消息
    /// </summary>
    public class ShowMessage : ManageBaseControl
    {
        /// <summary>
        /// Captured in OnInit. Its ThreadID selects both the message shown and the thread a reply
        /// is added to.
        /// </summary>
        private SBContext wlContext;

        private Literal pageTitle;

        /// <summary>
        /// Editor holding the reply text. ReplyButton_Click reads it and clears it after sending.
        /// </summary>
        private Editor textBoxReplyMessage;
        private LinkButton replyButton;

        private HyperLink returnButton;

        private HyperLink speakerName;

        private HyperLink yourName;


        private Literal subject;


        private Repeater replyRepeater;


        // 相关项
        private System.Web.UI.HtmlControls.HtmlControl relativeItemSpan;
        /// <summary>
        /// The label and link inside RelativeItemSpan. BindData shows them only when the message
        /// has a related item.
        /// </summary>
        private Label relativeItemLabel;
        private HyperLink relativeItem;

        /// <summary>
        /// Only message administrators may view this page.
        /// </summary>
        protected override void Authorize()
        {
            base.Authorize();

            if (!SBContext.Current.User.IsMessageAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);

        }


        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = "Messages/Skin-ShowMessage.ascx";

            wlContext = SBContext.Current;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            EnsureChildControls();

            // The first load binds through the DataBind override. After a reply, ReplyButton_Click
            // rebinds itself.
            if (!Page.IsPostBack)
                DataBind();
        }

        /// <summary>
        /// Calls the base binding first, then BindData. A DataBind call from the page therefore
        /// also loads the message.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();

            BindData();
        }

        protected override void AttachChildControls()
        {
            pageTitle = FindControl("PageTitle") as Literal;

            textBoxReplyMessage = FindControl("TextBoxReplyMessage") as Editor;
            replyButton = FindControl("ReplyButton") as LinkButton;
            if (replyButton != null)
                replyButton.Click += new EventHandler(this.ReplyButton_Click);

            returnButton = FindControl("ReturnButton") as HyperLink;

            speakerName = FindControl("SpeakerName") as HyperLink;
            yourName = FindControl("YourName") as HyperLink;

            subject = FindControl("Subject") as Literal;


            replyRepeater = FindControl("ReplyRepeater") as Repeater;
            if (replyRepeater != null)
            {
                replyRepeater.ItemDataBound += new RepeaterItemEventHandler(this.ReplyRepeater_ItemDataBound);
            }

            relativeItemSpan = FindControl("RelativeItemSpan") as System.Web.UI.HtmlControls.HtmlControl;
            relativeItemLabel = FindControl("RelativeItemLabel") as Label;
            relativeItem = FindControl("RelativeItem") as HyperLink;
        }

        /// <summary>
        /// Loads the thread named by ThreadID and marks it read. It then fills the names, subject
        /// and related item, and binds the original message followed by its replies.
        /// </summary>
        private void BindData()
        {
            //----------------------------------------------------
            // 处理逻辑
            //----------------------------------------------------

            SpaceBuilder.PrivateMessages.Components.PrivateMessage entity = SpaceBuilder.PrivateMessages.Components.PrivateMessages.GetPrivateMessage(wlContext.ThreadID, true);

            if (entity == null)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);

            //----------------------------------------------------
            // 获取数据
            //----------------------------------------------------

            //消息展示页面标题
            if (pageTitle != null)
                pageTitle.Text = "显示消息详细内容";

            SetPageTitle("显示消息详细内容");


            // SystemMessage threads are flagged read with -101 and all other types with -102. The
            // same two values select avatars in ReplyRepeater_ItemDataBound, and -102 is the
            // UserID given to replies sent from this page.
            if (entity.MessageType == SpaceBuilder.PrivateMessages.Components.PrivateMessageType.SystemMessage)
            {
                SpaceBuilder.PrivateMessages.Components.PrivateMessages.SetReadFlag(-101, entity.ThreadID, true);
            }
            else
            {
                SpaceBuilder.PrivateMessages.Components.PrivateMessages.SetReadFlag(-102, entity.ThreadID, true);
            }

            // A positive sender ID means a real user wrote the message, so the sender is shown as
            // the speaker. Otherwise the roles swap, so the receiver is shown as the speaker with
            // the profile link. For example, a sender ID of -101 puts the receiver in speakerName.
            if (entity.SenderUserID > 0)
            {
                speakerName.Text = System.Web.HttpUtility.HtmlEncode(entity.Sender);
                speakerName.NavigateUrl = UserUrls.Instance().UserChannelHome(entity.SenderUserID, UserDomainMenuType.Home);

                yourName.Text = System.Web.HttpUtility.HtmlEncode(entity.Receiver);
            }
            else
            {
                speakerName.Text = System.Web.HttpUtility.HtmlEncode(entity.Receiver);
                speakerName.NavigateUrl = UserUrls.Instance().UserChannelHome(entity.ReceiverUserID, UserDomainMenuType.Home);

                yourName.Text = System.Web.HttpUtility.HtmlEncode(entity.Sender);
            }



            // 相关项
            if (entity.RelativeItemID != 0)
            {
                // Shown only when RelativeItemID is non-zero. Only ViolationMessage sets the label
                // and a link, and it uses RelativeItemID as a user ID. Other types show the item
                // name without a URL.
                relativeItemSpan.Visible = true;
                relativeItem.Text = System.Web.HttpUtility.HtmlEncode(entity.RelativeItemName);
                relativeItem.Attributes["target"] = "_blank";

                switch (entity.MessageType)
                {
                    case SpaceBuilder.PrivateMessages.Components.PrivateMessageType.ViolationMessage:
                        relativeItemLabel.Text = "被举报人：";
                        relativeItem.NavigateUrl = UserUrls.Instance().UserChannelHome(entity.RelativeItemID, UserDomainMenuType.Home);
                        break;
                }
            }           

            // Links back to the management inbox.
            returnButton.NavigateUrl = ManagerUrls.Instance().MessageInbox();
            subject.Text = System.Web.HttpUtility.HtmlEncode(entity.Subject);

            // 回复列表
            var msgPosts = new System.Collections.Generic.List<SpaceBuilder.PrivateMessages.Components.PrivateMessagePost>();
            // The thread's own subject and body are copied into a post object. This lets the
            // original message render as the first row with the same template as the replies.
            var firstPost = new SpaceBuilder.PrivateMessages.Components.PrivateMessagePost();
            firstPost.ThreadID = entity.ThreadID;
            firstPost.Author = entity.Sender;
            firstPost.UserID = entity.SenderUserID;
            firstPost.PostDate = entity.PostDate;
            firstPost.Subject = entity.Subject;
            firstPost.Body = entity.Body;

            msgPosts.Add(firstPost);
            // Replies follow the first post in the order the thread returns them.
            msgPosts.AddRange(entity.Replies);

            replyRepeater.DataSource = msgPosts;
            replyRepeater.DataBind();


        }

        /// <summary>
        /// A row with a positive UserID gets a profile link and the UserAvatar control. Otherwise
        /// the UserAvatar is hidden and OtherAvatar shows an image picked by the ID. Any
        /// non-positive ID other than -101 or -102 keeps the skin's image.
        /// </summary>
        private void ReplyRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                SpaceBuilder.PrivateMessages.Components.PrivateMessagePost post = e.Item.DataItem as SpaceBuilder.PrivateMessages.Components.PrivateMessagePost;
                if (post != null)
                {
                    HyperLink replier = e.Item.FindControl("Replier") as HyperLink;
                    Literal replyDate = e.Item.FindControl("ReplyDate") as Literal;
                    Literal replyBody = e.Item.FindControl("ReplyBody") as Literal;
                    UserAvatar avatar = e.Item.FindControl("Avatar") as UserAvatar;
                    Image otherAvatar = e.Item.FindControl("OtherAvatar") as Image;


                    if (replier != null)
                        replier.Text = System.Web.HttpUtility.HtmlEncode(post.Author);

                    if (post.UserID > 0)
                    {
                        replier.NavigateUrl = UserUrls.Instance().UserChannelHome(post.UserID, UserDomainMenuType.Home);
                        avatar.UserID = post.UserID;
                    }
                    else
                    {

                        if (otherAvatar != null)
                        {
                            avatar.Visible = false;
                            otherAvatar.Visible = true;
                            // -102 shows ServeAvatar.gif and -101 shows SystemAvatar.gif. These
                            // match the IDs used in SetReadFlag and in ReplyButton_Click.
                            if (post.UserID == -102)
                                otherAvatar.ImageUrl = "~/Images/ServeAvatar.gif";
                            if (post.UserID == -101)
                                otherAvatar.ImageUrl = "~/Images/SystemAvatar.gif";

                        }
                    }
                    if (replyDate != null)
                        replyDate.Text = Formatter.FormatFriendlyDate(post.PostDate);

                    // Unlike the name and subject, the body is assigned without encoding, so its
                    // stored markup renders as HTML.
                    if (replyBody != null)
                        replyBody.Text = post.Body;
                }
            }
        }


        /// <summary>
        /// Stops if any page validator failed. It then reloads the thread, builds a reply under the
        /// thread's PostID, sends it with ReplyMessage, clears the editor and rebinds so the new
        /// reply appears.
        /// </summary>
        protected void ReplyButton_Click(object sender, EventArgs e)
        {
            if (!Page.IsValid)
                return;

            SpaceBuilder.PrivateMessages.Components.PrivateMessage privateMessage = new SpaceBuilder.PrivateMessages.Components.PrivateMessage();
            //根据信件主题号ID得到private message类
            privateMessage = SpaceBuilder.PrivateMessages.Components.PrivateMessages.GetPrivateMessage(wlContext.ThreadID, true);


            SpaceBuilder.PrivateMessages.Components.PrivateMessagePost pmp = new SpaceBuilder.PrivateMessages.Components.PrivateMessagePost();
            pmp.ThreadID = wlContext.ThreadID;
            pmp.ParentPostID = privateMessage.PostID;

            // Replies from this page carry -102 as their author ID, so they render with
            // ServeAvatar.gif.
            pmp.UserID = -102;
            // Prefixes the thread subject, so a subject of "Hi" becomes "回复:Hi".
            pmp.Subject = string.Format("回复:{0}", privateMessage.Subject);
            pmp.Body = textBoxReplyMessage.Text;


            if (privateMessage != null && pmp != null)
            {
                SpaceBuilder.PrivateMessages.Components.PrivateMessages.ReplyMessage(pmp, privateMessage);
                // The editor is cleared only on the path where the reply was sent.
                textBoxReplyMessage.Text = "";
            }

            // Rebinding reloads the thread from storage, so the reply just sent is included in the
            // list.
            BindData();



        }


    }


    /// <summary>
    /// 站点资讯类别管理
    /// </summary>
    public class ManageNewsCategory : ManageBaseControl
    {
        private LinkButton createButton;

        private SiteNewsCategoryRepeater repeater;

        /// <summary>
        /// Taken from the current request when the control is constructed, not in OnInit as the
        /// other controls do.
        /// </summary>
        private SBContext wlContext = SBContext.Current;

        /// <summary>
        /// Only news administrators may manage categories.
        /// </summary>
        protected override void Authorize()
        {
            base.Authorize();

            if (!wlContext.User.IsNewsAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);
        }

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = "News/Skin-ManageNewsCategory.ascx";

            base.OnInit(e);
        }


        protected override void AttachChildControls()
        {
            createButton = FindControl("CreateButton") as LinkButton;
            if (createButton != null)
            {
                createButton.Click += new EventHandler(createButton_Click);
            }


            // The category list is handed to the repeater control. This class does nothing else
            // with it.
            repeater = FindControl("SiteNewsCategoryRepeater") as SiteNewsCategoryRepeater;
        }

        /// <summary>
        /// Create passes ID 0 to the category edit page.
        /// </summary>
        private void createButton_Click(object sender, EventArgs e)
        {
            Page.Response.Redirect(Components.ManagerUrls.Instance().NewsCategoryEdit(0));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            EnsureChildControls();

            // Registers the refresh script and the page title. No data is bound by this control
            // itself.
            RefreshJavaScript.RegisterRefresh(Page);
            SetPageTitle("站点资讯类别管理");
        }
    }


    /// <summary>
    /// 站点新闻管理
    /// </summary>
    public class ManageNews : ManageBaseControl
    {

        private SBContext wlContext;

        /// <summary>
        /// The subject box and category dropdown are search inputs. SearchButton_Click turns them
        /// into query-string values.
        /// </summary>
        private TextBox SiteNewsSubject;
        private SpaceBuilder.Controls.SiteNewsCategoryDropDownList SiteNewsCategoryDropDownList;
        private LinkButton SearchButton;

        private System.Web.UI.HtmlControls.HtmlContainerControl createMessageSpan;
        private LinkButton createMessageButton;
        private LinkButton batchDeleteButton;

        /// <summary>
        /// Two pagers are kept in step. Only the first has a PageIndexChanged handler, and the
        /// second receives the same totals in BindPagingInfo.
        /// </summary>
        private PostBackPager pager;
        private PostBackPager pager2;

        private SpaceBuilder.Controls.SiteNewsThreadRepeater repeater;

        private System.Web.UI.HtmlControls.HtmlGenericControl toolbarTable;

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = "News/Skin-ManageNews.ascx";

            wlContext = SBContext.Current;

            base.OnInit(e);
        }

        /// <summary>
        /// 用户控件授权方法
        /// </summary>
        protected override void Authorize()
        {
            base.Authorize();

            if (!SBContext.Current.User.IsNewsAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            EnsureChildControls();

            if (!Page.IsPostBack)
                DataBind();

            SetPageTitle("站点资讯管理");
        }

        /// <summary>
        /// Only calls the base binding. The news repeater is actually bound in OnPreRender through
        /// BindPagingInfo.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();
        }

        protected override void AttachChildControls()
        {
            toolbarTable = FindControl("ToolbarTable") as System.Web.UI.HtmlControls.HtmlGenericControl;

            // 发信息

            createMessageSpan = FindControl("CreateMessageSpan") as System.Web.UI.HtmlControls.HtmlContainerControl;
            createMessageButton = FindControl("CreateMessageButton") as LinkButton;
            createMessageButton.Click += new EventHandler(CreateButton_Click);
            batchDeleteButton = FindControl("BatchDeleteButton") as LinkButton;
            batchDeleteButton.Click += new EventHandler(BatchDeleteButton_Click);
            // The client-side confirm returns false when cancelled, which stops the delete
            // postback.
            batchDeleteButton.Attributes["onclick"] = "return confirm('您确定要删除选中的资讯吗?');";

            SiteNewsCategoryDropDownList = FindControl("SiteNewsCategoryDropDownList") as SpaceBuilder.Controls.SiteNewsCategoryDropDownList;
            SiteNewsSubject = FindControl("SiteNewsSubject") as TextBox;
            SearchButton = FindControl("SearchButton") as LinkButton;
            if (SearchButton != null)
            {
                SearchButton.Click += new EventHandler(this.SearchButton_Click);
            }


            pager = FindControl("Pager") as PostBackPager;
            pager2 = FindControl("Pager2") as PostBackPager;

            pager.PageIndexChanged += new PagerEventHandler(pager_PageIndexChanged);

            repeater = FindControl("SiteNewsThreadRepeater") as SpaceBuilder.Controls.SiteNewsThreadRepeater;
            if (repeater != null)
            {
                repeater.ItemCommand += new RepeaterCommandEventHandler(ClubPlacardsRepeater_ItemCommand);

                // Filters come from the query string that SearchButton_Click builds. The defaults
                // are an empty subject and category -1.
                string _subject = SBContext.Current.GetStringFromQueryString("siteNewsSubject", string.Empty);
                int _category = (int)SBContext.Current.GetIntFromQueryString("siteNewsCategory", -1);

                repeater.Subject = _subject;
                repeater.ForumID = _category;
            }


            if (repeater != null && pager != null)
            {

                // Copies the first pager's index and total at attach time. BindPagingInfo sets
                // both totals again after binding.
                if (pager2 != null)
                {
                    pager2.PageIndex = pager.PageIndex;
                    pager2.TotalRecords = pager.TotalRecords;

                }
            }
        }


        /// <summary>
        /// Turns the search inputs into a redirect to the news manage URL. For example, category 3
        /// and subject "a b" give "?siteNewsCategory=3&amp;siteNewsSubject=a+b". Passing true ends
        /// the current response.
        /// </summary>
        private void SearchButton_Click(object sender, EventArgs e)
        {
            string subject = string.Empty;
            if (SiteNewsSubject != null)
            {
                subject = SiteNewsSubject.Text;
            }

            // Defaults to 0 when the dropdown is missing from the skin. An absent query value
            // gives -1 in AttachChildControls.
            int category = 0;
            if (SiteNewsCategoryDropDownList != null)
            {
                category = (int)SiteNewsCategoryDropDownList.SelectedValue;
            }

            string url = string.Format("{0}?siteNewsCategory={1}&siteNewsSubject={2}", ManagerUrls.Instance().NewsManage(), category, Page.Server.UrlEncode(subject));


            this.Page.Response.Redirect(url, true);
        }


        /// <summary>
        /// Binding in PreRender runs after the postback event handlers, so page changes and
        /// deletions are reflected in the list.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            BindPagingInfo();
        }

        /// <summary>
        /// Copies the pager's index to the repeater, binds it, and then copies the total and page
        /// size to both pagers. The pagers are only updated when the repeater returned records.
        /// </summary>
        private void BindPagingInfo()
        {
            if (repeater != null)
            {
                repeater.PageIndex = pager.PageIndex;

                repeater.Bind();

                if (repeater.Entities != null && repeater.Entities.Records != null)
                {

                    if (pager != null)
                    {
                        pager.TotalRecords = repeater.Entities.TotalRecords;
                        pager.PageSize = repeater.DisplayItemCount;
                    }

                    if (pager2 != null)
                    {
                        pager2.TotalRecords = repeater.Entities.TotalRecords;
                        pager2.PageSize = repeater.DisplayItemCount;
                    }
                }
            }

        }


        /// <summary>
        /// Only the Edit command is handled. Its argument is parsed as the news ID and the user is
        /// redirected to the edit page.
        /// </summary>
        private void ClubPlacardsRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Edit":
                    Context.Response.Redirect(Components.ManagerUrls.Instance().NewsEdit(int.Parse((string)e.CommandArgument)));
                    Context.Response.End();
                    break;
            }
        }




        protected void CreateButton_Click(object sender, EventArgs e)
        {
            // Opens the news editor with ID 0.
            Context.Response.Redirect(ManagerUrls.Instance().NewsEdit(0), true);
        }

        /// <summary>
        /// Deletes each checked item through ForumPosts.DeletePost and then rebinds the list. With
        /// nothing checked, the loop does nothing.
        /// </summary>
        protected void BatchDeleteButton_Click(object sender, EventArgs e)
        {
            int[] itemIDs = GetSelectedIDs();

            for (int i = 0; i < itemIDs.Length; i++)
            {
                Forums.Components.ForumPosts.DeletePost(itemIDs[i]);
            }

            BindPagingInfo();
        }

        private void pager_PageIndexChanged(object sender, PagerEventArgs e)
        {
            BindPagingInfo();
        }


        /// <summary>
        /// Collects the IDs of checked rows from each Selector's value attribute, in repeater
        /// order. For example, rows with values 17 and 40 checked give {17, 40}.
        /// </summary>
        protected int[] GetSelectedIDs()
        {
            System.Collections.ArrayList itemIDs = new System.Collections.ArrayList();
            foreach (RepeaterItem item in repeater.Items)
            {
                CheckBox selector = item.FindControl("Selector") as CheckBox;
                if (selector != null && selector.Checked)
                {
                    // Convert.ToInt32 returns 0 for a null string, so a checkbox without a value
                    // attribute yields ID 0.
                    Int32 itemID = Convert.ToInt32(selector.Attributes["value"]);
                    itemIDs.Add(itemID);
                }
            }

            int[] ret = new int[itemIDs.Count];
            itemIDs.CopyTo(ret);

            return ret;
        }

    }
}
