using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TunyNet;
using TunyNet.Common;
using TunyNet.Caching;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Forums.Providers;
using SpaceBuilder.Forums.Configuration;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// The business object layer for performing forum management and forum-related operations.
    /// </summary>
    /// <remarks>
    /// This business object layer provides a series of static methods for performing forum management, such
    /// as creating, updating, deleting and retrieving a single forum or managing forums in a collection.
    /// Forums can be organized into a hierarchical structure with the <see cref="Forums.Create"/>, <see cref="Forums.Update"/>,
    /// <see cref="Forums.Delete(Forum)"/> and <see cref="Forums.GetForumsByClubID(ForumQuery)"/> methods. All these methods operate directly
    /// on the server storage system (database).
    /// </remarks>	
    public class Forums
    {
        /// <summary>
        /// Create a new Forum with the specified settings.
        /// </summary>
        /// <param name="s">Instance of the Forum specifying all settings of the new Forum</param>
        /// <returns>The ID of the Forum being created</returns>
        public static int Create(Forum s)
        {
            // Before-change handlers see the forum before depth and parent list are computed.
            PostEvents.BeforeSectionChange(s, ObjectState.Create, ApplicationType.ForumApplication);

            // A child forum takes its depth, ancestor path and club from its parent.
            if (s.ParentID > 0)
            {
                Forum parentForum = Forums.GetForum(s.ParentID);
                if (parentForum != null)
                {
                    s.Depth = parentForum.Depth + 1;
                    // The path extends the parent's list, for example parent list "0,3" and parent
                    // 5 give "0,3,5".
                    s.ParentIDList = parentForum.ParentIDList + "," + s.ParentID.ToString();
                    s.ClubID = parentForum.ClubID; //Forums will always be of the same clubID as its parent
                }
                else
                {
                    // A missing parent aborts the create and returns -1 without raising the
                    // after-change event.
                    return -1;
                }
            }
            else
            {
                s.Depth = 0;
                s.ParentIDList = "0";
            }

            // The provider result replaces s, so the SectionID returned below comes from storage.
            s = ForumDataProvider.Instance().CreateUpdateSection(s, DataProviderAction.Create);

            PostEvents.AfterSectionChange(s, ObjectState.Create, ApplicationType.ForumApplication);

            // Clears the club's forum list and the cached parent entry so the new child shows up.
            if (s.ParentID > 0)
                RemoveForumsCache(s.ClubID, s.ParentID);
            else
                RemoveForumsCache(s.ClubID, -1);

            return s.SectionID;
        }

        /// <summary>
        /// Update the settings of a specified Forum.
        /// </summary>
        /// <param name="s">Instance of the Forum specifying all settings of the new Forum, </param>
        public static int Update(Forum s)
        {
            // Unlike Create, Update keeps the stored ClubID and does not fail when the parent is
            // missing.
            PostEvents.BeforeSectionChange(s, ObjectState.Update, ApplicationType.ForumApplication);

            // If the parent cannot be found, the existing depth and parent list are kept.
            if (s.ParentID > 0)
            {
                Forum parentForum = Forums.GetForum(s.ParentID);

                if (parentForum != null)
                {
                    s.Depth = parentForum.Depth + 1;
                    s.ParentIDList = parentForum.ParentIDList + "," + s.ParentID.ToString();
                }
            }
            else
            {
                s.Depth = 0;
                s.ParentIDList = "0";
            }

            s = ForumDataProvider.Instance().CreateUpdateSection(s, DataProviderAction.Update);

            PostEvents.AfterSectionChange(s, ObjectState.Update, ApplicationType.ForumApplication);

            // Invalidate proper cache keys
            if (s.ParentID > 0)
            {
                // A club ID of -1 skips the club list and only clears the parent entry.
                RemoveForumsCache(-1, s.ParentID);
                RemoveForumsCache(s.ClubID, s.SectionID);
            }
            else
            {
                RemoveForumsCache(s.ClubID, s.SectionID);
            }

            return s.SectionID;
        }

        /// <summary>
        /// Delete a Forum from the forum collection. The position of the specified Forum in the forum
        /// hierarchy is also removed.
        /// </summary>
        /// <param name="forum">Instance of the Forum to delete</param>
        public static void Delete(Forum forum)
        {
            // A null forum is ignored.
            if (forum == null) return;

            // Let's firstly try to delete forum sub items... this is expensive...
            if (forum.ChildCount > 0)
            {
                // Descendants are found by matching this forum's ID in each forum's ancestor path.
                IList<Forum> allForums = Forums.GetAllForumsByClubID(forum.ClubID, true);

                foreach (Forum p in allForums)
                {
                    // Each forum's ancestor list is given a leading and a trailing comma so a plain
                    // substring test can find this forum's ID in it.
                    string parentIDWalkPath = "," + p.ParentIDList + ",";

                    // The match needs the ID enclosed by commas, so an ID such as 2 does not
                    // match an entry such as 12.
                    if (parentIDWalkPath.IndexOf("," + forum.SectionID + ",") >= 0)
                        DeleteSingleForum(p);
                }

                // Also delete itself
                DeleteSingleForum(forum);
            }
            else
            {
                DeleteSingleForum(forum);
            }
        }

        /// <summary>
        /// Deletes every forum of the club one at a time, so each still raises its delete events
        /// and removes its files.
        /// </summary>
        public static void DeleteByClubID(int clubID)
        {
            IList<Forum> allForums = Forums.GetAllForumsByClubID(clubID, true);

            foreach (Forum p in allForums)
            {
                DeleteSingleForum(p);
            }
        }

        /// <summary>
        /// Deletes the row, then the attachment folder on disk, then raises after-change and clears
        /// caches.
        /// </summary>
        private static void DeleteSingleForum(Forum forum)
        {
            PostEvents.BeforeSectionChange(forum, ObjectState.Delete, ApplicationType.ForumApplication);

            ForumDataProvider.Instance().DeleteSection(forum.SectionID);

            ForumConfiguration.Instance().AttachmentSettings.DeleteSectionFromDisk(forum.SectionID);
            PostEvents.AfterSectionChange(forum, ObjectState.Delete, ApplicationType.ForumApplication);

            RemoveForumsCache(forum.ClubID, forum.SectionID);
            // Also clears the cached parent entry so its child list is reloaded.
            RemoveForumsCache(forum.ClubID, forum.ParentID);
        }

        /// <summary>
        /// Get all child Forums owned by the specified parent Forum ID.
        /// </summary>
        /// <param name="parentForumID">Parent Forum ID which child Forums belong to</param>
        /// <returns>The Forum collection wrapper</returns>
        /// <remarks>
        /// The method only retrieves Forums on the same level under the specified
        /// parent node.
        /// </remarks>
        public static IList<Forum> GetChildForums(int parentForumID, ActiveStatus activeStatus, SortSectionsBy sortBy)
        {
            return GetChildForums(parentForumID, activeStatus, sortBy, true);
        }

        /// <summary>
        /// Get all child Forums owned by the specified parent Forum ID.
        /// </summary>
        /// <param name="parentForumID">Parent Forum ID which child Forums belong to</param>
        /// <returns>The Forum collection wrapper</returns>
        /// <remarks>
        /// The method only retrieves Forums on the same level under the specified
        /// parent node.
        /// </remarks>
        public static IList<Forum> GetChildForums(int parentForumID, ActiveStatus activeStatus, SortSectionsBy sortBy, bool cacheable)
        {
            // Each parent, status and sort order has its own cached list.
            string cacheKey = string.Format("ChildForumSections::ParentForumID:{0}-ActiveStatus:{1}-SortBy:{2}", parentForumID, (int)activeStatus, (int)sortBy);
            List<Forum> forums = null;
            if (cacheable)
                forums = WebCache.Get(cacheKey) as List<Forum>;

            if (forums == null)
            {
                ForumDataProvider provider = ForumDataProvider.Instance();
                forums = provider.GetChildSections(parentForumID, activeStatus);

                // Sets the shared static sort field immediately before sorting.
                Forum.SortBy = sortBy;
                forums.Sort();

                if (cacheable)
                    WebCache.Insert(cacheKey, forums, WebCache.MinuteFactor * 3); // Cache for 3 minutes....
            }

            return forums;
        }

        /// <summary>
        /// Get all Forums residing in the Forum management system in a tree structure.
        /// </summary>
        /// <returns>The Forum collection wrapper</returns>
        /// <remarks>
        /// The returned collection wrapper maintains the tree structure of the Forum system
        /// by recording the parent/child relationship with the ParentID property of
        /// the Forum object.
        /// </remarks>
        public static IList<Forum> GetForumsByClubID(ForumQuery query)
        {
            return GetForumsByClubID(query, true);
        }

        /// <summary>
        /// Get all Forums residing in the Forum management system in a tree structure.
        /// </summary>
        /// <returns>The Forum collection wrapper</returns>
        /// <remarks>
        /// The returned collection wrapper maintains the tree structure of the Forum system
        /// by recording the parent/child relationship with the ParentID property of
        /// the Forum object.
        /// </remarks>
        public static IList<Forum> GetForumsByClubID(ForumQuery query, bool cacheable)
        {
            // The cache key comes from the query, so different filters are cached apart.
            string cacheKey = query.CacheKey;

            List<Forum> forums = null;
            if (cacheable)
                forums = WebCache.Get(cacheKey) as List<Forum>;

            if (forums == null)
            {
                forums = new List<Forum>();

                IList<Forum> allForums = Forums.GetAllForumsByClubID(query.ClubID, true);

                foreach (Forum p in allForums)
                {
                    bool suitable = true;

                    // Forums whose type differs from the query type are never included.
                    if (p.ForumType != query.ForumType) suitable = false;
                    if (suitable && query.ActiveStatus != ActiveStatus.All)
                    {
                        if ((query.ActiveStatus == ActiveStatus.ActiveOnly && !p.IsActive) ||
                            (query.ActiveStatus == ActiveStatus.NonActiveOnly && p.IsActive))
                            suitable = false;
                    }

                    if (suitable && (query.OnlyTopLevel && p.ParentID > 0)) suitable = false;
                    // Embed and Indented start from top-level forums only; descendants are added
                    // by OrganizeForums.
                    if (suitable && ((query.OrganizeOption == ForumsOrganizeOption.Embed || query.OrganizeOption == ForumsOrganizeOption.Indented) && p.ParentID > 0))
                        suitable = false;

                    if (suitable)
                    {
                        forums.Add(p);
                    }
                }

                Forum.SortBy = query.SortBy;
                forums.Sort();

                // Each top-level forum is followed by its subtree when organising.
                if (query.OrganizeOption != ForumsOrganizeOption.None)
                {
                    List<Forum> organizedForums = new List<Forum>();

                    foreach (Forum forum in forums)
                    {
                        organizedForums.Add(forum);

                        // Walks the flat club list to find descendants of each kept forum.
                        OrganizeForums(allForums, query, forum, organizedForums);
                    }

                    forums = organizedForums;
                }

                if (cacheable)
                    WebCache.Insert(cacheKey, forums, WebCache.MinuteFactor * 3); // Cache for 3 minutes....
            }

            return forums;
        }

        #region Private methods for arranging forums in order

        /// <summary>
        /// Recursive; fills each parent's ChildForums and, for Indented, appends descendants depth
        /// first after their parent.
        /// </summary>
        private static void OrganizeForums(
            IList<Forum> allForums, ForumQuery query, Forum parentForum, List<Forum> organizedForums)
        {
            // Relies on the stored ChildCount; a forum with a count of zero is not searched for
            // children.
            if (parentForum.ChildCount > 0)
            {
                List<Forum> children = new List<Forum>();

                foreach (Forum p in allForums)
                {
                    if (p.ParentID == parentForum.SectionID)
                    {
                        bool suitable = true;

                        if (p.ForumType != query.ForumType) suitable = false;

                        if (suitable && query.ActiveStatus != ActiveStatus.All)
                        {
                            if ((query.ActiveStatus == ActiveStatus.ActiveOnly && !p.IsActive) ||
                                (query.ActiveStatus == ActiveStatus.NonActiveOnly && p.IsActive))
                                suitable = false;
                        }

                        if (suitable)
                        {
                            children.Add(p);
                        }
                    }
                }

                if (children.Count > 0)
                {
                    Forum.SortBy = query.SortBy;
                    children.Sort();

                    // Changes the Forum objects held in the club cache, so other readers of that
                    // cache see the new ChildForums.
                    parentForum.ChildForums.Clear();
                    parentForum.ChildForums.AddRange(children);

                    foreach (Forum p in children)
                    {
                        // Embed lists only top-level forums, with children reachable through
                        // ChildForums.
                        if (query.OrganizeOption == ForumsOrganizeOption.Indented)
                            organizedForums.Add(p);

                        OrganizeForums(allForums, query, p, organizedForums);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Return an array of Forums in flat organization under the same ClubID.
        /// </summary>
        /// <returns>The Forum collection wrapper</returns>
        private static IList<Forum> GetAllForumsByClubID(int clubID, bool cacheable)
        {
            // Also removed by RemoveForumsCache for the club.
            string cacheKey = string.Format("ForumSections::ClubID:{0}", clubID);

            IList<Forum> forums = null;
            if (cacheable)
                forums = WebCache.Get(cacheKey) as IList<Forum>;

            if (forums == null)
            {
                ForumDataProvider provider = ForumDataProvider.Instance();

                forums = provider.GetSectionsByClubID(clubID);

                if (cacheable)
                    WebCache.Insert(cacheKey, forums, WebCache.MinuteFactor * 5); // Cache for 5 minutes....
            }

            return forums;
        }

        /// <summary>
        /// Get a specific Forum given the appropriate Forum ID.
        /// </summary>
        /// <param name="sectionID">Forum ID of the Forum to retrieve</param>
        /// <returns>The Forum instance. Null is returned if the Forum cannot be found</returns>
        public static Forum GetForum(int sectionID)
        {
            return GetForum(sectionID, true);
        }

        /// <summary>
        /// Get a specific Forum given the appropriate Forum ID.
        /// </summary>
        /// <param name="sectionID">Forum ID of the Forum to retrieve</param>
        /// <returns>The Forum instance. Null is returned if the Forum cannot be found</returns>
        public static Forum GetForum(int sectionID, bool cacheable)
        {
            string cacheKey = string.Format("ForumSection:{0}", sectionID);
            Forum forum = null;

            if (cacheable)
                forum = WebCache.Get(cacheKey) as Forum;

            if (forum == null)
            {
                ForumDataProvider provider = ForumDataProvider.Instance();

                forum = provider.GetSection(sectionID);

                if (cacheable)
                    WebCache.Insert(cacheKey, forum, WebCache.MinuteFactor * 3);
            }

            return forum;
        }

        /// <summary>
        /// Get Forum by the post ID if possible
        /// </summary>
        /// <param name="postID"></param>
        /// <returns></returns>
        public static Forum GetForumByPostID(int postID)
        {
            return GetForumByPostID(postID, true);
        }

        /// <summary>
        /// Get Forum by the post ID if possible
        /// </summary>
        /// <param name="postID"></param>
        /// <returns></returns>
        public static Forum GetForumByPostID(int postID, bool useCache)
        {
            // Maps post IDs to forums in one shared dictionary held in the cache.
            Dictionary<int, Forum> forumLookupTable = null;
            SBContext context = SBContext.Current;

            string forumLookupTableCacheKey = "PostToForumLookupTable";

            if (useCache)
                forumLookupTable = WebCache.Get(forumLookupTableCacheKey) as Dictionary<int, Forum>;

            // When the table is missing or useCache is false, a new empty table is created and
            // stored, replacing any cached one.
            if (forumLookupTable == null)
            {
                forumLookupTable = new Dictionary<int, Forum>();

                WebCache.Insert(forumLookupTableCacheKey, forumLookupTable, WebCache.MinuteFactor * 5);
            }

            Forum forum;
            lock (forumLookupTable)
                forumLookupTable.TryGetValue(postID, out forum);

            // A table hit skips loading the post.
            if (forum != null) return forum;

            ForumPost post = ForumPosts.GetPost(postID);

            // Unknown posts return null and are not recorded in the table.
            if (post == null) return null;

            forum = Forums.GetForum(post.SectionID);

            // The mapping is recorded even when GetForum returned null.
            lock (forumLookupTable)
                forumLookupTable[postID] = forum;

            return forum;
        }

        /// <summary>
        /// Removing cached forum items
        /// </summary>
        /// <param name="clubID"></param>
        /// <param name="sectionID"></param>
        private static void RemoveForumsCache(int clubID, int sectionID)
        {
            // Club IDs below zero skip the club list; zero still clears.
            if (clubID >= 0)
                WebCache.RemoveByPattern(string.Format("ForumSections::ClubID:{0}", clubID));

            // Section IDs of zero or below skip the per-forum entries.
            if (sectionID > 0)
            {
                WebCache.Remove(string.Format("ForumSection:{0}", sectionID));
                // The format string has no placeholder, so every child-forum list is cleared, not
                // just this section's.
                WebCache.RemoveByPattern(string.Format("ChildForumSections::ParentForumID", sectionID));
            }
        }
    }
}
