using System;
using TunyNet.Configuration;
using TunyNet.Caching;
using TunyNet.Utils;

using SpaceBuilder.Posts.Components;
using SpaceBuilder.Components;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// Class to manage configurable URLs
    /// </summary>
    public sealed	class ForumUrls : ApplicationUrls
    {

        public enum EspecialUrlType {
            ShowThreadGotoLastPost = 1
        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ForumUrls" /> class.
        /// </summary>
        private ForumUrls() : base()
        {

        }

        #endregion

        #region Singleton Pattern

        /// <summary>
        /// Creates an instance of <see cref="ForumUrlsProvider" />
        /// </summary>
        /// <returns>An instance of the default <see cref="ForumUrlsProvider" />.</returns>
        public static ForumUrls Instance()
        {
            // Lazy creation without a lock: concurrent first calls may each build an instance, and
            // the last assignment wins.
            if ( _defaultInstance == null )  CreateDefaultCommonProvider();
            return _defaultInstance;
        }

        /// <summary>
        /// Creates the specified instance of <see cref="ForumUrls" />
        /// </summary>
        /// <param name="dataProvider">The <see cref="ForumUrlsProvider" /> configuration to use.</param>
        /// <returns>An instance of <see cref="ForumUrlsProvider" /> specified by the dataProvider parameter.</returns>
        /// 
        public static ForumUrls Instance(Provider dataProvider)
        {
            // Instances are cached under the provider name, so two providers with the same name
            // share one instance.
            ForumUrls instance = WebCache.Get(dataProvider.Name) as ForumUrls;
            if ( instance == null )
            {
                instance = DataProviders.Invoke(dataProvider) as ForumUrls;
                // Stored with Max, so later calls reuse the cached instance rather than invoking
                // the provider again.
                WebCache.Max(dataProvider.Name, instance );
            }
            return instance;
        }

        /// <summary>
        /// Creates the default common provider.
        /// </summary>
        private static void CreateDefaultCommonProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            // With no ForumUrlsProvider entry in the config, a plain ForumUrls is used as the
            // default.
            Provider provider = (Provider)config.Providers[ForumUrlsProviderName];
            if ( provider != null )
                _defaultInstance = ForumUrls.CreateInstance(provider) as ForumUrls;
            else
                _defaultInstance = new ForumUrls();
        }

        #endregion

        #region Public Constants

        /// <summary>
        /// Name of the <see cref="ForumUrlsProvider" />
        /// </summary>
        public static readonly string ForumUrlsProviderName = "ForumUrlsProvider";

        #endregion

        #region Private Variables

        private static ForumUrls _defaultInstance   = null;

        #endregion

        #region Public Methods

        #region Attachments

        /// <summary>
        /// Abbreviated format is DAA/{0} or DownloadPostAttachment.aspx?AA={0}
        /// </summary>
        /// <param name="attachmentID">The attachment ID.</param>
        /// <returns></returns>
        public string DownloadPostAttachment(int attachmentID)
        {
            return this.FormatUrl( "Forum_DownloadPostAttachment", attachmentID );
        }

        /// <summary>
        /// Abbreviated format is DTAA/{0} or DownloadTempPostAttachment/{0}
        /// </summary>
        /// <param name="attachmentGuid">The attachment GUID.</param>
        /// <returns></returns>
        public string DownloadTempPostAttachment(Guid attachmentGuid)
        {
            // The GUID is passed as its string form to fill the URL pattern.
            return this.FormatUrl( "Forum_DownloadTempPostAttachment", attachmentGuid.ToString() );
        }

        #endregion

        #region QuickTabs

        

        /// <summary>
        /// Urls for QuickTab(x) displays
        /// </summary>
        /// <param name="displayCount">The number to display</param>
        /// <param name="ThreadViewMode">View mode(new posts, most viewed etc.)</param>
        /// <param name="sortOrder">Order to sort by</param>
        /// <returns></returns>
        public string ForumPostsForTab(int displayCount, int ThreadViewMode, SortOrder sortOrder)
        {
            // Arguments fill the pattern in order: count, view mode, then sort order as integers.
            return this.FormatUrl("Forum_ForumPost_GetForumPostsForTab", displayCount, (int) ThreadViewMode, (int) sortOrder );
        }

        #endregion

        #region RSS Urls

        /// <summary>
        /// The Url for an RSS feed from the specified forum
        /// </summary>
        /// <param name="forumID">The forum ID.</param>
        /// <returns></returns>
        public string ForumRss(int forumID)
        {
            // With no mode given, the feed defaults to NewPosts.
            return this.ForumRss(forumID, ThreadViewMode.NewPosts);
        }

        /// <summary>
        /// Gets the forum RSS.
        /// </summary>
        /// <param name="forumID">The forum ID.</param>
        /// <param name="threadViewMode">The thread view mode.</param>
        /// <returns></returns>
        public string ForumRss(int forumID, ThreadViewMode threadViewMode)
        {
            return this.FormatUrl("ForumRss", forumID, (int) threadViewMode);
        }

        /// <summary>
        /// The URL for the RSS feed for the specified forum group(Club)
        /// </summary>
        /// <param name="clubID">The club ID.</param>
        /// <returns></returns>
        public string ForumGroupRss(int clubID)
        {
            // With no mode given, the club feed defaults to NewPosts.
            return this.ForumGroupRss(clubID, ThreadViewMode.NewPosts);
        }

        /// <summary>
        /// Returns the URL to the RSS feed for the club discussion group.
        /// </summary>
        /// <param name="clubID">The club ID.</param>
        /// <param name="threadViewMode">The thread view mode.</param>
        /// <returns></returns>
        public string ForumGroupRss(int clubID, ThreadViewMode threadViewMode)
        {
            return this.FormatUrl("ForumGroupRss", clubID, (int) threadViewMode);
        }


        #endregion

        #region Club Forums

        /// <summary>
        /// Management URL for a clubs forums
        /// </summary>
        /// <param name="clubDomainName">Name of the club domain.</param>
        /// <returns></returns>
        public string ClubManageForums(string clubDomainName)
        {
            return this.FormatUrl( "Club_Manage_ManageForums", clubDomainName );
        }

        /// <summary>
        /// Editing a bulletin board forum in a club
        /// </summary>
        /// <param name="clubDomainName">Name of the club domain.</param>
        /// <param name="forumID">The forum ID.</param>
        /// <returns></returns>
        public string ClubForumEdit(string clubDomainName, int forumID)
        {
            return this.FormatUrl( "Club_Manage_ForumEdit", clubDomainName, forumID );
        }

        /// <summary>
        /// Editing a forum group in a club
        /// </summary>
        /// <param name="clubDomainName">Name of the club domain.</param>
        /// <param name="groupID">The group ID.</param>
        /// <returns></returns>
        public string ClubGroupEdit(string clubDomainName, int groupID)
        {
            return this.FormatUrl( "Club_Manage_GroupEdit", clubDomainName, groupID );
        }

        /// <summary>
        /// Club forum management permissions URL
        /// </summary>
        /// <param name="clubDomainName">Club Domain Name</param>
        /// <returns></returns>
        public string ClubForumPermissions(string clubDomainName)
        {
            return this.FormatUrl( "Club_Manage_ManageForumPermissions", clubDomainName );
        }

        /// <summary>
        /// The forum channel(club) home url
        /// </summary>
        /// <param name="clubDomainName">Club specifier</param>
        /// <returns></returns>
        public string ClubChannelForumHome(string clubDomainName)
        {
            return this.FormatUrl("Club_Forum_Home", clubDomainName);
        }

        /// <summary>
        /// Shows the club forum.
        /// </summary>
        /// <param name="clubDomainName">Name of the club domain.</param>
        /// <param name="forumID">The forum ID.</param>
        /// <returns></returns>
        public string ClubChannelShowForum(string clubDomainName, int forumID)
        {
            return this.FormatUrl("Club_Forum_ShowForum", clubDomainName, forumID );
        }

        /// <summary>
        /// Shows the club forum.
        /// </summary>
        /// <param name="clubDomainName">Name of the club domain.</param>
        /// <param name="forumID">The forum ID.</param>
        /// <param name="mode">The mode.</param>
        /// <returns></returns>
        public string ClubChannelShowForum(string clubDomainName, int forumID, ThreadViewMode mode)
        {
            return this.FormatUrl("Club_Forum_ShowForumWithMode", clubDomainName, forumID, (int) mode );
        }

        public string ClubChannelListThreadsByMode(string clubDomainName, ThreadViewMode mode)
        {
            return this.FormatUrl( "Club_Forum_ListThreadsByMode", clubDomainName, (int) mode );
        }

        /// <summary>
        /// Shows the club thread.
        /// </summary>
        /// <param name="clubDomainName">Name of the club domain.</param>
        /// <param name="threadID">The thread ID.</param>
        /// <returns></returns>
        public string ClubChannelShowThread(string clubDomainName, int threadID)
        {
            return this.FormatUrl("Club_Forum_ShowThread", clubDomainName, threadID );
        }

        /// <summary>
        /// Club_Forum_ShowThread thread at the specified page index
        /// </summary>
        /// <param name="clubDomainName"></param>
        /// <param name="threadID"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public string ClubChannelShowThreadPaged(string clubDomainName, int threadID, int pageIndex )
        {
            // The page index goes into the pattern unchanged, so the pattern decides whether it
            // counts from zero or one.
            return FormatUrl("Club_Forum_ShowThreadPaged", clubDomainName, threadID, pageIndex );
        }

        /// <summary>
        /// Club_Forum_ShowThread thread at the specified page index with a permalink for permPostID
        /// </summary>
        /// <param name="clubDomainName"></param>
        /// <param name="threadID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="permPostID"></param>
        /// <returns></returns>
        public string ClubChannelShowThreadPagedPermLink(string clubDomainName, int threadID, int pageIndex, int permPostID )
        {
            // permPostID is the last argument, after the page index, matching the PermLink
            // pattern.
            return FormatUrl("Club_Forum_ShowThreadPaged_PermLink", clubDomainName, threadID, pageIndex, permPostID );
        }

        /// <summary>
        /// Link to go to the last page of threads
        /// </summary>
        /// <param name="clubDomainName"></param>
        /// <param name="threadID"></param>
        /// <param name="permPostID"></param>
        /// <returns></returns>
        public string ClubChannelShowThreadGotoLastPost(string clubDomainName, int threadID, int permPostID)
        {
            return FormatUrl("Club_Forum_ShowThreadGotoLastPost", clubDomainName, threadID, permPostID);
        }

        /// <summary>
        /// Clubs the channel create post.
        /// </summary>
        /// <param name="clubDomainName">Name of the club domain.</param>
        /// <param name="forumID">The forum ID.</param>
        /// <returns></returns>
        public string ClubChannelCreatePost(string clubDomainName, int forumID)
        {
            return this.FormatUrl( "Club_Forum_CreatePost", clubDomainName, forumID );
        }

        /// <summary>
        /// Clubs the channel reply post.
        /// </summary>
        /// <param name="clubDomainName">Name of the club domain.</param>
        /// <param name="postID">The post ID.</param>
        /// <returns></returns>
        public string ClubChannelReplyPost(string clubDomainName, int postID)
        {
            return this.FormatUrl( "Club_Forum_ReplyPost", clubDomainName, postID );
        }

        /// <summary>
        /// Clubs the channel quote post.
        /// </summary>
        /// <param name="clubDomainName">Name of the club domain.</param>
        /// <param name="postID">The post ID.</param>
        /// <returns></returns>
        public string ClubChannelQuotePost(string clubDomainName, int postID)
        {
            // The literal "true" fills the quote argument of the pattern; QuotePost below passes
            // true.ToString() instead.
            return this.FormatUrl( "Club_Forum_QuotePost", clubDomainName, postID, "true" );
        }

        public string ClubChannelEditPost(string clubDomainName, int postID, string returnUrl)
        {
            // returnUrl is passed as given, so the caller decides how it is encoded.
            return this.FormatUrl( "Club_Forum_EditPost", clubDomainName, postID, returnUrl );
        }

        public string ClubChannelDeletePost(string clubDomainName, int postID, string returnUrl)
        {
            return this.FormatUrl("Club_Forum_DeletePost", clubDomainName, postID, returnUrl);
        }

        public string ClubChannelMoveThread(string clubDomainName, int threadID, string returnUrl )
        {
            return this.FormatUrl( "Club_Forum_MoveThread", clubDomainName, threadID, returnUrl );
        }

        public string ModerateViewUserProfile(int userID )
        {
            return this.FormatUrl( "moderate_ViewUserProfile", userID );
        }

        public string ModerateThreadSplit(string clubDomainName, int postID, string returnUrl)
        {
            return this.FormatUrl("moderate_Thread_Split", clubDomainName, postID, returnUrl );
        }

        public string ModerateThreadJoin(string clubDomainname, int postID, string returnUrl)
        {
            return this.FormatUrl( "moderate_Thread_Join", clubDomainname, postID, returnUrl );
        }

        /// <summary>
        /// Returns the url for the moderation History
        /// </summary>
        /// <param name="clubDomainName">Name of the club domain.</param>
        /// <param name="postID">The post ID.</param>
        /// <returns></returns>
        public string ModerationHistory(string clubDomainName, int postID)
        {
            return ModerationHistory(clubDomainName, postID, null);
        }

        /// <summary>
        /// Returns the URL for the Moderation History
        /// </summary>
        /// <param name="clubDomainName">Name of the club domain.</param>
        /// <param name="postID">The post ID.</param>
        /// <param name="returnUrl">The return URL.</param>
        /// <returns></returns>
        public string ModerationHistory(string clubDomainName, int postID, string returnUrl)
        {
            // Starts empty, but both branches below always assign it.
            string url = "";
				if(ValueHelper.IsNullOrEmpty(returnUrl)) 
				{
					// The pattern is filled with an empty return URL first; then the dangling
					// "&ReturnUrl=" is cut out so no empty parameter stays in the link. This works
					// only if the pattern spells that parameter exactly this way.
					url = this.FormatUrl( "Moderation_History", clubDomainName, postID, "" );
					url = url.Replace("&ReturnUrl=", "");
				}
				else
				{
					// A non-empty returnUrl goes into the pattern as given.
					url =this.FormatUrl( "Moderation_History", clubDomainName, postID, returnUrl );
				}
            return url;
        }

        /// <summary>
        /// Urls to the Club_Forum_Home to show only items pending moderation
        /// </summary>
        /// <param name="clubDomainName">Name of the club domain.</param>
        /// <param name="forumID">The forum ID.</param>
        /// <returns></returns>
        public string PostPendingModeration(string clubDomainName, int forumID)
        {
            return this.FormatUrl( "Post_PendingModeration", clubDomainName, forumID );
        }

        /// <summary>
        /// Moderates the forum.
        /// </summary>
        /// <param name="clubDomainName">Name of the club domain.</param>
        /// <param name="forumID">The forum ID.</param>
        /// <returns></returns>
        public string ModerateForum(string clubDomainName, int forumID)
        {
            return this.FormatUrl( "Moderate_Forum", clubDomainName, forumID );
        }

        #endregion

        #region Manage Forums

        /// <summary>
        /// Manages the manage forum section.
        /// </summary>
        /// <returns></returns>
        public string Manage_ManageForumSections()
        {
            return this.FormatUrl( "Forum_Manage_ManageForumSections" );
        }

        /// <summary>
        /// Manages the add forum group.
        /// </summary>
        /// <returns></returns>
        public string Manage_AddForumGroup()
        {
            return this.FormatUrl( "Forum_Manage_AddForumGroup" );
        }

        /// <summary>
        /// Manages the edit forum group.
        /// </summary>
        /// <param name="forumGroupID">The forum group ID.</param>
        /// <returns></returns>
        public string Manage_EditForumGroup(int forumGroupID)
        {
            return this.FormatUrl( "Forum_Manage_EditForumGroup", forumGroupID );
        }

        /// <summary>
        /// Manages the add forum section.
        /// </summary>
        /// <param name="forumGroupID">The forum group ID.</param>
        /// <returns></returns>
        public string Manage_AddForumSection(int forumGroupID)
        {
            return this.FormatUrl( "Forum_Manage_AddForumSection", forumGroupID );
        }

        /// <summary>
        /// Manages the add child forum section.
        /// </summary>
        /// <param name="parentID">The parent ID.</param>
        /// <returns></returns>
        public string Manage_AddChildForumSection(int parentID)
        {
            return this.FormatUrl( "Forum_Manage_AddChildForumSection", parentID );
        }

        /// <summary>
        /// Manages the edit forum section.
        /// </summary>
        /// <param name="forumID">The forum ID.</param>
        /// <returns></returns>
        public string Manage_EditForumSection(int forumID)
        {
            return this.FormatUrl( "Forum_Manage_EditForumSection", forumID );
        }

        #endregion

        #region Site Forums

        public string Home()
        {
            return this.FormatUrl( "Forum_Home" );
        }

        public string FrameHome()
        {
            return this.FormatUrl("Forum_FrameHome");
        }


        public string ShowForumGroup(int clubID)
        {
            return this.FormatUrl( "Forum_ShowForumGroup", clubID );
        }

        public string ShowForumGroup(int clubID, ThreadViewMode mode)
        {
            return this.FormatUrl( "Forum_ShowForumGroupByMode", clubID, (int) mode );
        }

        public string ShowForum(int forumID)
        {
            return this.FormatUrl( "Forum_ShowForum", forumID );
        }

        public string ListThreadsByMode(ThreadViewMode mode)
        {
            return this.FormatUrl( "Forum_ListThreadsByMode", (int) mode );
        }

        public string ShowForum(int forumID, ThreadViewMode mode)
        {
            return this.FormatUrl( "Forum_ShowForumByMode", forumID, (int) mode );
        }

        public string ShowThread(int threadID)
        {
            return this.FormatUrl( "Forum_ShowThread", threadID );
        }

        public string ShowThreadPaged(int threadID, int pageIndex)
        {
            return this.FormatUrl( "Forum_ShowThreadPaged", threadID, pageIndex );
        }

        public string ShowThreadPagedPermLink(int threadID, int pageIndex, int permPostID )
        {
            return this.FormatUrl( "Forum_ShowThreadPaged_PermLink", threadID, pageIndex, permPostID );
        }

        public string ShowThreadGotoLastPost(int threadID, int permPostID )
        {
            return FormatUrl( "Forum_ShowThreadGotoLastPost", threadID, permPostID);
        }

        public string CreatePost(int forumID)
        {
            return this.FormatUrl( "Forum_CreatePost", forumID );
        }

        public string EditPost(int postID)
        {
            // The one-argument overload passes an empty return URL to the same pattern.
            return this.EditPost(postID, string.Empty);
        }

        public string EditPost(int postID, string returnUrl)
        {
            return this.FormatUrl( "Forum_EditPost", postID, returnUrl );
        }

        public string ReplyPost(int postID)
        {
            return this.FormatUrl( "Forum_ReplyPost", postID );
        }

        public string QuotePost(int postID)
        {
            // true.ToString() gives "True", with a capital letter, unlike the club version, which
            // passes "true".
            return this.FormatUrl( "Forum_QuotePost", postID, true.ToString());
        }

        public string ListAttachmentsForPost(CreateEditPostMode postMode, int forumID, int postID)
        {
            // The post mode is passed as its integer value, ahead of the forum and post IDs.
            return this.FormatUrl( "Forum_ListAttachmentsForPost", (int) postMode, forumID, postID );
        }

        public string UploadAttachment(CreateEditPostMode postMode, int forumID, int postID)
        {
            return this.FormatUrl("Forum_UploadAttachment", (int) postMode, forumID, postID );
        }






        public string DeletePost(int postID)
        {
            // The one-argument overload passes an empty return URL.
            return this.DeletePost(postID, string.Empty);
        }

        public string DeletePost(int postID, string returnUrl)
        {
            return this.FormatUrl( "Forum_DeletePost", postID, returnUrl );
        }

        public string MoveThread(int threadID)
        {
            // The one-argument overload passes an empty return URL.
            return this.MoveThread(threadID, string.Empty);
        }

        public string MoveThread(int threadID, string returnUrl)
        {
            return this.FormatUrl( "Forum_MoveThread", threadID, returnUrl );
        }

        #endregion

        #endregion
    }
}
