/*
 * Exercises the bookmark component end to end: saving a URL per user, one shared Bookmark row for
 * all users of the same URL, editing and deleting, listing with category, privacy and tag filters,
 * sorting and paging, comments, votes, full-text search and module events. Each test makes its own
 * URLs and words with TestData.Unique(), so its filters don't match rows left by other tests. The
 * Save, Shared and Vote helpers wrap creation and reads with fixed defaults.
 * RecordingBookmarkModule is added to the loaded configuration so that one test can check, in
 * order, which events the component raises.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SpaceBuilder.Bookmarks.Components;
using SpaceBuilder.Bookmarks.Providers;
using SpaceBuilder.Components;
using TunyNet.Caching;
using TunyNet.Configuration;
using TunyNet.Data.Utils;
using Xunit;
using BookmarksApi = SpaceBuilder.Bookmarks.Components.Bookmarks;

namespace SpaceBuilder.Tests
{
    /// <summary>Bookmarks through Bookmarks and BookmarkSearchProvider, with the SQL providers behind them.</summary>
    public class BookmarkTests : ComponentTest
    {
        /// <summary>
        /// Returns the same object it passed in. The tests then read UserBookmarkID and BookmarkID
        /// from it, so CreateUserBookmark is expected to fill in both ids.
        /// </summary>
        private static UserBookmark Save(int userID, string url, string title, BookmarkCategory category = BookmarkCategory.Article, bool isPrivate = false, string brief = "", string comment = "")
        {
            UserBookmark ub = new UserBookmark { BookmarkUrl = url, Title = title, Brief = brief, Comment = comment, Category = category, IsPrivate = isPrivate, UserID = userID, Author = "u" + userID };
            BookmarksApi.CreateUserBookmark(ub);
            return ub;
        }

        /// <summary>
        /// The Bookmark row that all users of one URL share. Tests read UserCount, CommentCount,
        /// IsPrivate and Tags from it, and expect null once it is deleted.
        /// </summary>
        private static Bookmark Shared(int bookmarkID)
        {
            return BookmarksApi.GetBookmark(bookmarkID, true, false);
        }

        /// <summary>
        /// Voters are given small fixed ids such as 1 and 2, and the tests rely on each voter
        /// counting only once per bookmark.
        /// </summary>
        private static void Vote(int bookmarkID, int userID, bool isBacker)
        {
            BookmarksApi.Vote(new BookmarkVote { BookmarkID = bookmarkID, UserID = userID, Author = "u" + userID, IsBacker = isBacker });
        }

        [Fact]
        public void SecondUserSavingTheSameUrlSharesTheBookmark()
        {
            // The first user to save the URL becomes the shared bookmark's UserID. The second
            // saves the same URL later.
            int first = TestData.NewUserID(), second = TestData.NewUserID();
            string url = "http://example.com/" + TestData.Unique();
            UserBookmark a = Save(first, url, "Mono <guide>", brief: "line one\nline two");
            Assert.True(a.UserBookmarkID > 0 && a.BookmarkID > 0);

            // URL lookups are expected to ignore case and to be scoped to one user: the first user
            // has the URL, and the second does not yet.
            Assert.True(BookmarksApi.UrlIsExist(url, first));
            Assert.True(BookmarksApi.UrlIsExist(url.ToUpper(), first));
            Assert.False(BookmarksApi.UrlIsExist(url, second));

            // Saving the upper-cased URL must reuse the existing Bookmark, while the second user
            // still gets a separate UserBookmark.
            UserBookmark b = Save(second, url.ToUpper(), "another title");
            Assert.Equal(a.BookmarkID, b.BookmarkID);
            Assert.NotEqual(a.UserBookmarkID, b.UserBookmarkID);

            Bookmark shared = Shared(a.BookmarkID);
            Assert.Equal(2, shared.UserCount);
            // The shared row keeps the URL as the first user wrote it, not the second user's
            // upper-case form.
            Assert.Equal(url, shared.BookmarkUrl);
            // Title and brief come back HTML-encoded, with each newline turned into <br />, so the
            // expected strings are the encoded forms.
            Assert.Equal("Mono &lt;guide&gt;", shared.Title);
            Assert.Equal("line one<br />line two", shared.Brief);
            Assert.Equal(first, shared.UserID);
        }

        [Fact]
        public void UserBookmarkIsUpdatedAndDeleted()
        {
            int user = TestData.NewUserID();
            UserBookmark ub = Save(user, "http://example.com/" + TestData.Unique(), "old", comment: "收藏理由");

            // The edit is made on the copy that ConvertUserBookmarkForEdit returns from a fresh
            // read, not on the object Save returned.
            UserBookmark edit = BookmarksApi.ConvertUserBookmarkForEdit(BookmarksApi.GetUserBookmark(ub.UserBookmarkID, false, false, true));
            edit.Title = "new & better";
            edit.Category = BookmarkCategory.Video;
            edit.IsPrivate = true;
            edit.Rate = 4;
            BookmarksApi.UpdateUserBookmark(edit);

            // After the update the title reads back encoded and the category, privacy and rate are
            // changed. The comment, set only at creation, survives the update.
            UserBookmark read = BookmarksApi.GetUserBookmark(ub.UserBookmarkID, true, false, true);
            Assert.Equal("new &amp; better", read.Title);
            Assert.Equal(BookmarkCategory.Video, read.Category);
            Assert.True(read.IsPrivate);
            Assert.Equal(4, read.Rate);
            Assert.Equal("收藏理由", read.Comment);
            Assert.Empty(read.Tags);
            Assert.Equal(1, read.Bookmark.UserCount);
            // Making the only user's copy private is expected to make the shared Bookmark private
            // as well.
            Assert.True(Shared(ub.BookmarkID).IsPrivate);

            // Both read paths lose the user's copy, but the shared Bookmark stays in place with a
            // UserCount of 0.
            BookmarksApi.DeleteUserBookmark(user, new[] { ub.UserBookmarkID });
            Assert.Null(BookmarksApi.GetUserBookmark(ub.UserBookmarkID, true));
            Assert.Null(BookmarksApi.GetUserBookmark(ub.UserBookmarkID, true, false, true));
            Assert.Equal(0, Shared(ub.BookmarkID).UserCount);
            BookmarksApi.DeleteUserBookmark(user, ub.UserBookmarkID); // already gone: nothing happens
        }

        [Fact]
        public void DeletingASharedBookmarkDeletesEveryUsersCopy()
        {
            string url = "http://example.com/" + TestData.Unique();
            UserBookmark a = Save(TestData.NewUserID(), url, "a");
            // The second copy is private and a comment is attached, so the delete below runs with
            // both of these present.
            UserBookmark b = Save(TestData.NewUserID(), url, "b", isPrivate: true);
            BookmarksApi.CreateComment(new BookmarkComment { BookmarkID = a.BookmarkID, UserID = a.UserID, Author = "a", Comment = "c" });

            // DeleteBookmark acts on the shared row. Afterwards neither user's copy can be read,
            // and the URL no longer counts as saved for the second user.
            BookmarksApi.DeleteBookmark(a.BookmarkID);
            Assert.Null(Shared(a.BookmarkID));
            Assert.Null(BookmarksApi.GetUserBookmark(a.UserBookmarkID, false, false, true));
            Assert.Null(BookmarksApi.GetUserBookmark(b.UserBookmarkID, false, false, true));
            Assert.False(BookmarksApi.UrlIsExist(url, b.UserID));
        }

        [Fact]
        public void UsersBookmarksAreListedByCategoryAndByTag()
        {
            // One public article, one public photo and one private photo are saved, and the tag is
            // pasted on the two photos only.
            int user = TestData.NewUserID();
            string tag = TestData.Unique();
            UserBookmark article = Save(user, "http://example.com/" + TestData.Unique(), "article");
            UserBookmark photo = Save(user, "http://example.com/" + TestData.Unique(), "photo", BookmarkCategory.Photo);
            UserBookmark hidden = Save(user, "http://example.com/" + TestData.Unique(), "hidden", BookmarkCategory.Photo, true);
            int tagID = Tags.CreateUserTag(new UserTag { UserID = user, TagName = tag, TagType = TagType.Bookmark });
            Tags.PasteUserTag(photo.UserBookmarkID, new[] { tagID });
            Tags.PasteUserTag(hidden.UserBookmarkID, new[] { tagID });

            // Reduces a query's records to their UserBookmarkID values, so the order can be
            // compared as arrays.
            Func<UserBookmarkQuery, int[]> list = q => BookmarksApi.GetUserBookmarks(q).Records.Select(r => r.UserBookmarkID).ToArray();
            // With PrivateType.All the private photo is listed too, and under the default sort the
            // later-saved hidden copy comes before photo. Without PrivateType.All, only the public
            // photo comes back.
            Assert.Equal(new[] { hidden.UserBookmarkID, photo.UserBookmarkID },
                list(new UserBookmarkQuery { UserID = user, Category = BookmarkCategory.Photo, PrivateType = PrivateType.All }));
            Assert.Equal(new[] { photo.UserBookmarkID }, list(new UserBookmarkQuery { UserID = user, Category = BookmarkCategory.Photo }));
            Assert.Equal(new[] { article.UserBookmarkID }, list(new UserBookmarkQuery { UserID = user, Category = BookmarkCategory.Article }));

            // An ascending sort on the tag query reverses that order, and each record carries its
            // UserTag.
            PagingDataSet<UserBookmark> tagged = BookmarksApi.GetUserBookmarks(new UserBookmarkQuery { UserID = user, TagName = tag, PrivateType = PrivateType.All, SortOrder = SortOrder.Ascending });
            Assert.Equal(new[] { photo.UserBookmarkID, hidden.UserBookmarkID }, tagged.Records.Select(r => r.UserBookmarkID).ToArray());
            Assert.Equal(tag, ((UserTag)tagged.Records[0].Tags[0]).TagName);
            // The tag's ItemCount counts both tagged copies, the private one included, and drops
            // to 1 once the photo is deleted.
            Assert.Equal(2, Tags.GetUserTags(user, TagType.Bookmark, false, true).Single().ItemCount);

            BookmarksApi.DeleteUserBookmark(user, photo.UserBookmarkID);
            Assert.Equal(1, Tags.GetUserTags(user, TagType.Bookmark, false, true).Single().ItemCount);
            // The tag stays visible on the shared Bookmark of the remaining hidden copy.
            Assert.Equal(tag, Shared(hidden.BookmarkID).Tags.Single().TagName);
        }

        [Fact]
        public void SharedBookmarksAreSortedAndPaged()
        {
            string word = TestData.Unique();
            // Three public bookmarks, each from a new user, share one unique title word. A private
            // fourth is added that public queries must skip.
            UserBookmark[] b = Enumerable.Range(0, 3).Select(i => Save(TestData.NewUserID(), "http://example.com/" + TestData.Unique(), word + " " + i)).ToArray();
            Save(TestData.NewUserID(), "http://example.com/" + TestData.Unique(), word + " private", isPrivate: true);
            // Backer votes give b[0] zero, b[1] one and b[2] two, so ordering by BackerCount gives
            // b[2], b[1], b[0].
            Vote(b[1].BookmarkID, 1, true);
            Vote(b[2].BookmarkID, 1, true);
            Vote(b[2].BookmarkID, 2, true);

            // The keyword is upper-cased to check that the title filter ignores case. Each page
            // holds two records, and PageIndex counts from 0.
            Func<int, SortOrder, PagingDataSet<Bookmark>> page = (index, order) => BookmarksApi.GetBookmarks(
                new BookmarkQuery { TitleKeywords = word.ToUpper(), SortBy = SortBookmarksBy.BackerCount, SortOrder = order, PageSize = 2, PageIndex = index }, false, false);
            PagingDataSet<Bookmark> first = page(0, SortOrder.Descending);
            // TotalRecords counts all three public matches even though the page holds only two.
            // The private bookmark is not counted.
            Assert.Equal(3, first.TotalRecords);
            Assert.Equal(new[] { b[2].BookmarkID, b[1].BookmarkID }, first.Records.Select(r => r.BookmarkID).ToArray());
            Assert.Equal(new[] { b[0].BookmarkID }, page(1, SortOrder.Descending).Records.Select(r => r.BookmarkID).ToArray());
            // An ascending sort puts b[0], which has no backers, first.
            Assert.Equal(b[0].BookmarkID, page(0, SortOrder.Ascending).Records[0].BookmarkID);

            // With PrivateType.All all four match. The default order lists the last saved, the
            // private one, first, so b[2] is second.
            PagingDataSet<Bookmark> byDate = BookmarksApi.GetBookmarks(new BookmarkQuery { TitleKeywords = word, PrivateType = PrivateType.All, IncludeTags = false }, false, false);
            Assert.Equal(4, byDate.TotalRecords);
            Assert.Equal(b[2].BookmarkID, byDate.Records[1].BookmarkID);
        }

        [Fact]
        public void CommentsAreAddedListedAndDeleted()
        {
            UserBookmark ub = Save(TestData.NewUserID(), "http://example.com/" + TestData.Unique(), "commented");
            string word = TestData.Unique();
            // 7 is a fixed commenter id. The body mixes the unique word, markup and a newline so
            // that encoding can be checked on read.
            BookmarkComment comment = new BookmarkComment { BookmarkID = ub.BookmarkID, UserID = 7, Author = "seven", Comment = word + " <b>\nsecond line" };
            BookmarksApi.CreateComment(comment);
            Assert.True(comment.CommentID > 0);
            Assert.Equal(1, Shared(ub.BookmarkID).CommentCount);

            PagingDataSet<BookmarkComment> comments = BookmarksApi.GetBookmarkComments(new BookmarkCommentQuery { BookmarkID = ub.BookmarkID });
            // The comment comes back HTML-encoded, with the newline as <br />.
            Assert.Equal(word + " &lt;b&gt;<br />second line", comments.Records.Single().Comment);
            // The body keyword search ignores case and, with no BookmarkID, spans all bookmarks;
            // the unique word narrows it to this one comment.
            Assert.Equal(1, BookmarksApi.GetBookmarkComments(new BookmarkCommentQuery { BodyKeywords = word.ToUpper() }).TotalRecords);

            // DeleteComment also takes the bookmark id, and the shared row's CommentCount is
            // expected to be back at 0.
            BookmarksApi.DeleteComment(comment.CommentID, ub.BookmarkID);
            Assert.Equal(0, Shared(ub.BookmarkID).CommentCount);
            Assert.Empty(BookmarksApi.GetBookmarkComments(new BookmarkCommentQuery { BookmarkID = ub.BookmarkID }).Records);
        }

        [Fact]
        public void VotesForAndAgainstAreCountedOncePerUser()
        {
            UserBookmark ub = Save(TestData.NewUserID(), "http://example.com/" + TestData.Unique(), "voted");
            // User 1 backs and user 2 opposes, which gives one count on each side.
            Vote(ub.BookmarkID, 1, true);
            Vote(ub.BookmarkID, 2, false);
            Bookmark shared = Shared(ub.BookmarkID);
            Assert.Equal(1, shared.BackerCount);
            Assert.Equal(1, shared.DissenterCount);

            Vote(ub.BookmarkID, 1, false); // the same user again: the vote changes sides
            shared = Shared(ub.BookmarkID);
            // The vote moves rather than adds: backers fall to 0 and dissenters reach 2, matching
            // the vote list totals below.
            Assert.Equal(0, shared.BackerCount);
            Assert.Equal(2, shared.DissenterCount);

            Func<VoteType, int> votes = type => BookmarksApi.GetBookmarkVotes(new BookmarkVoteQuery { BookmarkID = ub.BookmarkID, VoteType = type }, false, false).TotalRecords;
            Assert.Equal(2, votes(VoteType.Dissenter));
            Assert.Equal(0, votes(VoteType.Backer));
            // VoteType.All gives 2, the number of voters, not the number of votes ever cast.
            Assert.Equal(2, votes(VoteType.All));
        }

        [Fact]
        public void FullTextSearchFindsBookmarksByWordsTagsAndUser()
        {
            string word = TestData.Unique(), tag = TestData.Unique();
            int user = TestData.NewUserID();
            // The word appears in one public title, one public brief and one private title. The
            // tag goes only on the brief match.
            UserBookmark inTitle = Save(user, "http://example.com/" + TestData.Unique(), word + " Mono guide");
            UserBookmark inBrief = Save(TestData.NewUserID(), "http://example.com/" + TestData.Unique(), "other", brief: "about " + word);
            UserBookmark hidden = Save(user, "http://example.com/" + TestData.Unique(), word + " hidden", isPrivate: true);
            Tags.PasteUserTag(inBrief.UserBookmarkID, new[] { Tags.CreateUserTag(new UserTag { UserID = inBrief.UserID, TagName = tag, TagType = TagType.Bookmark }) });

            Func<BookmarkFullTextQuery, int[]> search = q => BookmarkSearchProvider.Instance().Search(q).Records.Select(r => r.BookmarkID).ToArray();
            // Relevance order puts the title match ahead of the brief match. The private bookmark
            // is left out unless IsPublicFilter is false, hence the total of 2.
            SearchResultDataSet<Bookmark> all = BookmarkSearchProvider.Instance().Search(new BookmarkFullTextQuery { Keyword = word.ToUpper(), SortBy = SortFullTextBookmarkSearchBy.RELEVANCE });
            Assert.Equal(2, all.TotalRecords);
            Assert.Equal(new[] { inTitle.BookmarkID, inBrief.BookmarkID }, all.Records.Select(r => r.BookmarkID).ToArray());
            Assert.True(all.SearchDuration >= 0);

            // Every keyword has to match, so adding mono keeps only the title match, even though
            // the title spells it Mono.
            Assert.Equal(new[] { inTitle.BookmarkID }, search(new BookmarkFullTextQuery { Keyword = word + " mono" }));
            // Tag names match ignoring case, and a plain keyword also finds a bookmark through its
            // tag.
            Assert.Equal(new[] { inBrief.BookmarkID }, search(new BookmarkFullTextQuery { TagNames = new[] { tag.ToUpper() } }));
            Assert.Equal(new[] { inBrief.BookmarkID }, search(new BookmarkFullTextQuery { Keyword = tag }));
            // UserID limits results to that user's bookmarks. Setting IsPublicFilter to false adds
            // the user's private one, which is listed first.
            Assert.Equal(new[] { inTitle.BookmarkID }, search(new BookmarkFullTextQuery { Keyword = word, UserID = user }));
            Assert.Equal(new[] { hidden.BookmarkID, inTitle.BookmarkID }, search(new BookmarkFullTextQuery { Keyword = word, UserID = user, IsPublicFilter = false }));
            // A word that matches nothing empties the result, and a query with no keyword or tags
            // reports itself as not valid.
            Assert.Empty(search(new BookmarkFullTextQuery { Keyword = word + " absent" }));
            Assert.False(new BookmarkFullTextQuery().IsValid());
        }

        [Fact]
        public void BookmarkEventsReachTheConfiguredModules()
        {
            // Register adds the module only once, but events from earlier tests stay in the static
            // list, so the assertion below filters by this test's URL and bookmark id.
            RecordingBookmarkModule.Register();
            string url = "http://example.com/" + TestData.Unique();
            UserBookmark ub = Save(TestData.NewUserID(), url, "a <b>");
            Vote(ub.BookmarkID, 3, true);
            // The comment body is the URL, so that the comment events pass the filter below.
            BookmarksApi.CreateComment(new BookmarkComment { BookmarkID = ub.BookmarkID, UserID = 3, Author = "c", Comment = url });
            BookmarksApi.DeleteUserBookmark(ub.UserID, ub.UserBookmarkID);

            // Only events that mention this URL or this bookmark's #id# marker are kept.
            // UserBookmark events carry the URL and title, and vote events carry the marker.
            string[] seen = RecordingBookmarkModule.Events.Where(e => e.Contains(url) || e.Contains("#" + ub.BookmarkID + "#")).ToArray();
            // Titles appear HTML-encoded in the events. Each change gives a Before and an After
            // entry in that order, and the vote gives one entry.
            Assert.Equal(new[] {
                "BeforeUserBookmark Create Bookmark " + url + " a &lt;b&gt;", "AfterUserBookmark Create Bookmark " + url + " a &lt;b&gt;",
                "Vote Create #" + ub.BookmarkID + "#", "BeforeComment Create " + url, "AfterComment Create " + url,
                "BeforeUserBookmark Delete Bookmark " + url + " a &lt;b&gt;", "AfterUserBookmark Delete Bookmark " + url + " a &lt;b&gt;" }, seen);
        }
    }

    /// <summary>A bookmark module that records the events it receives.</summary>
    public class RecordingBookmarkModule : IBookmarkModule
    {
        /// <summary>
        /// Static and never cleared, so it gathers every event recorded by any test after Register;
        /// readers must filter it.
        /// </summary>
        public static readonly List<string> Events = new List<string>();

        /// <summary>Adds the module to the loaded configuration's BookmarkModules and lets the event manager be built again.</summary>
        public static void Register()
        {
            // Edits the configuration XML already loaded in memory. The lookup keeps a second call
            // from adding a duplicate Recorder node.
            XmlNode section = GlobalConfig.GetConfig().GetConfigSection("TunyNet/SpaceBuilder/BookmarkModules");
            if (section.SelectSingleNode("add[@name='Recorder']") == null)
            {
                XmlElement add = section.OwnerDocument.CreateElement("add");
                add.SetAttribute("name", "Recorder");
                add.SetAttribute("type", typeof(RecordingBookmarkModule).AssemblyQualifiedName);
                section.AppendChild(add);
                // The cached event manager is removed so that one built before the new node was
                // added is not reused.
                WebCache.Remove("CacheKey_BookmarkEventManager");
            }
        }

        /// <summary>
        /// Hooks one handler per event. Each handler writes a line through Record, using the URL
        /// and title for user bookmarks, the body for comments and a #id# marker for votes.
        /// </summary>
        public void Init(BookmarkEventManager em, XmlNode node)
        {
            em.BeforeUserBookmarkChange += (b, e) => Record("BeforeUserBookmark", e, b.BookmarkUrl + " " + b.Title);
            em.AfterUserBookmarkChange += (b, e) => Record("AfterUserBookmark", e, b.BookmarkUrl + " " + b.Title);
            em.BeforBookmarkCommentChange += (c, e) => Record("BeforeComment", e, c.Comment);
            em.AfterBookmarkCommentChange += (c, e) => Record("AfterComment", e, c.Comment);
            em.VoteBookmark += (v, e) => Record("Vote", e, "#" + v.BookmarkID + "#");
        }

        /// <summary>
        /// A line is the name, the state, the application type for UserBookmark events only, and
        /// then the detail. For example: "BeforeUserBookmark Create Bookmark &lt;url&gt;
        /// &lt;title&gt;".
        /// </summary>
        private static void Record(string name, GlobalEventArgs e, string what)
        {
            lock (Events)
                Events.Add(name + " " + e.State + (name.Contains("UserBookmark") ? " " + e.ApplicationType : "") + " " + what);
        }
    }
}
