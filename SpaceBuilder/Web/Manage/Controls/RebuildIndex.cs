/*
 * Shows the on-disk state of the post and user search indexes to administrators and rebuilds
 * either index on request. On the first request, BindData reads the two configured index
 * directories and fills the path, size and last-update literals that AttachChildControls found in
 * the skin. The post rebuild handler reads blog entries, pictures, forum threads and posts, files
 * and bookmarks through their query APIs. It maps each record to a PostSearchItem with one of the
 * Populate methods and inserts the items into a fresh temp subfolder of the post index directory.
 * The user rebuild handler does the same for person users. Neither handler replaces the live index
 * files; the success message tells the administrator to move the temp files in by hand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using TunyNet;
using TunyNet.Data.Utils;
using TunyNet.Utils;
using TunyNet.Web.UI;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Communications;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.LuceneSearch;
using SpaceBuilder.LuceneSearch.Configuration;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Utils;
using SpaceBuilder.Blogs.Components;
using SpaceBuilder.Galleries.Components;
using SpaceBuilder.Files.Components;
using SpaceBuilder.Bookmarks.Components;
using System.IO;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class RebuildIndex : ManageBaseControl
    {
        SBContext wlContext;
        StatusMessage statusMessage;

        /// <summary>
        /// These post-index literals and the rebuild button are looked up by ID in
        /// AttachChildControls, and they stay null until that method has run.
        /// </summary>
        Literal postIndexPath;
        Literal postIndexFolderSize;
        Literal postIndexLastUpdateTime;
        LinkButton rebuildPostIndexButton;

        /// <summary>
        /// These are the same four controls for the person-user index, filled from
        /// PersonUserIndexDirectory instead of PostIndexDirectory.
        /// </summary>
        Literal userIndexPath;
        Literal userIndexFolderSize;
        Literal userIndexLastUpdateTime;
        LinkButton rebuildUserIndexButton;

        /// <summary>
        /// The base check runs first. Then any user who is not an administrator goes to the
        /// no-permission redirect or exception, so only administrators reach the rebuild handlers.
        /// </summary>
        protected override void Authorize()
        {
            base.Authorize();

            if (!SBContext.Current.User.IsAdministrator)
            {
                PermissionBase.RedirectOrExcpetion(SBExceptionType.NoUserPermission);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // The default skin is assigned only when the page left SkinName null, and it is
            // assigned before base.OnInit runs.
            if (SkinName == null)
                SkinName = "Settings/Skin-RebuildIndex.ascx";

            wlContext = SBContext.Current;

            base.OnInit(e);
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // EnsureChildControls makes AttachChildControls run, so the literals are not null when
            // BindData writes them. BindData runs only on the first request, so a rebuild postback
            // does not recompute the size and date figures.
            EnsureChildControls();

            if (!Page.IsPostBack)
                BindData();
        }

        protected override void AttachChildControls()
        {
            // Each control is found by its ID in the loaded skin. If a skin lacks either button
            // ID, the as-cast yields null and the Click subscription below throws
            // NullReferenceException.
            statusMessage = FindControl("StatusMessage") as StatusMessage;

            postIndexPath = FindControl("PostIndexPath") as Literal;
            postIndexFolderSize = FindControl("PostIndexFolderSize") as Literal;
            postIndexLastUpdateTime = FindControl("PostIndexLastUpdateTime") as Literal;
            rebuildPostIndexButton = FindControl("RebuildPostIndexButton") as LinkButton;
            // Click handlers are attached on every request, postbacks included, and a button's
            // Click event is only raised if its handler is attached on that postback.
            rebuildPostIndexButton.Click += new EventHandler(RebuildPostIndexButton_Click);

            userIndexPath = FindControl("UserIndexPath") as Literal;
            userIndexFolderSize = FindControl("UserIndexFolderSize") as Literal;
            userIndexLastUpdateTime = FindControl("UserIndexLastUpdateTime") as Literal;
            rebuildUserIndexButton = FindControl("RebuildUserIndexButton") as LinkButton;
            rebuildUserIndexButton.Click += new EventHandler(RebuildUserIndexButton_Click);
        }

        private void BindData()
        {
            // GetFiles is not recursive, so only the files directly inside the directory are
            // counted. The temp subfolder that a rebuild writes is left out of both the size and
            // the date.
            string indexDirectory = SearchConfiguration.Instance().PostIndexDirectory;

            postIndexPath.Text = indexDirectory;
            if (Directory.Exists(indexDirectory))
            {
                DirectoryInfo dir = new DirectoryInfo(indexDirectory);
                FileInfo[] fileInfos = dir.GetFiles("*.*");

                double sumSize = 0; //以字节为单位
                // DateTime.MinValue stands for "no file seen". The check below uses it to choose
                // between a friendly date and "--".
                DateTime lastWriteTime = DateTime.MinValue;

                if (fileInfos != null && fileInfos.Length > 0)
                {
                    foreach (FileInfo fileInfo in fileInfos)
                    {
                        sumSize += fileInfo.Length;

                        // This keeps the latest write time among all files, so the displayed date
                        // is that of the most recently written file.
                        if (fileInfo.LastWriteTime > lastWriteTime)
                            lastWriteTime = fileInfo.LastWriteTime;
                    }
                }

                // The division converts bytes to megabytes. For example, 3,145,728 bytes gives
                // 3.00 M. A total of 5,000 bytes gives about 0.0048, which passes the > 0 test and
                // displays as 0.00 M. A folder whose files are all empty displays "--".
                sumSize = sumSize / 1024 / 1024; //理论上有点小问题，实际文件大小=磁盘大小=磁盘簇数*磁盘簇大小，4096字节为一簇

                if (sumSize > 0)
                    postIndexFolderSize.Text = sumSize.ToString("#0.00") + " M";
                else
                    postIndexFolderSize.Text = "--";

                if (lastWriteTime > DateTime.MinValue)
                    postIndexLastUpdateTime.Text = Formatter.FormatFriendlyDate(lastWriteTime);
                else
                    postIndexLastUpdateTime.Text = "--";
            }
            else
            {
                postIndexFolderSize.Text = "--";
                postIndexLastUpdateTime.Text = "--";
            }
            // The client script asks for confirmation and returns false when the administrator
            // cancels. That stops the LinkButton's postback, so the rebuild handler runs only
            // after the administrator agrees.
            rebuildPostIndexButton.Attributes["onclick"] = "if (!confirm('您确定要重新建立索引吗？重建索引过程将删除现有索引，并且可能需要持续几分钟时间')) return false;";

            // The person-user index gets the same computation, so any change to how size or date
            // is displayed must be made in both blocks.
            string indexDirectory1 = SearchConfiguration.Instance().PersonUserIndexDirectory;
            userIndexPath.Text = indexDirectory1;
            if (Directory.Exists(indexDirectory1))
            {
                DirectoryInfo dir = new DirectoryInfo(indexDirectory1);
                FileInfo[] fileInfos = dir.GetFiles("*.*");

                double sumSize = 0; //以字节为单位
                DateTime lastWriteTime = DateTime.MinValue;

                if (fileInfos != null && fileInfos.Length > 0)
                {
                    foreach (FileInfo fileInfo in fileInfos)
                    {
                        sumSize += fileInfo.Length;

                        if (fileInfo.LastWriteTime > lastWriteTime)
                            lastWriteTime = fileInfo.LastWriteTime;
                    }
                }

                sumSize = sumSize / 1024 / 1024; //理论上有点小问题，实际文件大小=磁盘大小=磁盘簇数*磁盘簇大小，4096字节为一簇

                if (sumSize > 0)
                    userIndexFolderSize.Text = sumSize.ToString("#0.00") + " M";
                else
                    userIndexFolderSize.Text = "--";

                if (lastWriteTime > DateTime.MinValue)
                    userIndexLastUpdateTime.Text = Formatter.FormatFriendlyDate(lastWriteTime);
                else
                    userIndexLastUpdateTime.Text = "--";
            }
            else
            {
                userIndexFolderSize.Text = "--";
                userIndexLastUpdateTime.Text = "--";
            }
            rebuildUserIndexButton.Attributes["onclick"] = "if (!confirm('您确定要重新建立索引吗？重建索引过程将删除现有索引，并且可能需要持续几分钟时间')) return false;";
        }

        private void RebuildPostIndexButton_Click(object sender, EventArgs e)
        {
            // The rebuild writes into a "temp" subfolder of the live post index directory, never
            // into the live files. Any earlier temp folder is deleted first so that old items are
            // not mixed in. If the delete fails, the error is swallowed and the rebuild goes on.
            string tempIndexDirectory = Path.Combine(SearchConfiguration.Instance().PostIndexDirectory, "temp");
            try
            {
                if (Directory.Exists(tempIndexDirectory))
                    Directory.Delete(tempIndexDirectory, true);    //如果已经存在，则直接删除
            }
            catch { }

            // One buffer is reused for every source and cleared before each source starts. temp
            // counts the records read since the last flush, null records included.
            IList<PostSearchItem> postSearchItems = new List<PostSearchItem>();
            int temp = 0;
            //加入博客
            BlogThreadQuery weblogThreadQuery = new BlogThreadQuery();
            weblogThreadQuery.IncludeTags = true;
            // IsPublicFilter is false, so non-public entries are fetched as well. Their visibility
            // is carried in each item's IsPublic instead.
            weblogThreadQuery.IsPublicFilter = false;
            // Because IgnorePaging is set, the whole set is requested in one call. PageSize is
            // passed through ValueHelper.GetSafeSqlInt.
            weblogThreadQuery.PageSize = ValueHelper.GetSafeSqlInt(int.MaxValue);
            weblogThreadQuery.IgnorePaging = true;

            PagingDataSet<BlogThread> weblogPosts = BlogPosts.GetBlogThreads(weblogThreadQuery, false);
            for (int i = 0; i < weblogPosts.Records.Count; i++)
            {
                temp++;
                if (weblogPosts.Records[i] != null)
                    postSearchItems.Add(PopulatePostSearchItemFromWeblogPost(weblogPosts.Records[i]));

                // The buffer is flushed every 1000 records read. For example, 2,500 blog entries
                // give an insert of 1000 and another of 1000 inside the loop, then a last insert
                // of 500 after it. Null records count toward the 1000 but add nothing.
                if (temp >= 1000)
                {
                    PostSearch.PostIndexServer.Insert(postSearchItems, tempIndexDirectory);

                    postSearchItems.Clear();
                    temp = 0;
                }
            }
            // This inserts whatever is left in the buffer. It runs even when the loop ended
            // exactly on a flush and the buffer is empty.
            PostSearch.PostIndexServer.Insert(postSearchItems, tempIndexDirectory);

            //加入相册
            GalleryThreadQuery galleryThreadQuery = new GalleryThreadQuery();
            galleryThreadQuery.IncludeTags = true;
            galleryThreadQuery.PageSize = ValueHelper.GetSafeSqlInt(int.MaxValue);
            // Unapproved pictures are fetched too. The counter and buffer are reset, and batching
            // then works as it does for blogs.
            galleryThreadQuery.OnlyApproved = false;
            galleryThreadQuery.IgnorePaging = true;

            PagingDataSet<Picture> picturePosts = Pictures.GetPictures(galleryThreadQuery, false);
            temp = 0;
            postSearchItems.Clear();
            for (int i = 0; i < picturePosts.Records.Count; i++)
            {
                temp++;
                if (picturePosts.Records[i] != null)
                    postSearchItems.Add(PopulatePostSearchItemFromPicture(picturePosts.Records[i]));

                if (temp >= 1000)
                {
                    PostSearch.PostIndexServer.Insert(postSearchItems, tempIndexDirectory);

                    postSearchItems.Clear();
                    temp = 0;
                }
            }
            PostSearch.PostIndexServer.Insert(postSearchItems, tempIndexDirectory);

            //加入论坛内容
            ForumThreadQuery threadQuery = new ForumThreadQuery();
            threadQuery.PageSize = ValueHelper.GetSafeSqlInt(int.MaxValue);
            threadQuery.IgnorePaging = true;

            PagingDataSet<ForumThread> forumAllPosts = ForumPosts.GetThreads(threadQuery, false);
            // the query reads one forum type, so the news and placards (Announcement) that the code below indexes are read apart
            threadQuery.ForumType = ForumType.Announcement;
            // The announcement threads are appended to the same record list, so the loop below
            // handles both sets together.
            forumAllPosts.Records.AddRange(ForumPosts.GetThreads(threadQuery, false).Records);
            postSearchItems.Clear();
            foreach (ForumThread thread in forumAllPosts.Records)
            {
                // Threads outside any club are mapped on their own, with club null and without
                // fetching their replies. For these, PopulatePostSearchItemFromForumPost returns
                // an item only when the forum is an announcement forum, so other club-less threads
                // add nothing.
                if (thread.ClubID == 0)
                {
                    PostSearchItem postSearchItem = PopulatePostSearchItemFromForumPost(thread, null);
                    if (postSearchItem != null)
                        postSearchItems.Add(postSearchItem);
                    continue;
                }

                // If GetClub yields null, the posts below reach the club == null branch of the
                // mapper and are handled like club-less posts.
                Club club = SpaceBuilder.Clubs.Components.Clubs.GetClub(thread.ClubID);

                // Every post of a club thread is fetched, newest first, and each post is mapped
                // with the thread's club.
                ForumPostSetQuery postSetQuery = new ForumPostSetQuery();
                postSetQuery.ThreadID = thread.ThreadID;
                postSetQuery.SetPageSize(ValueHelper.GetSafeSqlInt(int.MaxValue));
                postSetQuery.IgnorePaging = true;
                postSetQuery.SortBy = SortPostsBy.PostDate;
                postSetQuery.SortOrder = SpaceBuilder.Components.SortOrder.Descending;

                SpaceBuilder.Forums.Components.PostSet postSet = ForumPosts.GetPostSet(postSetQuery, false);

                foreach (ForumPost post in postSet.Posts)
                {
                    PostSearchItem postSearchItem = PopulatePostSearchItemFromForumPost(post, club);
                    if (postSearchItem != null)
                        postSearchItems.Add(postSearchItem);
                }
            }

            // Forum items are not batched. All of them are held in the buffer and inserted in one
            // call.
            PostSearch.PostIndexServer.Insert(postSearchItems, tempIndexDirectory);

            //加入文件
            FileThreadQuery fileThreadQuery = new FileThreadQuery();
            fileThreadQuery.IncludeTags = true;
            // Unapproved files are included, and they are batched in groups of 1000 as for blogs.
            fileThreadQuery.OnlyApproved = false;
            fileThreadQuery.PageSize = ValueHelper.GetSafeSqlInt(int.MaxValue);
            fileThreadQuery.IgnorePaging = true;

            PagingDataSet<FileThread> fileThreadPosts = FilePosts.GetThreads(fileThreadQuery, false);
            temp = 0;
            postSearchItems.Clear();
            for (int i = 0; i < fileThreadPosts.Records.Count; i++)
            {
                temp++;
                if (fileThreadPosts.Records[i] != null)
                    postSearchItems.Add(PopulatePostSearchItemFromFileThread(fileThreadPosts.Records[i]));

                if (temp >= 1000)
                {
                    PostSearch.PostIndexServer.Insert(postSearchItems, tempIndexDirectory);

                    postSearchItems.Clear();
                    temp = 0;
                }
            }
            PostSearch.PostIndexServer.Insert(postSearchItems, tempIndexDirectory);

            //加入网摘
            BookmarkQuery bookmarkQuery = new BookmarkQuery();
            bookmarkQuery.IncludeTags = true;
            // PrivateType.All brings in private bookmarks as well. The mapper turns their
            // IsPrivate flag into IsPublic false.
            bookmarkQuery.PrivateType = PrivateType.All;
            bookmarkQuery.PageSize = ValueHelper.GetSafeSqlInt(int.MaxValue);
            bookmarkQuery.IgnorePaging = true;

            PagingDataSet<Bookmark> bookmarkPosts = SpaceBuilder.Bookmarks.Components.Bookmarks.GetBookmarks(bookmarkQuery, false, false);
            temp = 0;
            postSearchItems.Clear();
            for (int i = 0; i < bookmarkPosts.Records.Count; i++)
            {
                temp++;
                if (bookmarkPosts.Records[i] != null)
                    postSearchItems.Add(PopulatePostSearchItemFromBookmark(bookmarkPosts.Records[i]));

                if (temp >= 1000)
                {
                    PostSearch.PostIndexServer.Insert(postSearchItems, tempIndexDirectory);

                    postSearchItems.Clear();
                    temp = 0;
                }
            }
            PostSearch.PostIndexServer.Insert(postSearchItems, tempIndexDirectory);

            // The success message names both the live directory and the temp directory. It asks
            // the administrator to empty the live directory apart from temp, copy the temp files
            // in, and delete temp. The handler itself moves nothing.
            statusMessage.Visible = true;
            statusMessage.MessageType = StatusMessageType.Success;
            statusMessage.Text = string.Format("博客、相册、文件、网摘、论坛索引重建成功，请把目录({0})下（除temp文件夹）的文件清空，并把目录({1})下的所有文件拷贝过来（即拷贝到Post下），然后删除文件夹temp",
                SearchConfiguration.Instance().PostIndexDirectory, tempIndexDirectory);
        }

        private void RebuildUserIndexButton_Click(object sender, EventArgs e)
        {
            // The person-user index uses the same temp-folder scheme as the post rebuild, with the
            // same swallowed delete failure.
            string tempIndexDirectory = Path.Combine(SearchConfiguration.Instance().PersonUserIndexDirectory, "temp");
            try
            {
                if (Directory.Exists(tempIndexDirectory))
                    Directory.Delete(tempIndexDirectory, true);    //如果已经存在，则直接删除
            }
            catch { }

            PersonUserQuery personQuery = new PersonUserQuery();
            // Users of every account status, hidden users included, are read in one unpaged call.
            // They are inserted in a single Insert, with no batching and no mapping step.
            personQuery.AccountStatus = UserAccountStatus.All;
            personQuery.IncludeHiddenUsers = true;
            personQuery.IgnorePaging = true;
            personQuery.PageSize = ValueHelper.GetSafeSqlInt(int.MaxValue);
            PagingDataSet<PersonUser> personUsers = Users.GetPersonUsers(personQuery, false, false);
            UserSearch.PersonUserIndexServer.Insert(personUsers.Records, tempIndexDirectory);

            statusMessage.Visible = true;
            statusMessage.MessageType = StatusMessageType.Success;
            statusMessage.Text = string.Format("用户索引重建成功，请把目录({0})下（除temp文件夹）的文件清空，并把目录({1})下的所有文件拷贝过来（即拷贝到Post下），然后删除文件夹temp",
                SearchConfiguration.Instance().PersonUserIndexDirectory, tempIndexDirectory);
        }


        #region 从Forum取出数据
        /// <summary>
        /// Maps one forum post or thread to a search item, or returns null. Without a club, only
        /// announcement posts produce an item, and it links to the news page. With a club, every
        /// post produces an item: announcements link to the club placard page, and other posts link
        /// to a thread URL chosen by the forum's display location.
        /// </summary>
        private PostSearchItem PopulatePostSearchItemFromForumPost(ForumPost post, Club club)
        {
            PostSearchItem postSearchItem = null;

            bool adjudged = false;
            ForumThread thread = null;
            // ParentID 0 marks the thread-starting post. It must be a ForumThread, because a null
            // as-cast makes the next line throw. A starting post is judged by the thread's
            // approval alone, while a reply counts only when both it and its thread are approved.
            if (post.ParentID == 0)
            {
                thread = post as ForumThread;
                adjudged = thread.IsApproved;
            }
            else
            {
                thread = ForumPosts.GetThread(post.ThreadID);
                if (thread.IsApproved && post.IsApproved)
                    adjudged = true;
            }

            if (club == null)
            {
                if (post.Forum != null && post.Forum.ForumType == ForumType.Announcement)
                {
                    postSearchItem = new PostSearchItem();

                    postSearchItem.ApplicationType = ApplicationType.Forum;
                    postSearchItem.UserID = post.UserID;
                    postSearchItem.SectionID = post.SectionID;
                    postSearchItem.SectionName = post.Section.SectionName;
                    postSearchItem.ThreadID = post.ThreadID;
                    postSearchItem.PostID = post.PostID;
                    postSearchItem.Author = post.Author;
                    postSearchItem.Subject = HtmlUtils.StripAllTags(post.Subject, false);
                    postSearchItem.Body = HtmlUtils.StripAllTags(post.Body, false);
                    postSearchItem.LastUpdatedDate = post.PostDate;
                    // In this club-less branch, IsPublic is the approval value computed above.
                    postSearchItem.IsPublic = adjudged;

                    postSearchItem.PostUrl = ChannelUrls.Instance().NewsShow(post.PostID);
                }
            }
            else
            {
                // In a club, this value is computed from the forum's group option and secrecy, and
                // IsPublic below combines it with the post's own approval.
                adjudged = true;
                // Two worked cases: with OnlyForPosting, the value stays true whatever the
                // secrecy, so IsPublic equals post.IsApproved. With any other group option and
                // OnlyMembersShow, it becomes false, so even an approved post gets IsPublic false.
                // The approval value from above is not used in this branch.
                if ((thread.Forum.ForumGroupOption != ForumGroupOption.OnlyForPosting)
                    && (thread.Forum.ClubSecrecyType == ClubSecrecyType.OnlyMembersShow))
                    adjudged = false;

                postSearchItem = new PostSearchItem();

                postSearchItem.ApplicationType = ApplicationType.Forum;

                postSearchItem.ClubID = club.ClubID;
                postSearchItem.ClubName = club.ClubName;
                postSearchItem.UserID = post.UserID;
                postSearchItem.SectionID = post.SectionID;
                postSearchItem.SectionName = post.Section.SectionName;
                postSearchItem.ThreadID = post.ThreadID;
                postSearchItem.PostID = post.PostID;
                postSearchItem.Author = post.Author;
                postSearchItem.Subject = HtmlUtils.StripAllTags(post.Subject, false);
                postSearchItem.Body = HtmlUtils.StripAllTags(post.Body, true);
                postSearchItem.LastUpdatedDate = post.PostDate;
                postSearchItem.IsPublic = adjudged && post.IsApproved;

                // Announcement posts in a club link to the club placard page, and they get no
                // SectionUrl or UserProfileUrl.
                if (post.Forum != null && post.Forum.ForumType == ForumType.Announcement)
                {
                    postSearchItem.PostUrl = ClubUrls.Instance().PlacardShow(club.DomainName, post.ThreadID);
                }
                else
                {
                    // post.Forum must be non-null here, because the null check above only guards
                    // the announcement test. A display location other than Club or Forum leaves
                    // PostUrl and SectionUrl unset.
                    switch (post.Forum.DisplayLocation)
                    {
                        case ForumDisplayLocation.Club:
                            postSearchItem.PostUrl = ForumUrls.Instance().ClubChannelShowThread(club.DomainName, post.ThreadID);
                            postSearchItem.SectionUrl = ForumUrls.Instance().ClubChannelShowForum(club.DomainName, post.SectionID);
                            break;
                        case ForumDisplayLocation.Forum:
                            postSearchItem.PostUrl = ForumUrls.Instance().ShowThread(post.ThreadID);
                            postSearchItem.SectionUrl = ForumUrls.Instance().ShowForum(post.SectionID);
                            break;
                    }

                    // A missing or anonymous user gets no profile link, so UserProfileUrl keeps
                    // the item's default.
                    if (post.User != null && !post.User.IsAnonymous)
                        postSearchItem.UserProfileUrl = UserUrls.Instance().UserProfile(post.User.UserName, post.User.UserType);
                }
            }

            return postSearchItem;
        }

        #endregion

        #region 从博客取出数据
        /// <summary>
        /// Maps a blog entry to a search item; every entry yields an item. The section name and all
        /// URLs are filled only when the entry's Weblog can be read.
        /// </summary>
        private PostSearchItem PopulatePostSearchItemFromWeblogPost(BlogThread weblogPost)
        {
            PostSearchItem postSearchItem = new PostSearchItem();

            postSearchItem.ApplicationType = ApplicationType.Weblog;
            postSearchItem.ClubID = 0;
            postSearchItem.UserID = weblogPost.UserID;
            postSearchItem.SectionID = weblogPost.SectionID;
            postSearchItem.ThreadID = weblogPost.ThreadID;
            postSearchItem.PostID = weblogPost.PostID;
            postSearchItem.Author = weblogPost.Author;
            postSearchItem.Subject = HtmlUtils.StripAllTags(weblogPost.Subject, false);
            postSearchItem.Body = HtmlUtils.StripAllTags(weblogPost.Body, true);
            // Tag names are copied into an array only when there are tags. With no tags, Tags
            // keeps the item's default.
            if (weblogPost.Tags.Count > 0)
            {
                string[] tags = new string[weblogPost.Tags.Count];
                for (int i = 0; i < weblogPost.Tags.Count; i++)
                {
                    tags[i] = weblogPost.Tags[i].TagName;
                }
                postSearchItem.Tags = tags;
            }

            // The last reply date is stored as the update date, whereas the file mapper stores the
            // post date.
            postSearchItem.LastUpdatedDate = weblogPost.LastRepliedDate;
            postSearchItem.IsPublic = weblogPost.IsPublic;

            Weblog weblog = null;
            // Any exception from reading the Weblog property is swallowed and treated like a null
            // weblog. In that case SectionName, PostUrl, SectionUrl and UserProfileUrl stay unset.
            try
            {
                weblog = weblogPost.Weblog;
            }
            catch
            { }
            if (weblog != null)
            {
                // A weblog without a section name falls back to the author's name followed by a
                // fixed "'s blog" suffix.
                if (!ValueHelper.IsNullOrEmpty(weblog.SectionName))
                    postSearchItem.SectionName = weblog.SectionName;
                else
                    postSearchItem.SectionName = weblogPost.Author + "的博客";
                postSearchItem.PostUrl = BlogUrls.Instance().ShowPost(weblogPost, weblog);
                postSearchItem.SectionUrl = UserUrls.Instance().BlogHome(weblog.ApplicationKey);

                if (weblogPost.User != null && !weblogPost.User.IsAnonymous)
                    postSearchItem.UserProfileUrl = UserUrls.Instance().UserProfile(weblogPost.User.UserName, weblogPost.User.UserType);
                else
                    postSearchItem.UserProfileUrl = string.Empty;
            }

            return postSearchItem;
        }

        #endregion

        #region 从相册取出数据
        /// <summary>
        /// Maps a picture the way the blog mapper maps an entry, except that the Gallery read has
        /// no try around it. With no gallery, the section name and URLs stay unset.
        /// </summary>
        private PostSearchItem PopulatePostSearchItemFromPicture(Picture picture)
        {
            PostSearchItem postSearchItem = new PostSearchItem();

            postSearchItem.ApplicationType = ApplicationType.Gallery;
            postSearchItem.ClubID = 0;
            postSearchItem.UserID = picture.UserID;
            postSearchItem.SectionID = picture.SectionID;
            postSearchItem.ThreadID = picture.ThreadID;
            postSearchItem.PostID = picture.PostID;
            postSearchItem.Author = picture.Author;
            postSearchItem.Subject = HtmlUtils.StripAllTags(picture.Subject, false);
            postSearchItem.Body = HtmlUtils.StripAllTags(picture.Body, true);
            if (picture.Tags.Count > 0)
            {
                string[] tags = new string[picture.Tags.Count];
                for (int i = 0; i < picture.Tags.Count; i++)
                {
                    tags[i] = picture.Tags[i].TagName;
                }
                postSearchItem.Tags = tags;
            }

            postSearchItem.LastUpdatedDate = picture.LastRepliedDate;
            postSearchItem.IsPublic = picture.IsPublic;

            Gallery gallery = picture.Gallery;
            if (gallery != null)
            {
                if (!ValueHelper.IsNullOrEmpty(gallery.SectionName))
                    postSearchItem.SectionName = gallery.SectionName;
                else
                    postSearchItem.SectionName = picture.Author + "的相册";
                // The picture URL is built from the gallery's ApplicationKey and the picture's
                // PostID, and the section URL from the same key.
                postSearchItem.PostUrl = GalleryUrls.Instance().ViewPicture(gallery.ApplicationKey, picture.PostID);
                postSearchItem.SectionUrl = UserUrls.Instance().ViewGallery(gallery.ApplicationKey);

                if (picture.User != null && !picture.User.IsAnonymous)
                    postSearchItem.UserProfileUrl = UserUrls.Instance().UserProfile(picture.User.UserName, picture.User.UserType);
                else
                    postSearchItem.UserProfileUrl = string.Empty;
            }

            return postSearchItem;
        }

        #endregion

        #region 从文件取出数据
        private PostSearchItem PopulatePostSearchItemFromFileThread(FileThread fileThread)
        {
            // Returns null for a null thread or for a thread with no FileSection. The section
            // supplies both the name fallback and the two URLs.
            if (fileThread == null)
                return null;
            FileSection fileSection = fileThread.FileSection;

            if (fileSection != null)
            {
                PostSearchItem postSearchItem = new PostSearchItem();

                postSearchItem.ApplicationType = ApplicationType.File;
                postSearchItem.ClubID = 0;
                postSearchItem.UserID = fileThread.UserID;
                postSearchItem.SectionID = fileThread.SectionID;
                if (!ValueHelper.IsNullOrEmpty(fileSection.SectionName))
                    postSearchItem.SectionName = fileSection.SectionName;
                else
                    postSearchItem.SectionName = fileThread.Author + "的文件";
                postSearchItem.ThreadID = fileThread.ThreadID;
                postSearchItem.PostID = fileThread.PostID;
                postSearchItem.Author = fileThread.Author;
                postSearchItem.Subject = HtmlUtils.StripAllTags(fileThread.Subject, false);
                postSearchItem.Body = HtmlUtils.StripAllTags(fileThread.Body, true);
                if (fileThread.Tags.Count > 0)
                {
                    string[] tags = new string[fileThread.Tags.Count];
                    for (int i = 0; i < fileThread.Tags.Count; i++)
                    {
                        tags[i] = fileThread.Tags[i].TagName;
                    }
                    postSearchItem.Tags = tags;
                }
                // The post date, not a reply date, is stored as the update date.
                postSearchItem.LastUpdatedDate = fileThread.PostDate;
                postSearchItem.IsPublic = fileThread.IsPublic;
                postSearchItem.PostUrl = FileUrls.Instance().ViewFile(fileSection.ApplicationKey, fileThread.PostID);
                postSearchItem.SectionUrl = FileUrls.Instance().FileHome(fileSection.ApplicationKey);

                if (fileThread.User != null && !fileThread.User.IsAnonymous)
                    postSearchItem.UserProfileUrl = UserUrls.Instance().UserProfile(fileThread.User.UserName, fileThread.User.UserType);
                else
                    postSearchItem.UserProfileUrl = string.Empty;

                return postSearchItem;
            }
            else
                return null;
        }

        #endregion

        #region 从网摘取出数据
        /// <summary>
        /// Maps a bookmark to a search item. It sets no SectionID or ThreadID, and it stores the
        /// BookmarkID as PostID, which is also what the bookmark URL is built from.
        /// </summary>
        private PostSearchItem PopulatePostSearchItemFromBookmark(Bookmark bookmark)
        {
            if (bookmark == null)
                return null;

            PostSearchItem postSearchItem = new PostSearchItem();

            postSearchItem.ApplicationType = ApplicationType.Bookmark;
            postSearchItem.ClubID = 0;
            postSearchItem.UserID = bookmark.UserID;
            postSearchItem.SectionName = bookmark.Author + "的网摘";
            postSearchItem.PostID = bookmark.BookmarkID;
            postSearchItem.Author = bookmark.Author;
            postSearchItem.Subject = HtmlUtils.StripAllTags(bookmark.Title, false);
            postSearchItem.Body = HtmlUtils.StripAllTags(bookmark.Brief, true);
            if (bookmark.Tags.Count > 0)
            {
                string[] tags = new string[bookmark.Tags.Count];
                for (int i = 0; i < bookmark.Tags.Count; i++)
                {
                    tags[i] = bookmark.Tags[i].TagName;
                }
                postSearchItem.Tags = tags;
            }

            postSearchItem.LastUpdatedDate = bookmark.CreateDate;
            // IsPublic is the inverse of IsPrivate, and CategoryID is the numeric value of the
            // Category enum.
            postSearchItem.IsPublic = !bookmark.IsPrivate;
            postSearchItem.CategoryID = (int)bookmark.Category;

            // Each bookmark triggers one more query, for the user bookmarks that reference it.
            // Their UserIDs become RelativeUserIDs in record order. IgnorePaging is set and
            // PageSize 100 is passed along with it. When there are no records, RelativeUserIDs
            // stays unset.
            UserBookmarkQuery ubq = new UserBookmarkQuery();
            ubq.BookmarkID = bookmark.BookmarkID;
            ubq.PrivateType = PrivateType.All;
            ubq.IncludeTags = true;
            ubq.PageSize = 100;
            ubq.IgnorePaging = true;
            PagingDataSet<UserBookmark> userBookmarks = SpaceBuilder.Bookmarks.Components.Bookmarks.GetUserBookmarks(ubq);
            if (userBookmarks != null && userBookmarks.Records.Count > 0)
            {
                int[] relativeUserIDs = new int[userBookmarks.Records.Count];
                for (int i = 0; i < userBookmarks.Records.Count; i++)
                {
                    relativeUserIDs[i] = userBookmarks.Records[i].UserID;
                }
                postSearchItem.RelativeUserIDs = relativeUserIDs;
            }

            postSearchItem.PostUrl = ChannelUrls.Instance().ShowBookmark(bookmark.BookmarkID);
            // Both the section link and the profile link point at the owner's channel home: one on
            // the bookmarks menu, the other on the channel home menu.
            postSearchItem.SectionUrl = UserUrls.Instance().UserChannelHome(bookmark.UserID, UserDomainMenuType.Bookmarks);
            postSearchItem.UserProfileUrl = UserUrls.Instance().UserChannelHome(bookmark.UserID, UserDomainMenuType.UserChannelHome);

            return postSearchItem;
        }
        #endregion

    }
}
