using System;

using TunyNet.Configuration;
using TunyNet.Utils;

using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// Specifies the permissions that are available for a forum role.
    /// </summary>
    public class ForumPermission : PermissionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ForumPermission"/> class.
        /// </summary>
        public ForumPermission() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ForumPermission"/> class.
        /// </summary>
        /// <param name="role">The role of the user in a post.</param>
        /// <param name="name">The name.</param>
        /// <param name="allow">The allow.</param>
        /// <param name="deny">The deny.</param>
        /// <param name="impliedPermissions">if set to <c>true</c> [implied permissions].</param>
        public ForumPermission(int role, string name, Permission allow, Permission deny, bool impliedPermissions) : base(role, name, allow, deny, impliedPermissions)
        {
        }

        #region Forum Permissions

        /// <summary>
        /// Gets a value indicating whether the role can view the forum.
        /// </summary>
        public virtual bool View
        {
            get
            {
                return GetBit(Permission.View);
            }
        }

        /// <summary>
        /// Gets a value indicating whether  the user can read the forum.
        /// </summary>
        public virtual bool Read
        {
            get
            {
                return GetBit(Permission.Read);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the  user can create new posts in the forum.
        /// </summary>
        public virtual bool Post
        {
            get
            {
                return GetBit(Permission.Post);
            }
        }

        /// <summary>
        ///  Gets a value indicating whether the user can reply to posts in the forum.
        /// </summary>
        public virtual bool Reply
        {
            get
            {
                return GetBit(Permission.Reply);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user can edit his or her own posts in the forum.  
        /// </summary>
        public virtual bool Edit
        {
            get
            {
                return GetBit(Permission.Edit);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user can delete his or her own posts in the current forum.
        /// </summary>
        public virtual bool Delete
        {
            get
            {
                return GetBit(Permission.Delete);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user can attach files to posts in the current forum.  
        /// </summary>
        public virtual bool Attachment
        {
            get
            {
                return GetBit(Permission.Attachment);
            }
        }

        /// <summary>
        /// Gets a value indicating weather the user can vote in polls the current forum.  
        /// </summary>
        public virtual bool Vote
        {
            get
            {
                return GetBit(Permission.Vote);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user can create new polls in the current forum.  
        /// </summary>
        public virtual bool CreatePoll
        {
            get
            {
                return GetBit(Permission.CreatePoll);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user can create Sticky Posts in the forum.
        /// Sticky posts are continually shown at the top of post lists.
        /// </summary>
        public virtual bool Sticky
        {
            get
            {
                return GetBit(Permission.Sticky);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user can create announcements in the current forum.  
        /// </summary>
        public virtual bool Announcement
        {
            get
            {
                return GetBit(Permission.Announcement);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user can edit others posts in the current forum.
        /// </summary>
        public virtual bool EditOthers
        {
            get
            {
                return GetBit(Permission.EditOthers);
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether the user can moderate posts in the current forum.  
        /// </summary>
        public virtual bool Moderate
        {
            get
            {
                return GetBit(Permission.Moderate);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user can administer forums
        /// </summary>
        public virtual bool Administer
        {
            get
            {
                return GetBit(Permission.Administer);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user is a system administrator.
        /// </summary>
        public virtual bool SystemAdminister
        {
            get
            {
                return GetBit(Permission.SystemAdminister);
            }
        }

        #endregion


        /// <summary>
        /// Validates the specified section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="permission">The permission.</param>
        /// <param name="user">The user.</param>
        /// <param name="exceptionType">Type of the exception.</param>
        /// <returns></returns>
        public static bool Validate(Section section, Permission permission, User user, Post post, ref SBExceptionType exceptionType)
        {
            //Get Permission Object
            if ( section == null || section.PermissionSet == null || user == null ) return false;
            // Only Forum sections are handled here, so any other Section type is refused without
            // setting exceptionType.
            Forum forum = section as Forum;
            if ( forum == null ) return false;

            #region Closed or Archived Threads

            // The lock check runs before every grant below, so even administrators and club owners
            // cannot reply to a locked thread. It reads post.ThreadID only when a post is supplied;
            // a missing post is left to the later null check.
            if ( ( permission & Permission.Reply ) == Permission.Reply && post != null )
            {
                ForumThread thread = ForumPosts.GetThread(post.ThreadID);
                if ( thread != null && thread.IsLocked )
                {
                    exceptionType = SBExceptionType.ThreadClosed;
                    return false;
                }
            }

            #endregion


            #region Announcement Forums
            // Site-wide announcement forums (ClubID 0) let news administrators through at once;
            // everyone else falls through to the role permissions below.
            if ( forum.ClubID == 0 && forum.ForumType == ForumType.Announcement )
            {
                if ( user.IsNewsAdministrator ) return true;
                
            } else
            #endregion

            #region Club Permissions
            if ( forum.ClubID > 0 )
            {
                // For club forums, forum or club administrators bypass every later check,
                // including the Post, Edit and Delete rules.
                if ( user.IsForumAdministrator || user.IsClubAdministrator ) return true;
                if ( ( forum.DisplayLocation == ForumDisplayLocation.Club ) || ( forum.DisplayLocation == ForumDisplayLocation.ClubPlacard ) )
                {
                    // A secret club hides its placard or club forum from non-members before owner
                    // or assistant status is even considered.
                    if ( forum.ClubSecrecyType == ClubSecrecyType.Secret )
                    {
                        if ( ! ClubMembers.IsClubMember(user, forum.ClubID) )
                        {
                            exceptionType = SBExceptionType.Access;
                            return false;
                        }
                    }
                    if ( ClubMembers.IsClubOwner(user, forum.ClubID) ) return true;
                    if ( ClubMembers.IsClubAssistant(user, forum.ClubID) ) return true;
                }
                // Moderators of this forum are granted any requested permission, whatever the
                // display location.
                if ( forum.IsModerator( user.UserID ) ) return true;
            }
            #endregion

            // The role permissions are resolved only after all the early grants, so the bit checks
            // below apply only to users no rule above has let through.
            ForumPermission perm = section.ResolvePermission(user) as ForumPermission;
            if ( perm == null )
            {
                exceptionType = SBExceptionType.System;
                return false;
            }
            
            // Each requested bit is checked on its own and the first missing one decides the
            // returned exceptionType, so the order of these blocks sets which error a caller sees
            // when several bits fail.
            if ( ( permission & Permission.Administer ) == Permission.Administer )
            {
                if ( ! perm.Administer )
                {
                    exceptionType = SBExceptionType.AccessDenied;
                    return false;
                }
            }

            if ( ( permission & Permission.Announcement ) == Permission.Announcement )
            {
                if ( ! perm.Announcement )
                {
                    exceptionType = SBExceptionType.AnnouncementOnly;
                    return false;
                }
            }

            if ( ( permission & Permission.Attachment ) == Permission.Attachment ) 
            {
                if ( ! perm.Attachment )
                {
                    exceptionType = SBExceptionType.NoAttachments;
                    return false;
                }
            }

            if ( ( permission & Permission.CreatePoll ) == Permission.CreatePoll ) 
            {
                if ( ! perm.CreatePoll )
                {
                    exceptionType = SBExceptionType.Access;
                    return false;
                }
            }

            if ( ( permission & Permission.Delete ) == Permission.Delete ) 
            {
                if ( !perm.Delete )
                {
                    exceptionType = SBExceptionType.Delete;
                    return false;
                }
                // With Administer, deleting any post is allowed; without it a post is required,
                // and only Moderate lets a user delete posts owned by someone else.
                if ( !perm.Administer )
                {
                    if ( post == null ) throw new System.Exception("Post parameter is required for Delete check");
                    if ( ! ( perm.Administer || perm.Moderate ) )
                    {
                        //only the owner can delete
                        if ( user.UserID != post.UserID )
                        {
                            exceptionType = SBExceptionType.Delete;
                            return false;
                        }
                    }
                }
            }
            if ( ( permission & Permission.Edit ) == Permission.Edit )
            {
                if ( ! perm.Edit )
                {
                    exceptionType = SBExceptionType.Edit;
                    return false;
                }
                // Edit needs a post even for administrators, because the check throws before the
                // ownership test.
                if ( post == null ) throw new System.Exception("Post parameter is required for Edit check");
                if ( ! ( perm.Administer || perm.Moderate ) )
                {
                    //overrides EditOthers
                    if ( user.UserID != post.UserID || user.IsAnonymous )
                    {
                        if ( ! perm.EditOthers )
                        {
                            exceptionType = SBExceptionType.Edit;
                            return false;
                        }
                    }
                }
            }

            if ( ( permission & Permission.EditOthers ) == Permission.EditOthers )
            {
                if ( ! perm.EditOthers )
                {
                    exceptionType = SBExceptionType.Edit;
                    return false;
                }
                if ( post == null ) throw new System.Exception("Post parameter is required for Edit check");
            }

            if ( ( permission & Permission.Moderate ) == Permission.Moderate ) 
            {
                if ( ! perm.Moderate )
                {
                    exceptionType = SBExceptionType.Moderate;
                    return false;
                }
            }

            if ( ( permission & Permission.Post ) == Permission.Post )
            {
                // Anonymous posting needs both the section flag and the site-wide setting; either
                // one off blocks it.
                if ( user.IsAnonymous && !(section.EnableAnonymousPosting && SiteSettingsManager.GetSiteSettings().EnableAnonymousUserPosting) )
                {
                    exceptionType = SBExceptionType.Post;
                    return false;
                }

                // In discussion forums of a club that is not public, only club members may post,
                // even with the Post bit.
                if ( ( forum.ForumGroupOption == ForumGroupOption.Discussions || forum.ForumGroupOption == ForumGroupOption.ChannelDiscussions ) )
                {
                    if ( forum.ClubSecrecyType != ClubSecrecyType.Public && !ClubMembers.IsClubMember(user, forum.ClubID) )
                    {
                        exceptionType = SBExceptionType.Access;
                        return false;
                    }
                }
                
                if ( ! perm.Post )
                {
                    exceptionType = SBExceptionType.Post;
                    return false;
                }
            }

            if ( ( permission & Permission.Read ) == Permission.Read )
            {
                if ( ! perm.Read )
                {
                    exceptionType = SBExceptionType.Access;
                    return false;
                }
            }

            if ( ( permission & Permission.Reply ) == Permission.Reply )
            {
                if ( user.IsAnonymous )
                {
                    // Anonymous replies follow the same two-setting rule as anonymous posts.
                    if ( ! (section.EnableAnonymousPosting && SiteSettingsManager.GetSiteSettings().EnableAnonymousUserPosting) )
                        {
                          exceptionType = SBExceptionType.Reply;
                          return false;
                        }
                }

                if (!perm.Reply)
                {
                    exceptionType = SBExceptionType.Reply;
                    return false;
                }
                // This null check comes after the lock check at the top, which skips a missing
                // post.
                if ( post == null ) throw new System.Exception("Post parameter is required for Edit check");
            }

            if ( ( permission & Permission.Sticky ) == Permission.Sticky ) 
            {
                if ( ! perm.Sticky )
                {
                    exceptionType = SBExceptionType.Access;
                    return false;
                }
            }

            if ( ( permission & Permission.View ) == Permission.View ) 
            {
                if ( ! perm.View )
                {
                    exceptionType = SBExceptionType.Access;
                    return false;
                }
            }

            if ( ( permission & Permission.Vote ) == Permission.Vote ) 
            {
                if ( ! perm.Vote )
                {
                    exceptionType = SBExceptionType.Access;
                    return false;
                }
            }

            // Reached only when every requested bit passed, or when none of the known bits was
            // requested.
            return true;
        }

        /// <summary>
        /// Validates the specified section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="permission">The permission.</param>
        /// <param name="user">The user.</param>
        /// <returns></returns>
        public static bool Validate(Section section, Permission permission, User user, Post post)
        {
            // System is only the starting value; it stays System when Validate fails without
            // assigning one, for example on a null section or user.
            SBExceptionType exceptionType = SBExceptionType.System;
            return Validate(section, permission, user, post, ref exceptionType);
        }


        /// <summary>
        /// Validates the specified object, redirecting to an error page if the validation fails.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="permission">The permission.</param>
        /// <param name="user">The user.</param>
        /// <param name="post">The post.</param>
        public static void AccessCheck(Section section, Permission permission, User user, Post post)
        {
            // Failures go to RedirectOrExcpetion with the reason Validate set, or System when it
            // set none.
            SBExceptionType exceptionType = SBExceptionType.System;
            if ( ! Validate(section, permission, user, post, ref exceptionType) ) RedirectOrExcpetion(exceptionType);
        }
    }
}
