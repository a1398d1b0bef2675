/*
 * Holds one forum section: its place in the forum tree (depth, ancestor ID list, child count and
 * children), its counters, club details, moderators, and settings kept as extended attributes.
 * CompareTo orders forums by a static SortBy that callers set just before sorting. When SortBy is
 * none of its four named keys, it falls back to depth, then sort order, then newest creation date.
 * A user's permission is resolved by merging that user's per-role entries from PermissionSet into
 * a fresh ForumPermission; PermissionSet is loaded once per instance from ForumPermissions, which
 * caches it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using TunyNet;
using TunyNet.Common;
using TunyNet.Caching;

namespace SpaceBuilder.Forums.Components
{
    public class Forum : Section, IComparable
    {
        #region Private fields

        private ForumType forumType = ForumType.Normal;
        private int totalThreads = 0;
        private int totalPosts = 0;
        /// <summary>
        /// Zero for a top-level forum; Forums.Create and Update set it to the parent's depth plus
        /// one.
        /// </summary>
        private int depth = 0;
        /// <summary>
        /// Comma-separated ancestor IDs starting with "0", e.g. a forum under top-level forum 5
        /// gets "0,5", and one under that forum 8 gets "0,5,8".
        /// </summary>
        private string parentIDList = string.Empty;
        /// <summary>
        /// A stored count, not derived from ChildForums; Forums checks it before looking for
        /// children at all.
        /// </summary>
        private int childCount = 0;
        private List<Forum> childForums = null;
        private List<ForumModerator> moderators = null;

        private string[] immediateModeratorUserNames = null;
        private string clubName = string.Empty;
        private string clubDomainName = string.Empty;
        private ForumGroupOption forumGroupOption = ForumGroupOption.General;
        private ClubSecrecyType clubSecrecyType = ClubSecrecyType.Open;

        private ForumDisplayLocation displayLocation;
        /// <summary>
        /// Static, so one setting is shared by every Forum in the process; CompareTo reads it on
        /// each comparison.
        /// </summary>
        private static SpaceBuilder.Posts.Components.SortSectionsBy sortBy;

        #endregion

        #region Properties
        public SpaceBuilder.Forums.Components.ForumType ForumType
        {
            get { return forumType; }
            set { forumType = value; }
        }

        public int TotalThreads
        {
            get { return totalThreads; }
            set { totalThreads = value; }
        }

        public int TotalPosts
        {
            get { return totalPosts; }
            set { totalPosts = value; }
        }

        public int Depth
        {
            get { return depth; }
            set { depth = value; }
        }

        public string ParentIDList
        {
            get { return parentIDList; }
            set { parentIDList = value; }
        }

        public int ChildCount
        {
            get { return childCount; }
            set { childCount = value; }
        }

        public bool EnableThreadStatus
        {
            get { return GetBool("EnableThreadStatus", SpaceBuilder.Forums.Configuration.ForumConfiguration.Instance().EnableThreadStatus ); }
            // Stored as the string form of the bool, "True" or "False", in the extended
            // attributes.
            set { SetExtendedAttribute("EnableThreadStatus", value.ToString()); }
        }

        public bool EnableRSS
        {
            get { return GetBool("EnableRSS", false); }
            set { SetExtendedAttribute("EnableRSS", value.ToString()); }
        }

        public string Rules
        {
            get { return GetString("Rules", String.Empty); }
            set { SetExtendedAttribute("Rules", value); }
        }

        public bool InheriteModerator
        {
            get { return GetBool("InheriteModerator", true); }
            set { SetExtendedAttribute("InheriteModerator", value.ToString()); }
        }

        public List<Forum> ChildForums
        {
            get
            {
                // Created on first read, so callers never get null; Forums.OrganizeForums clears
                // and refills this list.
                if (childForums == null) childForums = new List<Forum>();

                return childForums;
            }
        }

        public List<ForumModerator> Moderators
        {
            get
            {
                if (moderators == null) moderators = new List<ForumModerator>();

                return moderators;
            }
        }

        public string[] ImmediateModeratorUserNames
        {
            get { return immediateModeratorUserNames; }
            set { immediateModeratorUserNames = value; }
        }

        public string ClubName
        {
            get { return clubName; }
            set { clubName = value; }
        }

        public string ClubDomainName
        {
            get { return clubDomainName; }
            set { clubDomainName = value; }
        }

        public ForumGroupOption ForumGroupOption
        {
            get { return forumGroupOption; }
            set { forumGroupOption = value; }
        }

        public ClubSecrecyType ClubSecrecyType
        {
            get { return clubSecrecyType; }
            set { clubSecrecyType = value; }
        }

        public ForumDisplayLocation DisplayLocation
        {
            get { return displayLocation; }
            set { displayLocation = value; }
        }

        #endregion

        #region Public methods
        public bool IsModerator(int userID)
        {
            // Returns false when no moderators are loaded; otherwise a linear scan by user ID.
            if (Moderators == null || Moderators.Count == 0) return false;

            foreach (ForumModerator moderator in Moderators)
            {
                if (moderator.UserID == userID) return true;
            }

            return false;
        }
        #endregion

        #region IComparable Members
        /// <summary>
        /// Shared by all forums and all callers; set it right before calling Sort so CompareTo uses
        /// the intended key.
        /// </summary>
        public static SortSectionsBy SortBy
        {
            get { return Forum.sortBy; }
            set { Forum.sortBy = value; }
        }

        public virtual int CompareTo(object value)
        {
            // Returning 1 makes null and non-Forum values sort before this forum.
            if (value == null) return 1;

            Forum compareForum = value as Forum;

            if (compareForum == null) return 1;

            // Each named key returns its ascending comparison directly; any other SortBy value
            // drops through to the depth-based order below.
            switch (SortBy)
            {
                case SortSectionsBy.Name:
                    return this.SectionName.CompareTo(((Forum)value).SectionName);
                case SortSectionsBy.PostDate:
                    return this.MostRecentPostDate.CompareTo(((Forum)value).MostRecentPostDate);
                case SortSectionsBy.TotalThreads:
                    return this.TotalThreads.CompareTo(((Forum)value).TotalThreads);
                case SortSectionsBy.TotalPosts:
                    return this.TotalPosts.CompareTo(((Forum)value).TotalPosts);
            }

            if (this.Depth == compareForum.Depth)
            {
                if (this.SortOrder == compareForum.SortOrder)
                {
                    // The arguments are swapped, so among forums with equal depth and sort order
                    // the newer one sorts first.
                    return compareForum.CreateDate.CompareTo(this.CreateDate);
                }

                // Same depth: a lower SortOrder comes first, e.g. 1 before 3.
                return this.SortOrder.CompareTo(compareForum.SortOrder);
            }

            // Shallower forums come first, e.g. depth 0 before depth 2, whatever their sort order.
            return this.Depth.CompareTo(compareForum.Depth);
        }
        #endregion

        #region ISectionSecurity Members

        public override PermissionBase DefaultRolePermission
        {
            // A new instance on every read, so ResolvePermission merges into an object no other
            // caller holds.
            get { return new ForumPermission(); }
        }

        public override AccessCheckDelegate AccessCheck
        {
            get { return ForumPermission.AccessCheck; }
        }

        public override ValidatePermissionsDelegate ValidatePermissions
        {
            get { return ForumPermission.Validate; }
        }

        public override PermissionBase ResolvePermission(User user)
        {
            // Starts from the default ForumPermission and merges in the permission of each role
            // the user belongs to.
            PermissionBase resolved = DefaultRolePermission;

            string[] roleNames = Roles.GetUserRoleNames(user.UserID);

            PermissionBase permission = null;

            foreach (string roleName in roleNames)
            {
                // Keys are matched in lower case; a role with no entry sets permission back to
                // null and is skipped, so the previous role's value is not merged twice.
                PermissionSet.TryGetValue(roleName.ToLower(), out permission);

                if (permission != null) resolved.Merge(permission);
            }

            return resolved;
        }

        private Dictionary<string, PermissionBase> permissions = null;

        public override Dictionary<string, PermissionBase> PermissionSet
        {
            get
            {
                // Loaded once per instance from ForumPermissions; setting null through the setter
                // makes the next read load it again.
                if (permissions == null)
                    permissions = ForumPermissions.GetPermissions(this.SectionID);

                return permissions;
            }
            set { permissions = value; }
        }

        public override ApplicationType ApplicationType
        {
            get { return ApplicationType.ForumApplication; }
        }

        #endregion
    }
}
