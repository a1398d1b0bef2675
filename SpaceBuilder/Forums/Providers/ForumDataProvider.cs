/*
 * Defines the abstract data-access contract for forum threads, posts, sections and permissions,
 * together with static helpers that turn the current data reader row into Forum, ForumModerator,
 * ForumThread and ForumPost objects. The static constructor builds the default provider from the
 * global configuration, and the parameterless Instance returns it; Instance(Provider) builds or
 * reuses a provider kept in the web cache under the entry's name. The populate helpers read
 * columns by name from a reader already positioned on a row and never advance it. Each entity
 * helper finishes by handing the reader to CommonDataProvider for extended properties. Section
 * population also works out where the section is displayed from its club, type, group option, club
 * secrecy and the site-wide club and forum switches.
 */
namespace SpaceBuilder.Forums.Providers
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using SpaceBuilder.Components;
    using SpaceBuilder.Configuration;
    using SpaceBuilder.Forums.Components;
    using SpaceBuilder.Posts.Components;
    using SpaceBuilder.Posts.Permissions;
    using SpaceBuilder.Clubs.Components;

    using TunyNet.Caching;
    using TunyNet.Common;
    using TunyNet.Data.Utils;
    using TunyNet.Configuration;
    using TunyNet.Serialization;

    /// <summary>
    /// Concrete subclasses supply the storage for each abstract member, and callers reach them
    /// through Instance.
    /// </summary>
    public abstract class ForumDataProvider
    {
        /// <summary>
        /// Key looked up in GlobalConfig.Providers to find the default provider entry.
        /// </summary>
        public static readonly string ForumDataProviderName = "ForumDataProvider";
        /// <summary>
        /// Assigned once by the static constructor; it holds null if the created object is not a
        /// ForumDataProvider, because of the "as" cast.
        /// </summary>
        private static ForumDataProvider _defaultInstance = null;

        public abstract ForumThread CreateThread(ForumThread thread);

        public abstract void UpdateThread(ForumThread thread);

        public abstract void MoveThread(int threadID, int moveToSectionID);

        public abstract void UpdateThreadStatus(int threadID, ThreadStatus status);

        public abstract void SetEssential(int threadID, bool isEssential);

        public abstract ForumThread GetThreadByPostID(int postID);

        public abstract ForumThread GetThread(int threadID);

        public abstract PagingDataSet<ForumThread> GetThreads(ForumThreadQuery query);

        public abstract ForumPost CreatePost(ForumPost postToAdd);

        public abstract void UpdatePost(ForumPost post);

        public abstract void DeletePost(int postID);

        public abstract void ApprovePost(int postID);

        public abstract ForumPost GetPost(int postID);

        public abstract PostSet GetPostSet(ForumPostSetQuery query);

        public abstract Forum CreateUpdateSection(Forum section, DataProviderAction action);

        public abstract void DeleteSection(int sectionID);

        public abstract Forum GetSection(int sectionID);

        public abstract List<Forum> GetSectionsByClubID(int clubID);

        public abstract List<Forum> GetChildSections(int parentForumID, ActiveStatus activeStatus);

        public abstract Dictionary<string, PermissionBase> GetPermissions(int sectionID);

        /// <summary>
        /// Runs once per AppDomain before the first use; a missing or misconfigured provider entry
        /// fails here, so every static member of the type becomes unusable.
        /// </summary>
        static ForumDataProvider()
        {
            CreateDefaultCommonProvider();
        }

        /// <summary>
        /// Does no lazy creation or cache lookup, so every call returns the same object built by
        /// the static constructor.
        /// </summary>
        public static ForumDataProvider Instance()
        {
            // Returns the instance built from the "ForumDataProvider" entry in the global
            // configuration.
            return _defaultInstance;
        }

        /// <summary>
        /// Unlike the parameterless overload, this builds through DataProviders.Invoke and keeps
        /// the result in the web cache instead of a static field.
        /// </summary>
        public static ForumDataProvider Instance(Provider dataProvider)
        {
            // Providers are cached by name, so two Provider entries with the same Name share one
            // instance.
            ForumDataProvider provider = WebCache.Get(dataProvider.Name) as ForumDataProvider;

            // Covers both a name never seen before and a provider that has been evicted from the
            // cache.
            if (provider == null)
            {
                provider = DataProviders.Invoke(dataProvider) as ForumDataProvider;
                // Stored in the web cache, so an evicted provider is built again on the next call.
                WebCache.Max(dataProvider.Name, provider);
            }

            return provider;
        }

        private static void CreateDefaultCommonProvider()
        {
            GlobalConfig gConfig = GlobalConfig.GetConfig();
            // The explicit cast throws if the configured entry is not a Provider, which surfaces
            // as a type initialization failure.
            Provider dataProvider = (Provider)gConfig.Providers[ForumDataProviderName];
            // Result becomes the value returned by the parameterless Instance.
            _defaultInstance = DataProviders.CreateInstance(dataProvider) as ForumDataProvider;
        }

        /// <summary>
        /// Reads only the current row. Convert.ToString turns a NULL text column into an empty
        /// string rather than null, so callers see "" for a missing name or description.
        /// </summary>
        public static Forum PopulateForumSectionFromIDataReader(IDataReader dr)
        {
            Forum section = new Forum();
            section.SectionID = Convert.ToInt32(dr["SectionID"]);
            section.ParentID = Convert.ToInt32(dr["ParentID"]);
            section.ClubID = Convert.ToInt32(dr["ClubID"]);
            section.GroupID = Convert.ToInt32(dr["GroupID"]);
            section.SectionName = Convert.ToString(dr["SectionName"]);
            section.Description = Convert.ToString(dr["Description"]);
            // The enum cast does not validate, so an integer with no matching ForumType member
            // passes through unchanged and matches none of the checks below.
            section.ForumType = (ForumType)Convert.ToInt32(dr["ForumType"]);
            section.SortOrder = Convert.ToInt32(dr["SortOrder"]);
            section.IsActive = Convert.ToBoolean(dr["IsActive"]);
            section.IsSearchable = Convert.ToBoolean(dr["IsSearchable"]);
            section.CreateDate = Convert.ToDateTime(dr["CreateDate"]);
            section.TotalThreads = Convert.ToInt32(dr["TotalThreads"]);
            section.TotalPosts = Convert.ToInt32(dr["TotalPosts"]);
            // MostRecentPostDate is the only nullable column handled here; a NULL in the other
            // columns makes Convert throw on the Int32, Boolean and DateTime conversions.
            if (dr["MostRecentPostDate"] != DBNull.Value) section.MostRecentPostDate = Convert.ToDateTime(dr["MostRecentPostDate"]);
            section.MostRecentPostAuthor = Convert.ToString(dr["MostRecentPostAuthor"]);
            section.MostRecentPostAuthorID = Convert.ToInt32(dr["MostRecentPostAuthorID"]);
            section.MostRecentThreadID = Convert.ToInt32(dr["MostRecentThreadID"]);
            section.MostRecentPostID = Convert.ToInt32(dr["MostRecentPostID"]);
            section.MostRecentPostSubject = Convert.ToString(dr["MostRecentPostSubject"]);
            section.EnableAnonymousPosting = Convert.ToBoolean(dr["EnableAnonymousPosting"]);
            section.Depth = Convert.ToInt32(dr["Depth"]);
            section.ChildCount = Convert.ToInt32(dr["ChildCount"]);
            section.ParentIDList = Convert.ToString(dr["ParentIDList"]);

            section.ClubName = Convert.ToString(dr["ClubName"]);
            // The reader must provide club columns (ClubName, DomainName, ForumGroupOption,
            // Secrecy), so queries feeding this method must join club data.
            section.ClubDomainName = Convert.ToString(dr["DomainName"]);

            ForumGroupOption groupOption = (ForumGroupOption)Convert.ToInt32(dr["ForumGroupOption"]);
            ClubSecrecyType clubSecrecy = (ClubSecrecyType)Convert.ToInt32(dr["Secrecy"]);

            // Both values are copied onto the section as well as driving the location choice
            // below.
            section.ForumGroupOption = groupOption;
            section.ClubSecrecyType = clubSecrecy;

            // set section display location
            if (section.ClubID == 0)
            {
                // Sections with no club (ClubID 0) always show in News, whatever their group
                // option.
                section.DisplayLocation = ForumDisplayLocation.News;

            } else if (section.ForumType == ForumType.Announcement)
            {
                // Announcement sections that belong to a club always show on the club placard,
                // before the group option is checked.
                section.DisplayLocation = ForumDisplayLocation.ClubPlacard;

            } else
            {

                // An unlisted group option, or in PrivateForum an unlisted secrecy type, leaves
                // DisplayLocation unchanged from the Forum default.
                switch (groupOption)
                {
                    // Example: ClubID 5, a Normal section with group option Club, and clubs
                    // switched off gives DisplayLocation None.
                    case ForumGroupOption.Club:

                        // Site settings are read while the row is being populated, so a section
                        // built earlier keeps its location after the settings change.
                        if (SBConfiguration.Instance().EnableClub)
                            section.DisplayLocation = ForumDisplayLocation.Club;
                        else
                            section.DisplayLocation = ForumDisplayLocation.None;

                        break;

                    // Secrecy matters only for this group option; Club and OpenForum ignore it.
                    case ForumGroupOption.PrivateForum:

                        switch (clubSecrecy)
                        {
                            case ClubSecrecyType.Private:
                            // Private clubs fall back to the open forum area when clubs are
                            // disabled; public-list clubs below do not.
                            case ClubSecrecyType.PrivateList:

                                // Example: Private secrecy with clubs off and forums on gives
                                // DisplayLocation Forum.
                                if (SBConfiguration.Instance().EnableClub)
                                    section.DisplayLocation = ForumDisplayLocation.Club;
                                else if (SBConfiguration.Instance().EnableForum)
                                    section.DisplayLocation = ForumDisplayLocation.Forum;
                                else
                                    section.DisplayLocation = ForumDisplayLocation.None;

                                break;

                            case ClubSecrecyType.PublicList:

                                // Example: PublicList secrecy with clubs off gives None even when
                                // forums are on.
                                if (SBConfiguration.Instance().EnableClub)
                                    section.DisplayLocation = ForumDisplayLocation.Club;
                                else
                                    section.DisplayLocation = ForumDisplayLocation.None;

                                break;
                        }

                        break;

                    // Open sections depend only on the forum switch, so the club switch has no
                    // effect here.
                    case ForumGroupOption.OpenForum:

                        if (SBConfiguration.Instance().EnableForum)
                            section.DisplayLocation = ForumDisplayLocation.Forum;
                        else
                            section.DisplayLocation = ForumDisplayLocation.None;

                        break;
                }
            }

            // Reads the shared extended-property columns; the reader must include them.
            section.SetSerializerData(CommonDataProvider.PopulateSerializerDataFromIDataReader(dr));

            // The section is fully populated, with its extended properties, before it is returned.
            return section;
        }

        /// <summary>
        /// Every column here is required. A NULL NickName becomes an empty string, which makes
        /// ForumModerator.DisplayName fall back to CommonName, and a NULL Inherited makes
        /// Convert.ToBoolean throw.
        /// </summary>
        public static ForumModerator PopulateForumModeratorFromIDataReader(IDataReader dr)
        {
            ForumModerator mod = new ForumModerator();
            mod.SectionID = Convert.ToInt32(dr["SectionID"]);
            mod.UserID = Convert.ToInt32(dr["UserID"]);
            mod.Inherited = Convert.ToBoolean(dr["Inherited"]);
            mod.UserName = Convert.ToString(dr["UserName"]);
            mod.CommonName = Convert.ToString(dr["CommonName"]);
            mod.NickName = Convert.ToString(dr["NickName"]);

            return mod;
        }

        #region populate forum thead/post schema

        /// <summary>
        /// Reads a thread row that carries its first post's fields (PostID, Subject, Body) next to
        /// thread counters and neighbour links.
        /// </summary>
        public static ForumThread PopulateForumThreadFromIDataReader(IDataReader dr)
        {
            ForumThread thread = new ForumThread();
            thread.PostID = Convert.ToInt32(dr["PostID"]);
            thread.ThreadID = Convert.ToInt32(dr["ThreadID"]);
            thread.ClubID = Convert.ToInt32(dr["ClubID"]);
            thread.SectionID = Convert.ToInt32(dr["SectionID"]);
            thread.UserID = Convert.ToInt32(dr["UserID"]);
            thread.Author = Convert.ToString(dr["Author"]);
            thread.PostDate = Convert.ToDateTime(dr["PostDate"]);
            thread.LastRepliedDate = Convert.ToDateTime(dr["LastRepliedDate"]);
            thread.IsApproved = Convert.ToBoolean(dr["IsApproved"]);
            thread.IsLocked = Convert.ToBoolean(dr["IsLocked"]);
            thread.IsEssential = Convert.ToBoolean(dr["IsEssential"]);
            thread.DisplayOrder = Convert.ToInt32(dr["DisplayOrder"]);
            // StickyDate must not be NULL; Convert.ToDateTime throws on DBNull.
            thread.StickyDate = Convert.ToDateTime(dr["StickyDate"]);
            // Read as Int16 before the enum cast, so a stored value outside the short range throws
            // OverflowException instead of loading.
            thread.Status = (ThreadStatus)Convert.ToInt16(dr["ThreadStatus"]);
            thread.HitTimes = Convert.ToInt32(dr["HitTimes"]);
            thread.ReplyCount = Convert.ToInt32(dr["ReplyCount"]);
            thread.RssViewTimes = Convert.ToInt32(dr["RssViewTimes"]);
            thread.RatingSum = Convert.ToInt32(dr["RatingSum"]);
            thread.TotalRatings = Convert.ToInt32(dr["TotalRatings"]);
            thread.Subject = Convert.ToString(dr["Subject"]);
            thread.Body = Convert.ToString(dr["Body"]);
            thread.PostType = (PostContentType)Convert.ToInt32(dr["PostType"]);
            thread.PostMediaType = (PostMediaType)Convert.ToInt32(dr["PostMediaType"]);
            thread.UserHostAddress = Convert.ToString(dr["UserHostAddress"]);
            thread.MostRecentPostAuthor = Convert.ToString(dr["MostRecentPostAuthor"]);
            thread.MostRecentPostAuthorID = Convert.ToInt32(dr["MostRecentPostAuthorID"]);
            thread.MostRecentPostID = Convert.ToInt32(dr["MostRecentPostID"]);
            // Previous and next thread IDs must be non-NULL integers; Convert.ToInt32 throws on
            // DBNull.
            thread.PrevThreadID = Convert.ToInt32(dr["PrevThreadID"]);
            thread.NextThreadID = Convert.ToInt32(dr["NextThreadID"]);

            // AttachmentFilename is optional, so the schema is checked first; reading a missing
            // column by name would throw.
            DataTable tSchema = dr.GetSchemaTable();

            // The schema table has one row per result column, with the column's name in its
            // ColumnName field.
            foreach (DataRow row in tSchema.Rows)
            {
                // Column names are matched without regard to case, the same way the reader
                // resolves names.
                if (Convert.ToString(row["ColumnName"]).Equals("AttachmentFilename", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Handled explicitly so a NULL filename stays null rather than becoming the
                    // empty string Convert.ToString would give.
                    if (dr["AttachmentFilename"] == DBNull.Value)
                        thread.AttachmentFilename = null;
                    else
                        thread.AttachmentFilename = Convert.ToString(dr["AttachmentFilename"]);

                    // Stops at the first match, since only one column can carry this name.
                    break;
                }
            }

            // Runs after the attachment check, so the extended-property columns are read last from
            // the same row.
            thread.SetSerializerData(CommonDataProvider.PopulateSerializerDataFromIDataReader(dr));

            return thread;
        }

        /// <summary>
        /// Maps a single reply or post row. Unlike a thread it carries ParentID and has no club,
        /// counter or neighbour columns.
        /// </summary>
        public static ForumPost PopulateForumPostFromIDataReader(IDataReader dr)
        {
            ForumPost post = new ForumPost();
            post.PostID = Convert.ToInt32(dr["PostID"]);
            post.ParentID = Convert.ToInt32(dr["ParentID"]);
            post.ThreadID = Convert.ToInt32(dr["ThreadID"]);
            post.SectionID = Convert.ToInt32(dr["SectionID"]);
            post.UserID = Convert.ToInt32(dr["UserID"]);
            post.Author = Convert.ToString(dr["Author"]);
            post.Subject = Convert.ToString(dr["Subject"]);
            post.Body = Convert.ToString(dr["Body"]);
            post.PostType = (PostContentType)Convert.ToInt32(dr["PostType"]);
            post.PostMediaType = (PostMediaType)Convert.ToInt32(dr["PostMediaType"]);
            post.IsApproved = Convert.ToBoolean(dr["IsApproved"]);
            post.UserHostAddress = Convert.ToString(dr["UserHostAddress"]);
            post.PostDate = Convert.ToDateTime(dr["PostDate"]);

            // The schema table is fetched again for every post populated, even when many rows come
            // from the same reader.
            DataTable tSchema = dr.GetSchemaTable();

            // Same optional-column check as for threads, because post queries may leave out the
            // attachment column.
            foreach (DataRow row in tSchema.Rows)
            {
                if (Convert.ToString(row["ColumnName"]).Equals("AttachmentFilename", StringComparison.CurrentCultureIgnoreCase))
                {
                    // A NULL filename is stored as null, matching the thread mapping, so callers
                    // can test both kinds alike.
                    if (dr["AttachmentFilename"] == DBNull.Value)
                        post.AttachmentFilename = null;
                    else
                        post.AttachmentFilename = Convert.ToString(dr["AttachmentFilename"]);

                    break;
                }
            }

            // Post extended properties come from the same shared reader helper as sections and
            // threads.
            post.SetSerializerData(CommonDataProvider.PopulateSerializerDataFromIDataReader(dr));

            return post;
        }

        #endregion
    }
}
