using System;
using System.Web.UI.WebControls;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 站点资讯的列表：资讯类别（不属于圈子的论坛版块）中的主题，最新的在前，分页
    /// The list of the site's news: the threads of the news categories (the forums of no club),
    /// the latest first, a page at a time.
    /// </summary>
    public class SiteNewsThreadRepeater : Repeater
    {
        private int forumID = -1;
        /// <summary>
        /// 资讯类别，不大于0时为全部类别
        /// The news category; 0 or less for all.
        /// </summary>
        public int ForumID
        {
            get { return forumID; }
            set { forumID = value; }
        }

        private string subject = string.Empty;
        /// <summary>
        /// 标题中包含的文字
        /// Text that the subject contains.
        /// </summary>
        public string Subject
        {
            get { return subject; }
            set { subject = value ?? string.Empty; }
        }

        private int pageIndex = 0;
        /// <summary>
        /// 页次，从0开始
        /// The page, from 0.
        /// </summary>
        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }

        private int displayItemCount = 20;
        /// <summary>
        /// 每页的条数
        /// How many items a page holds.
        /// </summary>
        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }

        private PagingDataSet<ForumThread> entities = null;
        /// <summary>
        /// 最近一次绑定的资讯
        /// The news of the last binding.
        /// </summary>
        public PagingDataSet<ForumThread> Entities
        {
            get { return entities; }
        }

        /// <summary>
        /// 按类别、标题和页次读取资讯并绑定
        /// Reads the news by category, subject and page, and binds them.
        /// </summary>
        public void Bind()
        {
            ForumThreadQuery query = new ForumThreadQuery();
            query.ClubID = 0;
            query.ForumType = ForumType.Announcement;
            query.ForumID = ForumID;
            query.Subject = Subject;
            query.PageIndex = PageIndex;
            query.PageSize = DisplayItemCount;
            query.SortBy = SortThreadsBy.PostDate;
            query.SortOrder = SortOrder.Descending;
            entities = ForumPosts.GetThreads(query);
            DataSource = entities.Records;
            DataBind();
        }

        /// <summary>
        /// 还没有绑定时在呈现前绑定
        /// Binds before rendering when not bound yet.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            if (entities == null)
                Bind();
            base.OnPreRender(e);
        }
    }
}
