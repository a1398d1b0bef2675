/*
 * Shows a single news item, loaded as a forum post by the newsID query-string value, in a
 * skinnable templated control. OnLoad makes sure the skin's Subject, Body and PubDate literals are
 * attached, then binds on first request only. BindData fills those literals and adds the subject
 * to the browser title, and it leaves them empty when no post is found.
 */
using System;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Utils;
using SpaceBuilder.Forums.Components;

using TunyNet.Data.Utils;

namespace SpaceBuilder.Web.Controls
{
    public class NewsShow : TemplatedWebControl
    {
        private SBContext wlContext;

        #region 构造函数

        #region OnInit

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.ExternalSkinFileName = "News/Skin-NewsShow.ascx";
            else
                this.ExternalSkinFileName = this.SkinName;

            this.wlContext = SBContext.Current;

            base.OnInit(e);
        }


        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Loads the skin and runs AttachChildControls, so the literals are set before BindData
            // writes to them.
            this.EnsureChildControls();
           
            if (!Page.IsPostBack)
            {
                this.BindData();
            }

        }
        #endregion


        private Literal subject;
        private Literal body;
        private Literal pubDate;


        #region 重载基类方法

        protected override void AttachChildControls()
        {

            this.subject = this.FindControl("Subject") as Literal;
            this.body = this.FindControl("Body") as Literal;
            this.pubDate = this.FindControl("PubDate") as Literal;
        }

        #endregion



        #region 进行数据绑定

        /// <summary>
        /// The value -1 means "not read yet". The getter reads newsID from the query string on
        /// first use and also defaults to -1, so a missing parameter is read again on every access.
        /// </summary>
        private int newsID = -1;
        private int NewsID
        {
            get
            {
                if (newsID == -1)
                {
                    newsID = this.wlContext.GetIntFromQueryString("newsID", -1);
                }

                return newsID;
            }

            set { newsID = value; }
        }


        private void BindData()
        {

            ForumPost post = ForumPosts.GetPost(NewsID);

            if (post != null)
            {
                // The title joins the subject, the site-news label and the site name with the
                // browser title separator; with " - " it reads "Subject - 站点资讯 - SiteName".
                Header.AddTitle(string.Format("{1}{0}{2}{0}{3}", Globals.BrowserTitleSeparator, post.Subject, "站点资讯", Globals.SiteName), this.Context);

                
                this.subject.Text = post.Subject;
                this.body.Text = post.Body;


                this.pubDate.Text = Formatter.FormatDate(post.PostDate);
                
            }
        }

        #endregion
    }
}
