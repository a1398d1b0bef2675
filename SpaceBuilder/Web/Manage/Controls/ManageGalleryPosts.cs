/*
 * Lists gallery picture comments for gallery administrators in a paged, filterable repeater, and
 * lets them approve, unapprove or delete the checked comments. Bind builds a GalleryCommentQuery
 * from the pager's page index, the approval-status drop-down, the body-keyword box and the user-ID
 * box. It then fills the repeater and gives the pager the total record count. During ItemDataBound
 * each row stores its comment's section and post IDs as attributes on the row checkbox, and the
 * bulk-action handlers read those IDs back from the checkboxes. Every search, page change and bulk
 * action ends by calling Bind again, so the list shows the result.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Galleries.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Controls;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Utils;
using SpaceBuilder.Web.Manage;

namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// 相册评论管理
    /// </summary>
    public class ManageGalleryPosts : ManageBaseControl
    {
        #region 私有变量

        /// <summary>
        /// 评论搜索
        /// </summary>
        private TextBox bodyKeywords;

        /// <summary>
        /// 用户ID搜索
        /// </summary>
        private TextBox userID;

        /// <summary>
        /// 搜索按钮
        /// </summary>
        private LinkButton searchButton;

        /// <summary>
        /// 评论状态
        /// </summary>
        private ApproveStatusDropDownList approveStatus;

        /// <summary>
        /// 通过审核按钮
        /// </summary>
        private LinkButton approveButton;
        /// <summary>
        /// 没有通过审核按钮
        /// </summary>
        private LinkButton moderateButton;

        /// <summary>
        /// 删除评论按钮
        /// </summary>
        private LinkButton deleteButton;

        /// <summary>
        /// 分页控件
        /// </summary>
        private PostBackPager pager;
        
        /// <summary>
        /// 评论repeater
        /// </summary>
        private Repeater galleryPostRepeater;

        #endregion

        #region 重载的方法
        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = "Galleries/Skin-ManageGalleryPosts.ascx";

            base.OnInit(e);
        }

        protected override void Authorize()
        {
            base.Authorize();
            if (!SBContext.Current.User.IsGalleryAdministrator)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.InvalidPermission);
         
        }

        /// <summary>
        /// Only the first request binds with the default filters; on postbacks the event handlers
        /// rebind. The title is set on every request.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();

            if (!Page.IsPostBack)
            {
                Bind();
            }
            SetPageTitle("站点图片评论管理");
        }

        protected override void AttachChildControls()
        {
            //搜索
            bodyKeywords = FindControl("BodyKeywords") as TextBox;
            userID = FindControl("UserID") as TextBox;
            searchButton = FindControl("SearchButton") as LinkButton;
            if (searchButton != null) 
                searchButton.Click += new EventHandler(searchButton_Click);
            //通常操作
            approveStatus = FindControl("ApproveStatus") as ApproveStatusDropDownList;
            approveButton = FindControl("ApproveButton") as LinkButton;
            if(approveButton != null) approveButton.Click += new EventHandler(Approve_Click);
            moderateButton = FindControl("ModerateButton") as LinkButton;
            if (moderateButton != null) moderateButton.Click += new EventHandler(Moderate_Click);
            deleteButton = FindControl("DeleteButton") as LinkButton;
            if (deleteButton != null)
            {
                deleteButton.Click += new EventHandler(Delete_Click);
                // The browser confirm returns false when the user declines, which cancels the
                // postback, so Delete_Click runs only after the user confirms.
                deleteButton.Attributes.Add("onclick", "if ( !confirm('是否删除选中的评论？') ) {return false; } ");
            }
            pager = FindControl("Pager") as PostBackPager;
            if (pager != null) pager.PageIndexChanged += new PagerEventHandler(pager_PageIndexChanged);
            galleryPostRepeater = FindControl("GalleryPostRepeater") as Repeater;
            if (galleryPostRepeater != null) galleryPostRepeater.ItemDataBound += new RepeaterItemEventHandler(galleryPostRepeater_ItemDataBound);
        }
        #endregion
        #region public method

        /// <summary>
        /// 绑定数据
        /// </summary>
        public void Bind()
        {
            //搜索条件
            GalleryCommentQuery query = new GalleryCommentQuery();
            // DisplayItemCount sets both the query's page size and the pager's page size, so the
            // rows fetched and the page count stay consistent.
            query.PageSize = DisplayItemCount;
            query.PageIndex = pager.PageIndex;
            query.IgnorePaging = false;
            // The filter is read straight from the drop-down, not from the ApprovalStatus
            // view-state property.
            query.ApproveStatus = approveStatus.SelectedValue;
            query.SortBy = GalleryCommentsSortBy.PostDate;
            query.SortOrder = SortOrder.Descending;

            // An empty box applies no body filter; otherwise the trimmed text is used, so " cat "
            // searches for "cat".
            if (!TunyNet.Utils.ValueHelper.IsNullOrEmpty(bodyKeywords.Text)) query.BodyKeywords = bodyKeywords.Text.Trim();

            if (!TunyNet.Utils.ValueHelper.IsNullOrEmpty(userID.Text))
            {
                // The box text is trimmed and parsed as an integer, so " 42 " limits the list to
                // comments by user 42.
                query.UserID = int.Parse(userID.Text.Trim());
            }

            //获取评论
            PagingDataSet<GalleryComment> comments = GalleryComments.GetComments(query);

            if (galleryPostRepeater != null)
            {
                galleryPostRepeater.DataSource = comments.Records;
                galleryPostRepeater.DataBind();
            }
            // The pager needs the total count, not just this page's rows; for example, 25 records
            // at 10 per page make three pages.
            if (pager != null)
            {
                pager.PageSize = DisplayItemCount;
                pager.TotalRecords = comments.TotalRecords;
            }
        }

        #endregion

        #region private method

        private void galleryPostRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows carry a GalleryComment; header, footer and separator rows are
            // skipped.
            if (e.Item.ItemType == ListItemType.Item
               || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                GalleryComment galleryComment = e.Item.DataItem as GalleryComment;

                CheckBox selcetor = e.Item.FindControl("Selector") as CheckBox;
                if (selcetor != null)
                {
                    // These attributes are the only link between a checked row and its comment
                    // when the approve, moderate and delete handlers run.
                    selcetor.Attributes["SectionID"] = galleryComment.SectionID.ToString();
                    selcetor.Attributes["PostID"] = galleryComment.PostID.ToString();
                }

                HyperLink title = e.Item.FindControl("Subject") as HyperLink;
                if (title != null)
                {
                    title.Text = TunyNet.Utils.StringUtils.Trim(galleryComment.Subject, 15);
                    title.NavigateUrl = GalleryUrls.Instance().ViewPicture(galleryComment.SectionID, galleryComment.PostID);
                }

                Literal IPAdress = e.Item.FindControl("IPAdress") as Literal;
                if (IPAdress != null)
                {
                    IPAdress.Text = galleryComment.UserHostAddress;
                }

                Label body = e.Item.FindControl("Body") as Label;
                if (body != null)
                {
                    // The displayed body is trimmed to 240 and HTML-encoded; the tooltip keeps a
                    // longer 1000 trim of the same body.
                    body.Text = HttpUtility.HtmlEncode(TunyNet.Utils.HtmlUtils.TrimHtml(galleryComment.Body, 240));
                    body.ToolTip = TunyNet.Utils.HtmlUtils.TrimHtml(galleryComment.Body, 1000);
                }

                Image isModerated = e.Item.FindControl("IsModerated") as Image;
                if (isModerated != null)
                {
                    if (galleryComment.IsApproved)
                    {
                        isModerated.ImageUrl = "~/Utility/Icons/icon_true.gif";
                        isModerated.ToolTip = "该评论已经通过审核";
                    }
                    else
                    {
                        isModerated.ImageUrl = "~/Utility/Icons/icon_false.gif";
                        isModerated.ToolTip = "该评论未通过审核";
                    }
                }

                HyperLink postedBy = e.Item.FindControl("PostedBy") as HyperLink;
                if (postedBy != null)
                {
                    // The name is always shown, encoded, but it becomes a link to the user's
                    // gallery channel only when UserID is greater than zero.
                    postedBy.Text = HttpUtility.HtmlEncode(galleryComment.User.CommonName);
                    if(galleryComment.UserID > 0)
                        postedBy.NavigateUrl = UserUrls.Instance().UserChannelHome(galleryComment.UserID,UserDomainMenuType.Gallery);
                }

                Literal datePosted = e.Item.FindControl("DatePosted") as Literal;
                if (datePosted != null)
                {
                    datePosted.Text = Formatter.FormatDate(galleryComment.PostDate);
                }
            }
        }

        #endregion

        #region event

        private void pager_PageIndexChanged(object sender, PagerEventArgs e)
        {
            Bind();
        }

        private void searchButton_Click(object sender, EventArgs e)
        {
            Bind();
        }

        private void Approve_Click(object sender, EventArgs e)
        {
            // Walks every row on the current page and sends each checked row's section and post
            // IDs to ApproveComment with the approve flag true.
            foreach (RepeaterItem item in galleryPostRepeater.Items)
            {
                CheckBox select = item.FindControl("Selector") as CheckBox;
                if (select != null && select.Checked )
                {
                    int sectionID = Convert.ToInt32(select.Attributes["SectionID"]);
                    int postID = Convert.ToInt32(select.Attributes["PostID"]);

                    GalleryComments.ApproveComment(sectionID,postID,true,true);
                }
            }
            Bind();
        }

        private void Moderate_Click(object sender, EventArgs e)
        {
            foreach (RepeaterItem item in galleryPostRepeater.Items)
            {
                CheckBox select = item.FindControl("Selector") as CheckBox;
                if (select != null && select.Checked)
                {
                    int sectionID = Convert.ToInt32(select.Attributes["SectionID"]);
                    int postID = Convert.ToInt32(select.Attributes["PostID"]);

                    // Same walk as Approve_Click, but passes false as the third argument, so the
                    // checked comments are marked as not approved.
                    GalleryComments.ApproveComment(sectionID, postID, false,true);
                }
            }
            Bind();
        }

        void Delete_Click(object sender, EventArgs e)
        {
            foreach (RepeaterItem item in galleryPostRepeater.Items)
            {
                CheckBox select = item.FindControl("Selector") as CheckBox;
                if (select != null && select.Checked)
                {
                    int sectionID = Convert.ToInt32(select.Attributes["SectionID"]);
                    int postID = Convert.ToInt32(select.Attributes["PostID"]);

                    // Deletes each checked comment; the rebind that follows can leave the current
                    // page with fewer rows.
                    GalleryComments.DeleteComment(sectionID, postID,true);
                }
            }
            Bind();
        }

        protected void ApproveStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Saves the selection in view state and rebinds; Bind itself still takes the filter
            // from the drop-down.
            ApprovalStatus = approveStatus.SelectedValue;
            Bind();
        }

        #endregion

        #region public proopertis

        /// <summary>
        /// Null whenever view state holds no value under "ApprovalStatus".
        /// </summary>
        public ApprovalStatus? ApprovalStatus
        {
            get
            {
                object o = ViewState["ApprovalStatus"];
                if (o != null)
                    return (ApprovalStatus)o;
                return null;
            }
            set
            {
                ViewState["ApprovalStatus"] = value;
            }
        }

        /// <summary>
        /// Sets the rows per page for both the query and the pager; the default is 10.
        /// </summary>
        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }
        private int displayItemCount = 10;

        #endregion
    }
}
