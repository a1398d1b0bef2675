/*
 * Holds two controls for the news channel. NewsCategoryList loads its skin template, falling back
 * to a default when SkinName is null, and finds a SiteNewsCategoryRepeater in it once loading has
 * run. NewsBreadCrumb builds the crumb trail: it starts with the news home, then adds the category
 * for a list page, or the category and article for an article page. It reads the IDs from the
 * query string and keeps the looked-up category and post in fields for the rest of the control's
 * life.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Controls;

namespace SpaceBuilder.Web.Controls
{
    /// <summary>新闻分类列表</summary>
    public class NewsCategoryList : TemplatedWebControl
    {
        #region 事件

      

        #endregion

        #region 属性
        private SBContext wlContext;
        private SiteNewsCategoryRepeater repeater;

        #endregion

        #region OnInit
        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                this.ExternalSkinFileName = "News/Skin-NewsCategoryList.ascx";
            else
                this.ExternalSkinFileName = SkinName;

            wlContext = SBContext.Current;


            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Building the child controls here runs AttachChildControls, which fills the repeater
            // field from the template.
            this.EnsureChildControls();
        }
        #endregion

        #region AttachChildControls
        protected override void AttachChildControls()
        {

            repeater = this.FindControl("repeater") as SiteNewsCategoryRepeater;
          
        }
        #endregion
    }

    public class NewsBreadCrumb : BreadCrumbBase
    {
        #region 属性

        private SpaceBuilder.Forums.Components.Forum currentNewsCategory = null;

        private SpaceBuilder.Forums.Components.ForumPost currentNews = null;

        private int categoryID = -1;
        private int newsID = -1;

        #endregion


        /// <summary>
        /// Crumbs go into a queue in the order added, so the news home entry is always first.
        /// </summary>
        protected override void CreateCrumbNodes()
        {
            SpaceBuilder.Components.SBContext wlContext = SpaceBuilder.Components.SBContext.Current;

            CrumbNodes.Enqueue(GetAnchor(SpaceBuilder.Components.ResourceManager.GetString("ChannelName_News"), ChannelUrls.Instance().NewsHome()));

            // The page kind is found by a substring search of the raw URL, and a match must sit
            // after position 0. A URL naming neither page gets only the home crumb, and a list
            // page adds its category crumb only when categoryID is positive.
            if (wlContext.RawUrl.IndexOf("ListNews.aspx") > 0)
            {
                if (CategoryID > 0)
                {
                    CrumbNodes.Enqueue(GetAnchor(GetNewsCategoryName(CategoryID), ChannelUrls.Instance().NewsList(CategoryID)));
                }
            }
            else if (wlContext.RawUrl.IndexOf("ShowNews.aspx") > 0)
            {
                // The category crumb needs the thread, so it is skipped when none is found, while
                // the article crumb is always added, with an empty name when the lookup fails.
                // Repeated GetNewsThread calls reuse the cached post.
                if (GetNewsThread(NewsID) != null)
                    CrumbNodes.Enqueue(GetAnchor(GetNewsCategoryName(GetNewsThread(NewsID).SectionID), ChannelUrls.Instance().NewsList(GetNewsThread(NewsID).SectionID)));
                CrumbNodes.Enqueue(GetAnchor(GetNewsThreadName(NewsID), ChannelUrls.Instance().NewsShow(NewsID)));
            }

        }
        private string GetNewsCategoryName(int categoryID)
        {
            string name = string.Empty;

            SpaceBuilder.Forums.Components.Forum category = GetNewsCategory(categoryID);
            if (category != null)
            {
                name = category.SectionName;
            }
            return name;
        }

        private string GetNewsThreadName(int newsID)
        {
            string name = string.Empty;

            SpaceBuilder.Forums.Components.ForumPost thread = GetNewsThread(newsID);
            if (thread != null)
            {
                name = thread.Subject;
            }
            return name;
        }

        /// <summary>
        /// The first non-null category found is kept and returned on every later call whatever ID
        /// is passed; a null result is not kept, so the lookup runs again next time.
        /// </summary>
        private SpaceBuilder.Forums.Components.Forum GetNewsCategory(int categoryID)
        {
            if (currentNewsCategory == null)
            {
                currentNewsCategory = SpaceBuilder.Forums.Components.Forums.GetForum(categoryID);
            }
            return currentNewsCategory;
        }

        /// <summary>
        /// Same caching as GetNewsCategory: the post found for the first ID is reused, and a failed
        /// lookup is tried again on each call.
        /// </summary>
        private SpaceBuilder.Forums.Components.ForumPost GetNewsThread(int newsID)
        {
            if (currentNews == null)
            {
                currentNews = SpaceBuilder.Forums.Components.ForumPosts.GetThreadByPostID(newsID);
            }
            return currentNews;
        }

        private int CategoryID
        {
            get
            {
                // -1 marks the ID as not yet read; when the query string yields the default -1 it
                // is read again on the next access.
                if (categoryID == -1)
                {
                    categoryID = SpaceBuilder.Components.SBContext.Current.GetIntFromQueryString("categoryID", -1);
                }
                return categoryID;
            }
        }

        private int NewsID
        {
            get
            {
                if (newsID == -1)
                {
                    newsID = SpaceBuilder.Components.SBContext.Current.GetIntFromQueryString("newsID", -1);
                }
                return newsID;
            }
        }
    }
}
