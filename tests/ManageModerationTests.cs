/*
 * Drives the console's moderation pages for clubs, events, blog posts, bookmarks and gallery
 * pictures through a Site signed in as the administrator, after creating the records directly
 * through the component classes. Each test seeds rows under a unique word, searches through the
 * page's SearchButton with field/value pairs, counts that word in the returned HTML with Count,
 * ticks row boxes through Tick, and then checks both the page and the store after approving,
 * moderating or deleting. The last test walks a list of console pages with accounts that lack the
 * needed role and expects each of them to fail with the site's exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;
using SpaceBuilder.Blogs.Components;
using SpaceBuilder.Bookmarks.Components;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Galleries.Components;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Tests
{
    /// <summary>The console's searches and moderation of clubs, events, blogs, bookmarks and galleries (009 Manage controls, part 2) over HTTP, and the refusals.</summary>
    public class ManageModerationTests : ComponentTest
    {
        /// <summary>The end of the name of the box in the row that holds the text, with "on" to tick it.</summary>
        private static string[] Tick(Site site, params string[] texts)
        {
            // For each text, RowControl names that row's Selector box and "on" follows it, so
            // Tick(site, "a", "b") yields four strings that PostBack reads as two name/value
            // pairs.
            return texts.SelectMany(t => new[] { ManageMemberTests.RowControl(site, t, "Selector"), "on" }).ToArray();
        }

        private static int Count(Site site, string text)
        {
            // Regex.Escape makes the text match literally, so characters such as '.' or '&' count
            // as themselves. The whole HTML is searched, not only the result rows, and matches
            // never overlap.
            return Regex.Matches(site.Html, Regex.Escape(text)).Count;
        }

        [Fact]
        public void ClubsAndEventsAreSearchedByNameAndStatusAndActedOn()
        {
            // A unique prefix keeps the name search to this run's club and events, whatever else
            // earlier runs left in the database.
            string prefix = ClubTests.Unique("查找");
            Club club = new Club { ClubName = prefix + "圈子", DomainName = ClubTests.Unique("d") };
            Clubs.Components.Clubs.CreateClub(ClubTests.NewUser(), club);
            Site site = ManageMemberTests.Admin();
            site.Get("Manage/ManageClubs.aspx");
            // A search that pairs the name with the unapproved status must miss the new club; the
            // next assertion shows it is left out.
            site.PostBack("SearchButton", "ClubName", prefix, "Status", ((int)ClubStatus.Unapproved).ToString());
            // The search ends on a URL whose query holds the chosen status, so the filter is
            // carried in the address rather than only in the form.
            Assert.Contains("Status=11", site.Url.Query);
            Assert.DoesNotContain(prefix + "圈子", site.Html);
            // With -1 as the status, the same name search finds the one club, and the count
            // sentence reports exactly one.
            site.PostBack("SearchButton", "ClubName", prefix, "Status", "-1");
            Assert.Contains("有 <span class='stress'>1 </span>个圈子满足搜索条件", site.Html);
            // The club's link is read from its anchor and HTML-decoded so that any &amp; in the
            // href becomes &; TrimStart turns the root-relative path into the relative form that
            // Get takes.
            string home = WebUtility.HtmlDecode(Regex.Match(site.Html, "href=\"([^\"]*)\">" + prefix + "圈子</a>").Groups[1].Value);
            site.Get(home.TrimStart('/'));
            Assert.Contains(prefix + "圈子", site.Html);

            EventThread ongoing = ManageContentTests.NewEvent(prefix + "进行", 0, EventStatus.Published);
            EventThread finished = ManageContentTests.NewEvent(prefix + "结束", 0, EventStatus.Finished);
            site.Get("Manage/ManageEvents.aspx");
            site.PostBack("SearchButton", "EventName", prefix, "Status", ((int)EventStatus.Finished).ToString());
            Assert.Contains(prefix + "结束", site.Html);
            // Splitting on "<p>" cuts the page into one chunk per listed item; Single requires
            // exactly one chunk to hold the finished event, and that chunk must carry the finished
            // label.
            Assert.Contains("已结束", Regex.Split(site.Html, "<p>").Single(r => r.Contains(prefix + "结束")));
            Assert.DoesNotContain(prefix + "进行", site.Html);
            // A finished event's management link opens ShowEvent with ShowMode=1, while the
            // ongoing event's link (checked below) opens the editor.
            Assert.Contains("href=\"/Events/ShowEvent.aspx?EventID=" + finished.EventID + "&amp;ShowMode=1\" target=\"_blank\">管理", site.Html);
            site.PostBack("SearchButton", "EventName", prefix, "Status", "-1");
            Assert.Contains("href=\"/Events/EventEditor.aspx?EventID=" + ongoing.EventID + "\" target=\"_blank\">管理", site.Html);
            // The row's own delete button removes only the ongoing event; the finished one must
            // stay listed.
            site.PostBack(ManageMemberTests.RowControl(site, prefix + "进行", "DeleteButton"));
            Assert.DoesNotContain(prefix + "进行", site.Html);
            Assert.Contains(prefix + "结束", site.Html);
            // Null from GetEvent shows that the delete reached the store, not just the page.
            Assert.Null(Events.Components.Events.GetEvent(ongoing.EventID, false));
        }

        [Fact]
        public void BlogArticlesAndCommentsAreFoundByKeywordUserAndStatePagedApprovedAndDeleted()
        {
            string word = ClubTests.Unique("文");
            User user = Users.Create(new User { UserName = ClubTests.Unique("b"), Password = "secret", NickName = "写手" });
            Weblog weblog = Weblogs.GetWeblog(user.UserName, false, true);
            // Twenty-six threads, word00 to word25, all public except word03; the two-digit format
            // keeps each subject distinct as a whole.
            List<BlogThread> threads = Enumerable.Range(0, 26).Select(i => BlogPosts.CreateThread(new BlogThread
            {
                SectionID = weblog.SectionID, UserID = user.UserID, Author = user.DisplayName, Subject = word + i.ToString("00"), Body = "正文", IsPublic = i != 3
            })).ToList();
            // Two pending comments and one approved comment on the first thread, all containing
            // the word.
            foreach (bool approved in new[] { false, false, true })
                BlogPosts.CreatePost(new BlogPost
                {
                    ParentID = threads[0].PostID, ThreadID = threads[0].ThreadID, SectionID = weblog.SectionID, BlogPostType = BlogPostType.Comment,
                    UserID = user.UserID, Author = user.DisplayName, Subject = "re", Body = word + (approved ? "好评" : "待审"), IsApproved = approved
                });

            Site site = ManageMemberTests.Admin();
            site.Get("Manage/ManageBlogThreads.aspx");
            site.PostBack("SearchButton", "Subject", word);
            // Twenty-six matches but 25 shown, so the first page holds 25 rows and the second page
            // (index 1) holds the last one.
            Assert.Equal(25, Count(site, ">" + word));
            site.PostBackEvent("Pager", "1");
            Assert.Equal(1, Count(site, ">" + word));
            site.PostBackEvent("Pager", "0");
            // Subject is sent empty so the previous keyword no longer filters. Ticking
            // IsPublicFilter drops word03, leaving exactly 25 public threads, which all fit on one
            // page.
            site.PostBack("SearchButton", "Subject", "", "UserID", user.UserID.ToString(), "IsPublicFilter", "on");
            Assert.Equal(25, Count(site, ">" + word));
            Assert.DoesNotContain(">" + word + "03<", site.Html);
            // The trailing "<" ties each text to the end of the subject in its row. Deleting two
            // of the 25 leaves 23.
            site.PostBack("BatchDeleteButton", Tick(site, word + "25<", word + "24<"));
            Assert.Equal(23, Count(site, ">" + word));
            // threads[25] is word25, so its absence from the store confirms the batch delete.
            Assert.Null(BlogPosts.GetThread(threads[25].PostID, false, false, false));

            site.Get("Manage/ManageBlogPosts.aspx");
            // Only the two pending comments match the disapproved filter; the approved one is not
            // listed.
            site.PostBack("SearchButton", "BodyKeywords", word, "ApproveStatus", ((int)ApprovalStatus.Disapproved).ToString());
            Assert.Equal(2, Count(site, ">" + word + "待审<"));
            Assert.Equal(0, Count(site, ">" + word + "好评<"));
            // Both pending rows contain this text, but only one box is ticked, so approving leaves
            // one pending row.
            site.PostBack("ApproveButton", Tick(site, word + "待审"));
            Assert.Equal(1, Count(site, ">" + word + "待审<"));
            // The approved filter now shows the comment approved just now, which still has the
            // pending wording, alongside the originally approved one.
            site.PostBack("SearchButton", "ApproveStatus", ((int)ApprovalStatus.Approved).ToString());
            Assert.Equal(1, Count(site, ">" + word + "待审<"));
            Assert.Equal(1, Count(site, ">" + word + "好评<"));
            // An empty approval status with the user filter lists every state, so the delete below
            // can reach comments of both states.
            site.PostBack("SearchButton", "ApproveStatus", "", "UserID", user.UserID.ToString());
            // One pending-worded row and the approved row are ticked. Afterwards exactly one
            // pending comment remains and none approved.
            site.PostBack("DeleteButton", Tick(site, word + "待审", word + "好评"));
            Assert.Equal(1, Count(site, ">" + word + "待审<"));
            Assert.Equal(0, Count(site, ">" + word + "好评<"));
        }

        [Fact]
        public void BookmarksAndTheirCommentsAreFoundByKeywordUserAndPrivacyAndDeleted()
        {
            string word = ClubTests.Unique("摘");
            User user = ClubTests.NewUser();
            List<UserBookmark> saved = Enumerable.Range(0, 3).Select(i =>
            {
                // Bookmark 0 has an ampersand in its title to check encoding, bookmark 2 is
                // private, and bookmark 1 is plain.
                UserBookmark ub = new UserBookmark { BookmarkUrl = "http://example.com/" + word + i, Title = word + i + (i == 0 ? " & 链接" : ""), Category = BookmarkCategory.Article, IsPrivate = i == 2, UserID = user.UserID, Author = user.UserName };
                Bookmarks.Components.Bookmarks.CreateUserBookmark(ub);
                return ub;
            }).ToList();
            foreach (string comment in new[] { "赞", "好", "妙" })
                Bookmarks.Components.Bookmarks.CreateComment(new BookmarkComment { BookmarkID = saved[0].BookmarkID, UserID = user.UserID, Author = user.UserName, Comment = word + comment });

            Site site = ManageMemberTests.Admin();
            site.Get("Manage/ManageBookmarks.aspx");
            // With the public filter ticked only bookmarks 0 and 1 match.
            site.PostBack("SearchButton", "Subject", word, "IsPublicFilter", "on");
            Assert.Equal(2, Count(site, ">" + word));
            // The page is loaded afresh before searching by user. The count of 3 that follows
            // includes the private bookmark.
            site.Get("Manage/ManageBookmarks.aspx");
            site.PostBack("SearchButton", "UserID", user.UserID.ToString());
            Assert.Equal(3, Count(site, ">" + word));
            // The & in bookmark 0's title comes back HTML-encoded in the listing.
            Assert.Contains(">" + word + "0 &amp; 链接<", site.Html);
            Assert.Contains("href=\"/Bookmarks/ShowBookmark.aspx?BookmarkID=" + saved[1].BookmarkID + "\"", site.Html);
            // Anchoring ">" and "<" on both sides limits each text to the exact title. Deleting
            // bookmarks 1 and 2 leaves only bookmark 0.
            site.PostBack("BatchDeleteButton", Tick(site, ">" + word + "1<", ">" + word + "2<"));
            Assert.Equal(1, Count(site, ">" + word));
            Assert.Null(Bookmarks.Components.Bookmarks.GetBookmark(saved[1].BookmarkID, false, false));

            site.Get("Manage/ManageBookmarkComments.aspx");
            site.PostBack("SearchButton", "BodyKeywords", word, "UserID", user.UserID.ToString());
            Assert.Equal(3, Count(site, ">" + word));
            site.PostBack("DeleteButton", Tick(site, word + "赞", word + "妙"));
            // "." matches exactly one character after the word, so the list of matches is the set
            // of remaining comments; only the middle one survives the delete.
            Assert.Equal(new[] { ">" + word + "好<" }, Regex.Matches(site.Html, ">" + word + ".<").Cast<Match>().Select(m => m.Value));
        }

        [Fact]
        public void PicturesAndTheirCommentsAreFoundByKeywordUserAndStatePagedApprovedAndDeleted()
        {
            string word = ClubTests.Unique("图");
            User user = Users.Create(new User { UserName = ClubTests.Unique("p"), Password = "secret", NickName = "摄影" });
            SignIn(user.UserName);
            Gallery gallery = Galleries.Components.Galleries.GetGallery(user.UserName, false, true);
            // Eleven pictures, word00 to word10, each stored as a.png from the same bytes. The
            // owner is signed in first, before the gallery is fetched.
            List<Picture> pictures = Enumerable.Range(0, 11).Select(i =>
            {
                byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
                Picture picture = new Picture { UserID = user.UserID, Author = user.DisplayName, Subject = word + i.ToString("00"), Body = "说明" };
                Pictures.CreatePicture(gallery.SectionID, picture, new PostAttachment { FileName = "a.png", FriendlyFileName = "a.png", ContentType = "image/png", Length = png.Length, Content = new MemoryStream(png) });
                return picture;
            }).ToList();
            // Comments go to the last picture: two pending and one approved.
            foreach (bool approved in new[] { false, false, true })
                GalleryComments.CreateComment(pictures[10].PostID, new GalleryComment { UserID = user.UserID, Author = user.DisplayName, Subject = "re", Body = word + (approved ? "好评" : "待审"), IsApproved = approved });

            Site site = ManageMemberTests.Admin();
            site.Get("Manage/ManageGalleryThreads.aspx");
            site.PostBack("SearchButton", "SubjectKeywords", word, "UserID", user.UserID.ToString());
            // Eleven pictures but 10 listed, so the page size here is 10, and page index 1 shows
            // the remaining one.
            Assert.Equal(10, Count(site, ">" + word));
            site.PostBackEvent("Pager", "1");
            Assert.Equal(1, Count(site, ">" + word));
            site.PostBackEvent("Pager", "0");
            // Deleting word00 and word01 leaves nine pictures, all on the first page.
            site.PostBack("BatchDeleteButton", Tick(site, ">" + word + "00<", ">" + word + "01<"));
            Assert.Equal(9, Count(site, ">" + word));
            Assert.Null(Pictures.GetPicture(pictures[1].PostID, false, false, false));

            site.Get("Manage/ManageGalleryPosts.aspx");
            site.PostBack("SearchButton", "BodyKeywords", word, "ApproveStatus", ((int)ApprovalStatus.Disapproved).ToString());
            Assert.Equal(2, Count(site, ">" + word + "待审<"));
            // Only one of the two pending rows is ticked, so one pending comment remains.
            site.PostBack("ApproveButton", Tick(site, ">" + word + "待审<"));
            Assert.Equal(1, Count(site, ">" + word + "待审<"));
            // The approved filter shows two comments: the original approved one and the one
            // approved just now, which still has the pending wording.
            site.PostBack("SearchButton", "ApproveStatus", ((int)ApprovalStatus.Approved).ToString(), "UserID", user.UserID.ToString());
            Assert.Equal(2, Count(site, ">" + word));
            // ModerateButton on the approved-worded row, then DeleteButton on the pending-worded
            // row that was approved: both leave the approved listing, so the count drops to 0.
            site.PostBack("ModerateButton", Tick(site, ">" + word + "好评<"));
            site.PostBack("DeleteButton", Tick(site, ">" + word + "待审<"));
            Assert.Equal(0, Count(site, ">" + word));
            site.PostBack("SearchButton", "ApproveStatus", "");
            // With no state filter, two comments remain in this order: the moderated one, still
            // stored, and the pending comment that was never approved. ".." matches the two
            // characters after the word.
            Assert.Equal(new[] { ">" + word + "好评<", ">" + word + "待审<" }, Regex.Matches(site.Html, ">" + word + "..<").Cast<Match>().Select(m => m.Value));
        }

        /// <summary>
        /// Console pages the refusal test visits. Some carry an ID in the query so that their
        /// editors open on a concrete record.
        /// </summary>
        private static readonly string[] Pages =
        {
            "ManageNews.aspx", "ManageNewsCategory.aspx", "EditNews.aspx?NewsID=0", "EditNewsCategory.aspx?CategoryID=0",
            "ManageCommendedUsers.aspx", "ManageCommendedUserTypes.aspx", "ManageCommendedItems.aspx", "ManageCommendedItemTypes.aspx",
            "CommendedItemEditor.aspx?CommendID=1", "CommendedItemTypeEditor.aspx", "CommendedUserEditor.aspx?CommendID=1", "CommendedUserTypeEditor.aspx",
            "ManageForumSections.aspx", "AddForumGroup.aspx", "EditForumGroup.aspx?ForumGroupID=1", "AddForumSection.aspx?ForumGroupID=1",
            "AddChildForumSection.aspx?ParentID=1", "EditForumSection.aspx?ForumID=1", "ManageClubs.aspx", "ManageClubCategories.aspx",
            "EditClubCategory.aspx", "ManageEvents.aspx", "ManageEventCategories.aspx", "EditEventCategory.aspx", "ManageBlogThreads.aspx",
            "ManageBlogPosts.aspx", "ManageBookmarks.aspx", "ManageBookmarkComments.aspx", "ManageGalleryThreads.aspx", "ManageGalleryPosts.aspx"
        };

        [Fact]
        public void MembersWithoutTheRightsAreRefusedEveryPage()
        {
            Site member = new Site();
            member.SignIn("member", "member888");
            User staff = ClubTests.NewUser();
            Roles.AddUserToRoles(staff.UserID, new[] { Roles.MemberAdministrator });
            Site memberAdministrator = new Site();
            memberAdministrator.SignIn(staff.UserName, "secret");
            // The member administrator reaches the file console and sees its file-comment link, so
            // the refusals below come from missing rights, not from a failed sign-in.
            memberAdministrator.Get("Manage/ManageFiles.aspx");
            Assert.Contains("href=\"/Manage/ManageFileComments.aspx\"", memberAdministrator.Html);
            foreach (Site site in new[] { member, memberAdministrator })
                foreach (string page in Pages)
                {
                    site.Get("Manage/" + page);
                    // A refusal shows as status 500 with SBException in the page. Passing the page
                    // name makes a failure name the page that was let through.
                    Assert.True(site.Status == HttpStatusCode.InternalServerError && site.Html.Contains("SBException"), page);
                }
            // The plain member is refused the file console that the member administrator could
            // open.
            member.Get("Manage/ManageFiles.aspx");
            Assert.Equal(HttpStatusCode.InternalServerError, member.Status);

            User editor = ClubTests.NewUser();
            // The news administrator role opens the news console but still not the blog console.
            Roles.AddUserToRoles(editor.UserID, new[] { Roles.NewsAdministrator });
            Site newsAdministrator = new Site();
            newsAdministrator.SignIn(editor.UserName, "secret");
            newsAdministrator.Get("Manage/ManageNews.aspx");
            Assert.Equal(HttpStatusCode.OK, newsAdministrator.Status);
            newsAdministrator.Get("Manage/ManageBlogThreads.aspx");
            Assert.Equal(HttpStatusCode.InternalServerError, newsAdministrator.Status);
        }
    }
}
