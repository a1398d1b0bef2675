/*
 * Exercises the blog components directly against the started site. Each test makes a fresh user
 * through NewBlogger and fetches the weblog made for that user. It then writes through Publish,
 * Comment or BlogPosts and reads back through BlogPosts, Tags, Permissions, the running Site or
 * the pings log. Every test builds its own user, so they share no records. The culture switch and
 * the delete-refusing handler change thread or shared state, and both are undone in finally
 * blocks.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Xunit;
using SpaceBuilder.Blogs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using TunyNet.Caching;
using TunyNet.Data.Utils;

namespace SpaceBuilder.Tests
{
    /// <summary>The blog jobs (003) through BlogPosts, Weblogs and the post modules.</summary>
    public class BlogTests : ComponentTest
    {
        /// <summary>A new user, who gets a weblog from AutoCreateBlog.</summary>
        private static User NewBlogger()
        {
            User user = new User();
            // The "N" format gives 32 hex digits without hyphens, and ten of them keep the name
            // unique across runs against the same database.
            user.UserName = "blogger" + Guid.NewGuid().ToString("N").Substring(0, 10);
            user.Password = "secret";
            // The weblog's SectionName is built from this nickname; the first test expects
            // "写手的博客".
            user.NickName = "写手";
            return Users.Create(user);
        }

        /// <summary>
        /// Fills only section, author and text and leaves approval at its default, so the article
        /// counts as published; the ping test builds its draft separately with IsApproved false.
        /// </summary>
        private static BlogThread Publish(User user, Weblog weblog, string subject, string body)
        {
            BlogThread thread = new BlogThread();
            thread.SectionID = weblog.SectionID;
            thread.UserID = user.UserID;
            thread.Author = user.DisplayName;
            thread.Subject = subject;
            thread.Body = body;
            return BlogPosts.CreateThread(thread);
        }

        /// <summary>
        /// ParentID takes the thread's PostID while ThreadID takes its ThreadID, since the two are
        /// distinct ids. Approval is left to the caller so the moderation test can make a waiting
        /// comment.
        /// </summary>
        private static BlogPost Comment(BlogThread thread, string body, bool approved)
        {
            BlogPost comment = new BlogPost();
            comment.ParentID = thread.PostID;
            comment.ThreadID = thread.ThreadID;
            comment.SectionID = thread.SectionID;
            comment.BlogPostType = BlogPostType.Comment;
            comment.Subject = "re";
            comment.Body = body;
            comment.IsApproved = approved;
            return BlogPosts.CreatePost(comment);
        }

        [Fact]
        public void NewUserGetsAWeblogAndPublishesEditsAndListsArticles()
        {
            User user = NewBlogger();
            Weblog weblog = Weblogs.GetWeblog(user.UserName, false, true);
            Assert.NotNull(weblog);
            Assert.Equal("写手的博客", weblog.SectionName);

            UserTag tag = new UserTag { UserID = user.UserID, TagName = "旅行", TagType = TagType.Weblog_Thread };
            Tags.CreateUserTag(tag);
            BlogThread first = Publish(user, weblog, "第一篇", "<p>one</p>");
            // TagID was filled in by CreateUserTag above; only this article carries the tag, so
            // the by-tag listing must return exactly it.
            BlogThread tagged = new BlogThread { SectionID = weblog.SectionID, UserID = user.UserID, Subject = "second", Body = "two", TagIDs = new[] { tag.TagID } };
            BlogPosts.CreateThread(tagged);
            // A third article with empty subject and body, read back below as tagged.PostID + 1.
            Publish(user, weblog, "", "");

            first.Subject = "改过的";
            BlogPosts.UpdateThread(first);
            Assert.Equal("改过的", BlogPosts.GetThread(first.PostID, false, false, false).Subject);
            // Relies on post IDs being handed out in sequence, with nothing else created between
            // the tagged article and this one.
            Assert.Equal("", BlogPosts.GetThread(tagged.PostID + 1, false, false, false).Subject);

            // Three articles at two a page: page 0 holds 2 and page 1 (PageIndex is zero-based)
            // holds the remaining 1.
            BlogThreadQuery query = new BlogThreadQuery { SectionID = weblog.SectionID, PageSize = 2 };
            PagingDataSet<BlogThread> page = BlogPosts.GetBlogThreads(query, false);
            Assert.Equal(3, page.TotalRecords);
            Assert.Equal(2, page.Records.Count);
            query.PageIndex = 1;
            Assert.Single(BlogPosts.GetBlogThreads(query, false).Records);

            PagingDataSet<BlogThread> byTag = BlogPosts.GetBlogThreads(new BlogThreadQuery { SectionID = weblog.SectionID, TagName = "旅行", IncludeTags = true }, false);
            Assert.Equal("second", byTag.Records.Single().Subject);
            Assert.Equal("旅行", byTag.Records.Single().Tags.Single().TagName);
            // ItemCount is 1 because one article carries the tag; the same count is checked again
            // after the refused delete.
            Assert.Equal(1, Tags.GetUserTags(user.UserID, TagType.Weblog_Thread, false, true).Single().ItemCount);

            // All three articles were written this month, so the archive has one item with Count
            // 3, and filtering by its Date finds them again.
            ArchiveDataItem month = BlogPosts.GetStatByMonths(weblog.SectionID).Single();
            Assert.Equal(3, month.Count);
            Assert.Equal(DateTime.Now.Month, month.Date.Month);
            BlogThreadQuery byMonth = new BlogThreadQuery { SectionID = weblog.SectionID, BlogThreadType = BlogThreadType.Month, DateFilter = month.Date };
            Assert.Equal(3, BlogPosts.GetBlogThreads(byMonth, false).TotalRecords);
            // a day-first culture, with its own calendar, on the server lists the same month
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // th-TH uses the Thai Buddhist calendar by default, so its year numbers differ from
            // the Gregorian ones; the month filter must still find 3.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
            try { Assert.Equal(3, BlogPosts.GetBlogThreads(byMonth, false).TotalRecords); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            // One month earlier has no articles, so the filter must give 0.
            byMonth.DateFilter = month.Date.AddMonths(-1);
            Assert.Equal(0, BlogPosts.GetBlogThreads(byMonth, false).TotalRecords);

            // a handler that refuses the delete (by throwing) leaves the article and its tag count
            PostEventManager events = (PostEventManager)WebCache.Get(typeof(PostEventManager).FullName);
            // Throws only for the tagged article in the weblog application, so other post changes
            // on the shared PostEventManager pass through. It is unsubscribed in finally, so later
            // tests are not refused.
            SBPostEventHandler refuse = (post, e) => { if (post.PostID == tagged.PostID && e.ApplicationType == ApplicationType.Weblog) throw new SBException(SBExceptionType.AccessDenied); };
            events.PrePostChange += refuse;
            try { Assert.Throws<SBException>(() => BlogPosts.DeletePost(tagged.PostID)); }
            finally { events.PrePostChange -= refuse; }
            // The count stays 1, so the refused delete must not have lowered the tag's count.
            Assert.Equal(1, Tags.GetUserTags(user.UserID, TagType.Weblog_Thread, false, true).Single().ItemCount);
        }

        [Fact]
        public void CommentsAreApprovedAndDeleted()
        {
            User user = NewBlogger();
            Weblog weblog = Weblogs.GetWeblog(user.UserName, false, true);
            BlogThread thread = Publish(user, weblog, "有评论", "body");
            BlogPost waiting = Comment(thread, "等待审核", false);
            BlogPost approved = Comment(thread, "好", true);

            // Disapproved lists only the comment created with approved false.
            BlogCommentQuery query = new BlogCommentQuery { ThreadID = thread.ThreadID, CommentApprovalStatus = ApprovalStatus.Disapproved };
            Assert.Equal(waiting.PostID, BlogPosts.GetComments(query, false).Records.Single().PostID);

            BlogPosts.ApprovePost(new[] { waiting.PostID }, true);
            query.CommentApprovalStatus = ApprovalStatus.Approved;
            Assert.Equal(2, BlogPosts.GetComments(query, false).TotalRecords);
            // After approval both comments are counted, in the listing and in the thread's
            // ReplyCount.
            Assert.Equal(2, BlogPosts.GetThread(thread.PostID, false, false, false).ReplyCount);

            BlogPosts.DeletePost(approved.PostID);
            Assert.Null(BlogPosts.GetPost(approved.PostID, false, false));
            // Deleting one approved comment leaves one approved comment.
            Assert.Equal(1, BlogPosts.GetComments(query, false).TotalRecords);

            // Deleting the thread's post must also remove the waiting comment under it.
            BlogPosts.DeletePost(thread.PostID);
            Assert.Null(BlogPosts.GetThread(thread.PostID, false, false, false));
            Assert.Null(BlogPosts.GetPost(waiting.PostID, false, false));
        }

        [Fact]
        public void OnlyTheOwnerMayPost()
        {
            User owner = NewBlogger();
            Weblog weblog = Weblogs.GetWeblog(owner.UserName, false, true);
            User member = Users.FindUserByUsername("member");

            // Expectations: the owner may post; "member" may reply but not post; "admin" may post;
            // an unsaved new User may not even reply.
            Assert.True(Permissions.ValidatePermissions(weblog, Permission.Post, owner));
            Assert.False(Permissions.ValidatePermissions(weblog, Permission.Post, member));
            Assert.True(Permissions.ValidatePermissions(weblog, Permission.Reply, member));
            Assert.True(Permissions.ValidatePermissions(weblog, Permission.Post, Users.FindUserByUsername("admin")));
            Assert.False(Permissions.ValidatePermissions(weblog, Permission.Reply, new User()));
            // AccessCheck throws instead of returning false, and the exception type names the
            // missing new-post right.
            SBException refused = Assert.Throws<SBException>(() => WeblogPermission.AccessCheck(weblog, Permission.Post, member, null));
            Assert.Equal(SBExceptionType.NoNewPostPermission, refused.ExceptionType);
        }

        [Fact]
        public void ArticlesAreScrubbedAndCommentsFormattedBeforeTheyAreStored()
        {
            User user = NewBlogger();
            Weblog weblog = Weblogs.GetWeblog(user.UserName, false, true);
            // The subject carries markup; the body carries an event attribute, a script element
            // and a javascript: link.
            BlogThread thread = Publish(user, weblog, "<b>x</b>", "<p onclick=\"steal()\">hi</p><script>alert(1)</script><a href=\"javascript:go()\">a</a>");
            string body = BlogPosts.GetThread(thread.PostID, false, false, false).Body;
            Assert.Contains("<p>hi</p>", body);
            Assert.DoesNotContain("script", body);
            Assert.DoesNotContain("onclick", body);
            Assert.DoesNotContain("javascript:", body);
            // Markup in the subject is HTML-encoded rather than stripped.
            Assert.Equal("&lt;b&gt;x&lt;/b&gt;", BlogPosts.GetThread(thread.PostID, false, false, false).Subject);

            BlogPost comment = Comment(thread, "<i>ok</i><iframe src=\"http://x\"></iframe>", true);
            // Equal rather than Contains: the comment keeps <i>, drops the iframe with its
            // content, and gains nothing else.
            Assert.Equal("<i>ok</i>", BlogPosts.GetPost(comment.PostID, false, false).Body);
        }

        [Fact]
        public void TheRunningSiteServesTheWeblogsRsdDocument()
        {
            User user = NewBlogger();
            Weblog weblog = Weblogs.GetWeblog(user.UserName, false, true);
            Site site = new Site();
            site.Get("Blogs/rsd.ashx?ApplicationKey=" + user.UserName);
            XmlDocument rsd = new XmlDocument();
            rsd.LoadXml(site.Html);
            // The XPath walks rsd/service/apis/api from the document root; blogID must be the
            // weblog's SectionID, and apiLink must end in the MetaBlog handler for the same key.
            XmlElement api = (XmlElement)rsd.SelectSingleNode("rsd/service/apis/api");
            Assert.Equal(weblog.SectionID.ToString(), api.GetAttribute("blogID"));
            Assert.EndsWith("/Blogs/MetaBlog.ashx?ApplicationKey=" + user.UserName, api.GetAttribute("apiLink"));

            site.Get("Blogs/rsd.ashx?ApplicationKey=nobody-has-this-name");
            // A key with no weblog gives an empty response, not an error page.
            Assert.Equal("", site.Html);
        }

        [Fact]
        public void PublishingPingsTheUpdateServices()
        {
            User user = NewBlogger();
            Weblog weblog = Weblogs.GetWeblog(user.UserName, false, true);
            // The running site appends one line per ping to this file under Site.Root.
            string log = Path.Combine(Site.Root, ".run", "pings.log");
            // Each line is the weblog's name, a tab, then the weblog's path with its key.
            string expected = weblog.SectionName + "\t/Blogs/Default.aspx?ApplicationKey=" + user.UserName;

            // An unapproved draft, created first, must add no line of its own.
            BlogPosts.CreateThread(new BlogThread { SectionID = weblog.SectionID, UserID = user.UserID, Subject = "draft", IsApproved = false });
            Publish(user, weblog, "published", "now");
            // Polls for up to 50 × 100 ms = 5 s until the published article's line shows up.
            for (int i = 0; i < 50 && !(File.Exists(log) && File.ReadAllText(log).Contains(expected)); i++)
                Thread.Sleep(100);
            // Waits a further 300 ms, so that a duplicate line written late is also in the file
            // when Single counts the matches.
            Thread.Sleep(300);
            Assert.Single(File.ReadAllLines(log), l => l == expected);
        }
    }
}
