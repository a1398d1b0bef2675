/*
 * Drives the site's search and several shared controls over HTTP. Most tests read one Corpus,
 * built once through a Lazy: items of each kind carrying one unique word, eleven posts and clubs
 * carrying another, then the indexes rebuilt. Rebuild runs the console's two rebuild buttons and
 * moves the rebuilt files from each index's temp folder into its live folder; because Corpus calls
 * it after seeding, searches see every item it made. Other tests cover the area picker's two
 * lists, the content selector inside the event editor, the news channel's pages, and the sitemap
 * files written by a scheduled task, which are polled until they appear.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using SpaceBuilder.Blogs.Components;
using SpaceBuilder.Bookmarks.Components;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Files.Components;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Galleries.Components;
using SpaceBuilder.Posts.Components;
using Xunit;

namespace SpaceBuilder.Tests
{
    /// <summary>
    /// The search and the site's own controls (009 Search, Web/Controls, Components) over HTTP: the
    /// console's index rebuild, the search pages of each kind, the news channel, the area picker,
    /// the content selector and the scheduled sitemap.
    /// </summary>
    public class SearchTests : ComponentTest
    {
        /// <summary>A word that the search finds only in what one test run made.</summary>
        private static string Word()
        {
            // "kw" plus twelve hex digits of a new GUID: an ASCII word that nothing seeded by
            // another call contains.
            return "kw" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        private static User NewUser(string prefix)
        {
            // The user's password is "secret", which the tests that sign in through a Site rely
            // on.
            return Users.Create(new User { UserName = ClubTests.Unique(prefix), Password = "secret", NickName = "搜索" });
        }

        private static BlogThread Publish(User user, string subject)
        {
            Weblog weblog = Weblogs.GetWeblog(user.UserName, false, true);
            // The subject is repeated in the body, so a keyword search can match the post through
            // either field.
            return BlogPosts.CreateThread(new BlogThread { SectionID = weblog.SectionID, UserID = user.UserID, Author = user.DisplayName, Subject = subject, Body = "正文 " + subject, IsPublic = true });
        }

        private static Picture Upload(User user, string subject)
        {
            // The owner is signed in before the gallery is fetched and the picture is created; the
            // picture is stored as a.gif from the bytes of the base64 literal.
            SignIn(user.UserName);
            Gallery gallery = SpaceBuilder.Galleries.Components.Galleries.GetGallery(user.UserName, false, true);
            byte[] gif = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7");
            Picture picture = new Picture { UserID = user.UserID, Author = user.DisplayName, Subject = subject, Body = "图片 " + subject };
            Pictures.CreatePicture(gallery.SectionID, picture, new PostAttachment { FileName = "a.gif", FriendlyFileName = "a.gif", ContentType = "image/gif", Length = gif.Length, Content = new MemoryStream(gif) });
            return picture;
        }

        private static FileThread ShareFile(User user, string subject)
        {
            FileSection section = FileSections.GetSection(user.UserName, false);
            byte[] text = Encoding.UTF8.GetBytes("文件内容");
            PostAttachment attachment = new PostAttachment { SectionID = section.SectionID, UserID = user.UserID, FileName = "a.txt", FriendlyFileName = "a.txt", ContentType = "text/plain", Length = text.Length, Content = new MemoryStream(text) };
            FileThread thread = new FileThread { SectionID = section.SectionID, UserID = user.UserID, Author = user.DisplayName, Subject = subject, Body = "说明 " + subject };
            // The attachment is first added as temporary for the file gallery, and that result is
            // what the file thread is created with.
            FilePosts.CreateThread(thread, PostAttachments.AddTemporary(attachment, ApplicationType.FileGallery));
            return thread;
        }

        private static ForumThread PostInForum(Forum forum, User user, string subject)
        {
            ForumThread thread = new ForumThread { SectionID = forum.SectionID, ClubID = forum.ClubID, UserID = user.UserID, Author = user.DisplayName, Subject = subject, Body = "帖子 " + subject };
            return ForumPosts.CreateThread(thread, user);
        }

        private static Forum NewForum(int clubID, ForumType type)
        {
            Forum forum = new Forum { ClubID = clubID, ForumType = type, SectionName = ClubTests.Unique("版块") };
            // Create's result is used as the new forum's ID, and the forum is read back so that
            // the caller gets its stored state.
            return Forums.Components.Forums.GetForum(Forums.Components.Forums.Create(forum), false);
        }

        /// <summary>A news category, added in the console (so that the site's cached list of them has it).</summary>
        private static Forum NewNewsCategory()
        {
            string name = ClubTests.Unique("版块");
            Site site = ManageMemberTests.Admin();
            site.Get("Manage/EditNewsCategory.aspx?CategoryID=0");
            site.PostBack("SaveButton", "SectionName", name, "SectionDescription", "资讯", "SortOrder", "1");
            // The new category's ID is taken from its edit link in the listing shown after saving,
            // matched through the name and description just entered.
            string id = Regex.Match(site.Html, name + " 资讯\\s*<a href='/Manage/EditNewsCategory.aspx\\?CategoryID=(\\d+)'").Groups[1].Value;
            return Forums.Components.Forums.GetForum(int.Parse(id), false);
        }

        private static string NewClub(User owner, string name)
        {
            Club club = new Club { ClubName = name, DomainName = ClubTests.Unique("d"), Secrecy = ClubSecrecyType.Public, Brief = "简介 " + name };
            Clubs.Components.Clubs.CreateClub(owner, club);
            return name;
        }

        private static EventThread NewEvent(User sponsor, string name)
        {
            // Sign-up closes on day 6, the event runs from day 7 to day 8, and the area is looked
            // up by name, so the seeded areas must include it.
            EventThread eventThread = new EventThread
            {
                UserID = sponsor.UserID, Sponsor = sponsor.DisplayName, EventName = name,
                CategoryID = EventCategories.GetAllCategories().First().CategoryID, AreaID = Areas.GetAllAreas().First(a => a.Name == "海淀区").AreaID,
                Status = EventStatus.Published, SecrecyType = SecrecyType.Public,
                StartTime = DateTime.Now.AddDays(7), EndTime = DateTime.Now.AddDays(8), SignEndTime = DateTime.Now.AddDays(6)
            };
            // Body and address go on the event's ThreadPost rather than on the event itself.
            eventThread.ThreadPost.Body = "<p>活动 " + name + "</p>";
            eventThread.ThreadPost.Address = "香山";
            return Events.Components.Events.CreateEventThread(eventThread);
        }

        /// <summary>
        /// Rebuilds both indexes from the console and does the operator's part that its message
        /// asks for: the live folders get the rebuilt files of their temp folders.
        /// </summary>
        private static Site Rebuild()
        {
            Site admin = ManageMemberTests.Admin();
            admin.Get("Manage/Default.aspx");
            // The rebuild page is reached through the console's own link instead of a typed path,
            // so the link itself is checked as well.
            admin.Get(Regex.Match(admin.Html, "href=\"([^\"]*RebuildIndex.aspx)\"").Groups[1].Value);
            admin.Click("RebuildPostIndexButton");
            Assert.Contains("索引重建成功", admin.Html);
            admin.Click("RebuildUserIndexButton");
            Assert.Contains("用户索引重建成功", admin.Html);
            // Locking on the class's type keeps two callers in this process from moving the same
            // index files at once.
            lock (typeof(SearchTests))
            {
                // For each index, the live files are deleted, the rebuilt files are moved up from
                // temp, and temp is removed. Directory.GetFiles throws if the temp folder is
                // missing, so a rebuild must have written it.
                foreach (string name in new[] { "Post", "PersonUser" })
                {
                    string live = Path.Combine(Site.Root, "Web", "App_Data", "Index", name), temp = Path.Combine(live, "temp");
                    foreach (string file in Directory.GetFiles(live))
                        File.Delete(file);
                    foreach (string file in Directory.GetFiles(temp))
                        File.Move(file, Path.Combine(live, Path.GetFileName(file)));
                    Directory.Delete(temp, true);
                }
            }
            return admin;
        }

        [Fact]
        public void ConsoleRebuildsThePostAndMemberIndexesAndShowsTheirFolders()
        {
            // A fresh public post ensures that the post index has something to hold.
            Publish(NewUser("idx"), Word());
            Site admin = Rebuild();
            admin.Get("Manage/RebuildIndex.aspx");
            string folder = Path.Combine(Site.Root, "Web", "App_Data", "Index", "Post");
            Assert.Contains("目录 " + folder + " 大小 ", admin.Html);
            // Sizes show two decimals in M, and the character after the update-time label may be
            // neither a dash nor '<'.
            Assert.Matches("目录 [^<]*Post 大小 \\d+\\.\\d\\d M 更新时间 [^-<]", admin.Html);
            Assert.Matches("目录 [^<]*PersonUser 大小 \\d+\\.\\d\\d M 更新时间 [^-<]", admin.Html);

            Site member = new Site();
            member.SignIn("member", "member888");
            member.Get("Manage/RebuildIndex.aspx");
            // A signed-in member is refused the rebuild page and never sees its button.
            Assert.Equal(HttpStatusCode.InternalServerError, member.Status);
            Assert.Contains("SBException", member.Html);
            Assert.DoesNotContain("RebuildPostIndexButton", member.Html);
        }

        /// <summary>One item of each kind with one word, eleven blog posts with another, the index rebuilt.</summary>
        private class Corpus
        {
            /// <summary>
            /// Field initializers run before the constructor body, so Word, Many and the news
            /// category, which is created through the console, exist before the constructor seeds
            /// anything.
            /// </summary>
            public readonly string Word = SearchTests.Word(), Many = SearchTests.Word();
            public readonly string Blog, Photo, File, Bookmark, Thread, MembersOnlyThread, News, ClubName, EventName;
            public readonly Forum NewsCategory = NewNewsCategory();

            public Corpus()
            {
                User user = NewUser("find");
                Blog = Publish(user, Word + " 博客").Subject;
                // A second post with the same word is made private after creation, so the blog
                // search must list only the public post.
                BlogThread hidden = Publish(user, Word + " 私密");
                hidden.IsPublic = false;
                BlogPosts.UpdateThread(hidden);
                Photo = Upload(user, Word + " 图片").Subject;
                File = ShareFile(user, Word + " 文件").Subject;
                // The ampersand in the title comes back encoded in results, which is why the kind
                // check encodes it.
                Bookmark = Word + " 网摘&链接";
                Bookmarks.Components.Bookmarks.CreateUserBookmark(new UserBookmark { BookmarkUrl = "http://example.com/" + Word, Title = Bookmark, Category = BookmarkCategory.Article, UserID = user.UserID, Author = user.DisplayName });
                Club club = ClubTests.NewClub(user, ClubSecrecyType.Public);
                Thread = PostInForum(NewForum(club.ClubID, ForumType.Normal), user, Word + " 帖子").Subject;
                // A thread in a members-only club carries the word too; the forum search must
                // leave it out.
                MembersOnlyThread = PostInForum(NewForum(ClubTests.NewClub(user, ClubSecrecyType.OnlyMembersShow).ClubID, ForumType.Normal), user, Word + " 成员帖").Subject;
                News = PostInForum(NewsCategory, Users.FindUserByUsername("admin"), Word + " 资讯").Subject;
                ClubName = NewClub(user, "圈子" + Word);
                EventName = NewEvent(user, "活动" + Word).EventName;
                // Eleven posts and eleven clubs with the second word, one more than a page of ten,
                // so results fill page 1 and leave one item for page 2.
                for (int i = 0; i < 11; i++)
                {
                    Publish(user, Many + " 第" + i + "篇");
                    NewClub(user, Many + "圈" + i);
                }
                Rebuild();
            }
        }

        /// <summary>
        /// Lazy's default mode builds the corpus once even when tests run in parallel, and every
        /// test that reads Value shares that one instance and its rebuilt index.
        /// </summary>
        private static readonly Lazy<Corpus> corpus = new Lazy<Corpus>(() => new Corpus());

        /// <summary>The subjects of the results listed on the page.</summary>
        private static string[] Listed(Site site, string word)
        {
            // Each result title is a link closing "</a></h3>"; group 1 captures the text, which
            // must start with the word.
            return Regex.Matches(site.Html, ">(" + word + "[^<]*)</a></h3>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void SearchBlockAndHeaderSendTheKeywordToTheResultsOfEachKind()
        {
            Corpus c = corpus.Value;
            Site site = new Site();
            site.SignIn("member", "member888");
            site.Get("");
            // The search page is opened from the home page's link, as a member would reach it.
            site.Get(Regex.Match(site.Html, "href=\"([^\"]*Search/Default.aspx)\"").Groups[1].Value);
            site.PostBack("SearchButton", "Keyword", c.Word, "SearchTypeDDL", ((int)FullTextSearchType.Blog).ToString());
            Assert.EndsWith("/Search/BlogSearchResults.aspx", site.Url.AbsolutePath);
            // Only the public post is listed; the private post with the same word is not.
            Assert.Equal(new[] { c.Blog }, Listed(site, c.Word));
            Assert.Contains("约有 <span class='stress'>1 </span>个文章满足搜索条件", site.Html);
            Assert.Contains(">搜索我的博客</label>", site.Html);

            // For each kind: the button to click, the results page name, and the text expected as
            // a link on that page.
            foreach (var kind in new[] { Tuple.Create("SearchPhotoButton", "Photo", c.Photo), Tuple.Create("SearchFileButton", "File", c.File),
                Tuple.Create("SearchBookmarkButton", "Bookmark", c.Bookmark.Replace("&", "&amp;")), Tuple.Create("SearchForumButton", "Forum", c.Thread),
                Tuple.Create("SearchEventButton", "Event", c.EventName), Tuple.Create("SearchClubButton", "Club", c.ClubName),
                Tuple.Create("SearchNewsButton", "News", c.News) })
            {
                // Each kind's search is sent from the page reached by the previous one, with the
                // word in PostKeyword.
                site.Click(kind.Item1, "PostKeyword", c.Word);
                Assert.EndsWith("/Search/" + kind.Item2 + "SearchResults.aspx", site.Url.AbsolutePath);
                Assert.Contains(">" + kind.Item3 + "</a>", site.Html);
            }
            // The forum search is repeated to check that the members-only thread is absent.
            site.Click("SearchForumButton", "PostKeyword", c.Word);
            Assert.DoesNotContain(c.MembersOnlyThread, site.Html);
        }

        [Fact]
        public void ResultsArePagedAndNoMatchOrNoKeywordGetTheirAnswers()
        {
            Corpus c = corpus.Value;
            Site site = new Site();
            site.Get("Search/BlogSearchResults.aspx?SearchType=21&Keyword=" + c.Many);
            // Eleven posts match, and the first page lists ten of them.
            Assert.Equal(10, Listed(site, c.Many).Length);
            // The page-2 link is decoded before use because its href holds &amp; between query
            // parameters.
            site.Get(WebUtility.HtmlDecode(Regex.Match(site.Html, "<a href=\"([^\"]*PageIndex=2[^\"]*)\">2</a>").Groups[1].Value));
            Assert.Single(Listed(site, c.Many));
            site.Get("Search/ClubSearchResults.aspx?ClubName=" + c.Many + "&PageIndex=2");
            Assert.Single(Listed(site, c.Many));

            // No file carries the second word, so the file search shows the no-match text and
            // lists nothing.
            site.Get("Search/FileSearchResults.aspx?SearchType=23&Keyword=" + c.Many);
            Assert.Contains("没有找到符合搜索条件的内容", site.Html);
            Assert.Empty(Listed(site, c.Many));
            site.Get("Search/EventSearchResults.aspx?EventName=" + Word());
            Assert.Contains("没有找到符合搜索条件的内容", site.Html);

            // With no keyword at all, the page asks for search terms and does not show the
            // no-match text.
            site.Get("Search/ForumSearchResults.aspx?SearchType=24");
            ManageMemberTests.AssertShows(site, "请填写您的搜索条件，再进行搜索");
            Assert.DoesNotContain("没有找到符合搜索条件的内容", site.Html);
            // A keyword of a single space sends the visitor back to the search start page rather
            // than to the results.
            site.Click("SearchPhotoButton", "PostKeyword", " ");
            Assert.Equal("/Search/Default.aspx?SearchType=22", site.Url.PathAndQuery);
        }

        [Fact]
        public void AreaPickerClosesWithTheChosenAreaOnlyWhenDeepEnough()
        {
            Site site = new Site();
            site.Get("Utility/AreaPicker.aspx");
            Assert.Contains("<option value=\"440000\">广东省</option>", site.Html);
            Assert.Contains("class=\"aspNetDisabled\">保存</a>", site.Html);
            // Choosing the first-level option fills the second-level list, yet the save link stays
            // disabled.
            site.PostBackEvent("FirstLevel", "", "FirstLevel", "440000");
            Assert.Contains(">深圳市</label>", site.Html);
            Assert.Contains("class=\"aspNetDisabled\">保存</a>", site.Html);
            // Only once a second-level area is chosen can the picker save and return both the
            // joined name and the ID to its opener.
            site.PostBackEvent("ChildAreas", "", "ChildAreas", "440300");
            site.Click("Save");
            Assert.Contains("window.opener.modalClosed(\"new Array(\\\"广东省深圳市\\\",\\\"440300\\\")\")", site.Html);
            ManageMemberTests.AssertClosed(site);

            // an area chosen before is shown chosen, in its filled lists
            site.Get("Utility/AreaPicker.aspx?AreaID=440300");
            // Opening with an AreaID selects its parent in the first list and checks the area
            // itself in the second.
            Assert.Contains("<option selected=\"selected\" value=\"440000\">广东省</option>", site.Html);
            Assert.Matches("value=\"440300\" checked=\"checked\"[^>]*/><label[^>]*>深圳市</label>", site.Html);
        }

        [Fact]
        public void ContentSelectorInTheEventEditorHandsOverTheChosenPictureOnlyToItsOwner()
        {
            User user = NewUser("pick");
            Picture picture = Upload(user, Word() + " 图片");
            string file = ShareFile(user, Word() + " 文件").Subject;
            BlogThread post = Publish(user, Word() + " 日志");
            byte[] text = Encoding.UTF8.GetBytes("附件内容");
            PostAttachment attachment = new PostAttachment { SectionID = post.SectionID, PostID = post.PostID, UserID = user.UserID, FileName = "a.txt", FriendlyFileName = "a.txt", ContentType = "text/plain", Length = text.Length, Content = new MemoryStream(text) };
            BlogPosts.AddAttachment(attachment);
            Site site = new Site();
            site.Get("Utility/ContentSelector.aspx");
            // An anonymous visitor gets the selector page without its category tree.
            Assert.DoesNotContain("CategoryTreeView", site.Html);

            site.SignIn(user.UserName, "secret");
            site.Get("Events/EventEditor.aspx");
            // The selector is opened through the link inside the event editor, relative to the
            // Events folder.
            site.Get("Events/" + Regex.Match(site.Html, "href=\"([^\"]*ContentSelector.aspx)\" target=\"ContentSelectorFrame\"").Groups[1].Value);
            // The tree shows one picture and one file for this owner.
            Assert.Contains("我的相册<span class='italic'>(1)</span>", site.Html);
            Assert.Contains("我的文件<span class='italic'>(1)</span>", site.Html);
            // The "sel|2" node lists the shared file by title, and "sel|1" lists the picture under
            // a "g:" key.
            site.PostBackEvent("CategoryTreeView", "sel|2");
            Assert.Contains("title=\"" + file + "\"", site.Html);
            site.PostBackEvent("CategoryTreeView", "sel|1");
            Assert.Contains("SelectItem(this,&#39;g:" + picture.PostID + "&#39;)", site.Html);
            // Picking the picture's key with option 1 in the link list hands the parent a link to
            // the picture page that wraps its image.
            site.Click("selectButton", "CurrentSelectedItemKey", "g:" + picture.PostID, "ImageLinkDropDownList", "1");
            Assert.Contains("window.parent.ContentSelectorCallbackFunction('<a href=\\\"/Galleries/ViewPicture.aspx?ApplicationKey=" + user.UserName + "&PostID=" + picture.PostID + "\\\" target=\\\"_blank\\\"><img src=\\\"/Galleries/Picture.ashx?", site.Html);

            // the blog attachment opens from the link handed over
            site.PostBackEvent("CategoryTreeView", "sel|0");
            site.Click("selectButton", "CurrentSelectedItemKey", "b:" + attachment.AttachmentID);
            // The handed-over link sits inside a script string, where its quotes are
            // backslash-escaped, so the pattern matches a backslash before each quote.
            string link = Regex.Match(site.Html, "<a href=\\\\\"(/Blogs/Attachment.ashx[^\\\\]*)\\\\\"").Groups[1].Value;
            // A new, anonymous Site fetches the attachment, and Get's result must equal the
            // attachment's text.
            Assert.Equal("附件内容", new Site().Get(link.TrimStart('/')));
        }

        [Fact]
        public void NewsChannelListsNewsByCategoryShowsOneAndSearchesThem()
        {
            Corpus c = corpus.Value;
            Site site = new Site();
            site.Get("");
            site.Get(Regex.Match(site.Html, "href=\"([^\"]*News/Default.aspx)\"").Groups[1].Value);
            // The category shows both as a menu item and as a section heading on the channel's
            // front page.
            Assert.Contains(">" + c.NewsCategory.SectionName + "</a></li>", site.Html);
            Assert.Contains(">" + c.NewsCategory.SectionName + "</a></h3>", site.Html);
            Assert.Contains(">" + c.News + "</a>", site.Html);

            site.Get("News/" + WebUtility.HtmlDecode(Regex.Match(site.Html, "href=\"/News/(ListNews.aspx\\?CategoryID=" + c.NewsCategory.SectionID + ")\"").Groups[1].Value));
            Assert.Contains(">" + c.NewsCategory.SectionName + "</a>", site.Html);
            Assert.Contains(">" + c.News + "</a> ", site.Html);

            site.Get(WebUtility.HtmlDecode(Regex.Match(site.Html, "href=\"([^\"]*ShowNews.aspx\\?NewsID=\\d+)\">" + c.News).Groups[1].Value));
            Assert.Contains("<h2>" + c.News + "</h2>", site.Html);
            // The news body is built by PostInForum, which puts its own prefix before the subject.
            Assert.Contains("帖子 " + c.Word + " 资讯", site.Html);
            site.Get("News/ShowNews.aspx?NewsID=0");
            // An unknown news ID still answers with status 200.
            Assert.Equal(HttpStatusCode.OK, site.Status);

            site.PostBack("SearchButton", "PostKeyword", c.Word);
            Assert.EndsWith("/Search/NewsSearchResults.aspx", site.Url.AbsolutePath);
            Assert.Contains(">" + c.News + "</a>", site.Html);
            site.Click("SearchNewsButton", "PostKeyword", c.Word);
            // Only the one news item is listed for the corpus word.
            Assert.Equal(new[] { c.News }, Listed(site, c.Word));
        }

        [Fact]
        public void SchedulerWritesTheSitemapOfTheMembersClubsAndBlogPosts()
        {
            User user = NewUser("map");
            string club = NewClub(user, "圈子" + Word());
            BlogThread post = Publish(user, Word());
            // The club is found by its unique name; Single requires exactly one match.
            int clubID = Clubs.Components.Clubs.GetClubs(new ClubQuery { ClubNameFilter = club }).Records.Single().ClubID;
            // Pairs of sitemap file and expected entry: even indexes hold the file, odd indexes
            // its loc.
            string[] expected = { "users.xml", "/User/Default.aspx?UserDomainName=" + user.UserName,
                "clubs.xml", "/Clubs/Default.aspx?ClubID=" + clubID,
                "blogThreads.xml", "/Blogs/ShowPost.aspx?ApplicationKey=" + user.UserName + "&amp;PostID=" + post.PostID };
            Site site = new Site();
            for (int i = 0; i < expected.Length; i += 2)
            {
                // the task runs every quarter of a minute (TunyNet.config); the blogs' list it reads,
                // taken across the weblogs, is cached for three minutes
                for (DateTime end = DateTime.Now.AddSeconds(200); !site.Get(expected[i]).Contains("<loc>" + expected[i + 1] + "</loc>") && DateTime.Now < end; )
                    Thread.Sleep(1000);
                Assert.Contains("<loc>" + expected[i + 1] + "</loc>", site.Html);
                // The entry must appear exactly once, so an item is not listed twice in the
                // sitemap.
                Assert.Equal(1, Regex.Matches(site.Html, Regex.Escape("<loc>" + expected[i + 1] + "</loc>")).Count);
            }
        }
    }
}
