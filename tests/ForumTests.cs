/*
 * Drives the club forums through the component API. A club's forum group is set, sections are
 * nested and listed as a tree, and threads are posted, replied to, edited, paged, filtered, moved
 * and deleted while section and thread counters follow. Another test checks moderators and
 * permissions, comparing ValidatePermissions with the exception AccessCheck throws for the same
 * case through the Refusal helper. The console's section editor must keep moderators on save, and
 * temporary uploads are bound to a thread with their links rewritten. The last test feeds each
 * formatting style and checks the stored body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using TunyNet.Common;
using TunyNet.Data.Utils;

namespace SpaceBuilder.Tests
{
    /// <summary>The forum jobs (006) through Forums, ForumPosts, ForumPermission and the post modules.</summary>
    public class ForumTests : ComponentTest
    {
        /// <summary>
        /// Stores a section in the club, under parentID or at the top when it is 0, with the given
        /// moderator names. It then reads the section back by the ID Create returns, so fields
        /// filled in on save, such as ParentIDList, DisplayLocation and ClubName, are present.
        /// </summary>
        private static Forum NewForum(Club club, int parentID = 0, params string[] moderators)
        {
            Forum forum = new Forum { ClubID = club.ClubID, ParentID = parentID, SectionName = ClubTests.Unique("版块"), ImmediateModeratorUserNames = moderators };
            return Forums.Components.Forums.GetForum(Forums.Components.Forums.Create(forum), false);
        }

        /// <summary>
        /// Starts a thread in the section as the given user. The post type chooses how the body is
        /// formatted and is Normal unless stated.
        /// </summary>
        private static ForumThread Post(Forum forum, User user, string subject, string body, PostContentType type = PostContentType.Normal)
        {
            ForumThread thread = new ForumThread { SectionID = forum.SectionID, ClubID = forum.ClubID, UserID = user.UserID, Author = user.DisplayName, Subject = subject, Body = body, PostType = type };
            return ForumPosts.CreateThread(thread, user);
        }

        /// <summary>
        /// Replies to the thread's opening post: ParentID is that post's PostID, and ThreadID ties
        /// the reply to the thread.
        /// </summary>
        private static ForumPost Reply(ForumThread thread, User user, string body)
        {
            ForumPost post = new ForumPost { ParentID = thread.PostID, ThreadID = thread.ThreadID, SectionID = thread.SectionID, UserID = user.UserID, Author = user.DisplayName, Subject = "re", Body = body };
            return ForumPosts.CreatePost(post, user);
        }

        [Fact]
        public void ClubForumGroupHoldsSectionsWhoseThreadsArePostedRepliedEditedMovedListedAndDeleted()
        {
            User owner = ClubTests.NewUser(), member = ClubTests.NewUser();
            Club club = ClubTests.NewClub(owner, ClubSecrecyType.Public);
            // A club set to the section-group option appears in the forum groups listed with the
            // first argument true, and is left out when it is false.
            club.ForumGroupOption = ForumGroupOption.ClubForumSectionGroup;
            Clubs.Components.Clubs.UpdateClub(club);
            Assert.Contains(club.ClubID, Clubs.Components.Clubs.GetForumGroups(true, false).Select(c => c.ClubID));
            Assert.DoesNotContain(club.ClubID, Clubs.Components.Clubs.GetForumGroups(false, false).Select(c => c.ClubID));

            Forum top = NewForum(club);
            Forum child = NewForum(club, top.SectionID);
            Forum other = NewForum(club);
            // ParentIDList starts at 0 and then holds each ancestor, here only top.
            Assert.Equal("0," + top.SectionID, child.ParentIDList);
            Assert.Equal(ForumDisplayLocation.Club, top.DisplayLocation);
            Assert.Equal(club.ClubName, top.ClubName);
            // The indented tree puts child straight after its parent, while other, created last,
            // comes first.
            IList<Forum> tree = Forums.Components.Forums.GetForumsByClubID(new ForumQuery { ClubID = club.ClubID, OrganizeOption = ForumsOrganizeOption.Indented }, false);
            Assert.Equal(new[] { other.SectionID, top.SectionID, child.SectionID }, tree.Select(f => f.SectionID));

            ForumThread first = Post(top, owner, "第一帖", "hello");
            // An empty subject is kept empty, not filled in.
            ForumThread second = Post(top, member, "", "second");
            ForumThread third = Post(top, owner, "third", "third");
            Assert.Equal("", ForumPosts.GetThread(second.ThreadID, false).Subject);
            ForumPost reply = Reply(first, member, "回复");
            Reply(first, owner, "再回复");

            // Subjects are HTML-encoded when saved, and editing the reply leaves the thread's
            // ReplyCount at 2.
            first.Subject = "改过的 <b>";
            ForumPosts.UpdateThread(first);
            reply.Body = "改过的回复";
            ForumPosts.UpdatePost(reply);
            ForumThread stored = ForumPosts.GetThread(first.ThreadID, false);
            Assert.Equal("改过的 &lt;b&gt;", stored.Subject);
            Assert.Equal(2, stored.ReplyCount);
            Assert.Equal("改过的回复", ForumPosts.GetPost(reply.PostID, false).Body);
            // Top's TotalPosts counts three opening posts plus two replies, so it is 5.
            Assert.Equal(5, Forums.Components.Forums.GetForum(top.SectionID, false).TotalPosts);

            // The query asks for two threads per page in posting order, page index 1. Of three
            // threads, only third is left for the second page.
            ForumThreadQuery query = new ForumThreadQuery { ForumID = top.SectionID, SortBy = SortThreadsBy.PostDate, SortOrder = SortOrder.Ascending, PageSize = 2, PageIndex = 1 };
            PagingDataSet<ForumThread> page = ForumPosts.GetThreads(query, false);
            Assert.Equal(3, page.TotalRecords);
            Assert.Equal(third.ThreadID, page.Records.Single().ThreadID);
            // First, the only thread with replies, heads the list sorted by reply count. The
            // UserID filter finds member's one thread, and the subject filter matches "third" when
            // given in upper case.
            Assert.Equal(first.ThreadID, ForumPosts.GetThreads(new ForumThreadQuery { ClubID = club.ClubID, SortBy = SortThreadsBy.ReplyCount, PageSize = 1 }, false).Records.Single().ThreadID);
            Assert.Equal(second.ThreadID, ForumPosts.GetThreads(new ForumThreadQuery { ClubID = club.ClubID, UserID = member.UserID }, false).Records.Single().ThreadID);
            Assert.Equal(third.ThreadID, ForumPosts.GetThreads(new ForumThreadQuery { ClubID = club.ClubID, Subject = "THIRD" }, false).Records.Single().ThreadID);

            // The post set is asked for one reply per page. Thread is the opening post,
            // TotalRecords counts the two replies, and the earliest reply is on the first page.
            ForumPostSetQuery postsQuery = new ForumPostSetQuery { ThreadID = first.ThreadID, SortOrder = SortOrder.Ascending };
            postsQuery.SetPageSize(1);
            PostSet posts = ForumPosts.GetPostSet(postsQuery, false);
            Assert.Equal(first.PostID, posts.Thread.PostID);
            Assert.Equal(2, posts.TotalRecords);
            Assert.Equal(reply.PostID, posts.Replies.Single().PostID);

            // Moving the thread moves its replies too. Reply now lies in other, top keeps two
            // threads, and other's TotalPosts becomes 3: one opening post and two replies.
            ForumPosts.MoveThread(first.ThreadID, other.SectionID);
            Assert.Equal(other.SectionID, ForumPosts.GetPost(reply.PostID, false).SectionID);
            Assert.Equal(2, ForumPosts.GetThreads(new ForumThreadQuery { ForumID = top.SectionID }, false).TotalRecords);
            Assert.Equal(3, Forums.Components.Forums.GetForum(other.SectionID, false).TotalPosts);

            // Deleting a reply lowers ReplyCount to 1, and deleting the opening post then removes
            // the whole thread.
            ForumPosts.DeletePost(reply.PostID);
            Assert.Null(ForumPosts.GetPost(reply.PostID, false));
            Assert.Equal(1, ForumPosts.GetThread(first.ThreadID, false).ReplyCount);
            ForumPosts.DeletePost(first.PostID);
            Assert.Null(ForumPosts.GetThread(first.ThreadID, false));
            Assert.Equal(0, ForumPosts.GetThreads(new ForumThreadQuery { ForumID = other.SectionID }, false).TotalRecords);

            // Deleting a section takes its child section with it.
            Forums.Components.Forums.Delete(Forums.Components.Forums.GetForum(top.SectionID, false));
            Assert.Null(Forums.Components.Forums.GetForum(child.SectionID, false));
        }

        [Fact]
        public void ModeratorsAndPermissionsRefuseWhoMayNotPost()
        {
            User owner = ClubTests.NewUser(), member = ClubTests.NewUser(), moderator = ClubTests.NewUser(), stranger = ClubTests.NewUser();
            // The club is half-open and its member has been approved. The moderator is named in
            // upper case, and IsModerator still matches the name.
            Club club = ClubTests.NewClub(owner, ClubSecrecyType.HalfOpen);
            club.ForumGroupOption = ForumGroupOption.ClubOnly;
            Clubs.Components.Clubs.UpdateClub(club);
            ClubMember joined = ClubMembers.CreateClubMember(club.ClubID, member);
            joined.Status = ClubMemberStatus.Approved;
            ClubMembers.UpdateClubMember(joined);
            Forum forum = NewForum(club, 0, moderator.UserName.ToUpper());
            Assert.True(forum.IsModerator(moderator.UserID));

            // The approved member may post. A stranger is refused with Access and an unsaved User
            // with Post, so the two refusals are told apart by their exception type.
            Assert.True(Permissions.ValidatePermissions(forum, Permission.Post, member));
            Assert.Equal(SBExceptionType.Access, Refusal(forum, Permission.Post, stranger, null));
            Assert.Equal(SBExceptionType.Post, Refusal(forum, Permission.Post, new User(), null));

            // The author may edit their own thread but not the owner's reply. A moderator may both
            // edit and delete it, checked as one combined permission, and the club owner may edit
            // the member's thread.
            ForumThread thread = Post(forum, member, "讨论", "body");
            Assert.True(Permissions.ValidatePermissions(forum, Permission.Edit, member, thread));
            ForumPost answer = Reply(thread, owner, "answer");
            Assert.Equal(SBExceptionType.Edit, Refusal(forum, Permission.Edit, member, answer));
            Assert.Equal(SBExceptionType.Delete, Refusal(forum, Permission.Delete, member, answer));
            Assert.True(Permissions.ValidatePermissions(forum, Permission.Edit | Permission.Delete, moderator, answer));
            Assert.True(Permissions.ValidatePermissions(forum, Permission.Edit, owner, thread));

            // Once the thread is locked, even the club owner's reply is refused with ThreadClosed.
            thread.IsLocked = true;
            ForumPosts.UpdateThread(thread);
            Assert.Equal(SBExceptionType.ThreadClosed, Refusal(forum, Permission.Reply, owner, thread));
        }

        [Fact]
        public void TheConsolesEditKeepsTheModeratorsAndAThreadTakesItsUploads()
        {
            User owner = ClubTests.NewUser(), first = ClubTests.NewUser(), second = ClubTests.NewUser();
            Club club = ClubTests.NewClub(owner, ClubSecrecyType.Public);
            // Saving the console's section editor without changes must keep both moderators set at
            // creation.
            Forum forum = NewForum(club, 0, first.UserName, second.UserName);
            Site site = ManageMemberTests.Admin();
            site.Get("Manage/EditForumSection.aspx?ForumID=" + forum.SectionID);
            site.PostBack("SaveButton");
            forum = Forums.Components.Forums.GetForum(forum.SectionID, false);
            Assert.True(forum.IsModerator(first.UserID) && forum.IsModerator(second.UserID));

            // Two temporary attachments are stored for the owner in this section, each holding two
            // bytes. Their GUIDs are then linked from an HTML body.
            Guid[] uploads = new[] { "a.txt", "b.txt" }.Select(name => PostAttachments.AddTemporary(new PostAttachment { SectionID = forum.SectionID, UserID = owner.UserID,
                FileName = name, FriendlyFileName = name, ContentType = "text/plain", Length = 2, Content = new System.IO.MemoryStream(new byte[] { 1, 2 }) },
                ApplicationType.ForumApplication)).ToArray();
            ForumThread thread = Post(forum, owner, "附件", string.Concat(uploads.Select(g => "<a href=\"/ForumAttachment.ashx?AttachmentGuid=" + g + "\">附件</a>")), PostContentType.Html);
            // Posting binds both uploads to the thread's post, rewrites the links from
            // AttachmentGuid to AttachmentID, and leaves no temporary uploads behind.
            List<PostAttachment> attachments = PostAttachments.GetPostAttachtmentMetaDatas(thread.PostID, ApplicationType.ForumApplication, false, true);
            Assert.Equal(2, attachments.Count);
            string body = ForumPosts.GetThread(thread.ThreadID, false).Body;
            Assert.DoesNotContain("AttachmentGuid", body);
            Assert.Contains("AttachmentID=" + attachments[1].AttachmentID, body);
            Assert.Empty(PostAttachments.GetTemporaryPostAttachments(forum.SectionID, owner.UserID));
        }

        /// <summary>
        /// Checks that both permission paths agree: ValidatePermissions returns false and
        /// AccessCheck throws an SBException. The exception's type is returned for the caller to
        /// compare.
        /// </summary>
        private static SBExceptionType Refusal(Forum forum, Permission permission, User user, Post post)
        {
            Assert.False(Permissions.ValidatePermissions(forum, permission, user, post));
            return Assert.Throws<SBException>(() => ForumPermission.AccessCheck(forum, permission, user, post)).ExceptionType;
        }

        [Fact]
        public void EachFormattingModuleTurnsItsInputIntoTheStoredBody()
        {
            User user = ClubTests.NewUser();
            Forum forum = NewForum(ClubTests.NewClub(user, ClubSecrecyType.Public));
            // A censor word is created, and censorship must be enabled in the site settings for
            // the replacements below to happen.
            string word = ClubTests.Unique("censored");
            Censors.CreateCensor(new Censor { Word = word, Replacement = "***" });
            Assert.True(SiteSettingsManager.GetSiteSettings().EnableCensorship);

            Func<ForumThread, string> stored = t => ForumPosts.GetPost(t.PostID, false).Body;
            // Normal text is HTML-encoded with newlines turned into line breaks, while double
            // quotes are left as they are.
            Assert.Equal("a &lt;i&gt;b&lt;/i&gt;<br />c \"q\"", stored(Post(forum, user, "plain", "a <i>b</i>\nc \"q\"")));
            // The censored word in the body is replaced by the censor's replacement text.
            Assert.Equal("say *** now", stored(Post(forum, user, "censored " + word.ToUpper(), "say " + word + " now")));
            // BBCode bold, link and quote tags become HTML. The link opens in a new window, and
            // the quote names its author in bold.
            Assert.Equal("<b>bold</b> <a href=\"http://x.org\" target=\"_blank\">x</a> <blockquote><strong>li:</strong> hi</blockquote>",
                stored(Post(forum, user, "bbcode", "[b]bold[/b] [url=http://x.org]x[/url] [quote=li]hi[/quote]")));
            // A /me line becomes an IrcMe span that starts with an asterisk and a name.
            Assert.Equal("hi<br /><span class=\"IrcMe\">* 会员 waves</span>", stored(Post(forum, user, "irc", "hi\n/me waves")));
            // A code block stays preformatted under a lower-cased language class. The < is
            // encoded, and so are the square brackets, so the [b] inside is not formatted as
            // BBCode.
            Assert.Equal("<pre class=\"code c#\">if (a &lt; b)\n  &#91;b&#93;x</pre>", stored(Post(forum, user, "code", "[code language=\"C#\"]if (a < b)\n  [b]x[/code]")));
            // In HTML mode the onclick attribute and the script element are removed, and the
            // javascript: link is rewritten to the value shown.
            Assert.Equal("<p>ok</p><a href=\"#go()\">go</a>", stored(Post(forum, user, "html", "<p onclick=\"steal()\">ok</p><script>alert(1)</script><a href=\"javascript:go()\">go</a>", PostContentType.Html)));
            // Records[1] is the second thread posted, whose subject was "censored " plus the word
            // in upper case. Substring(9) skips those nine leading characters and leaves ***,
            // which shows the subject is censored too, whatever the case.
            Assert.Equal("***", ForumPosts.GetThreads(new ForumThreadQuery { ForumID = forum.SectionID, SortBy = SortThreadsBy.PostDate, SortOrder = SortOrder.Ascending }, false).Records[1].Subject.Substring(9));
        }
    }
}
