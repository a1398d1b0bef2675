/*
 * Base for club administration controls: it keeps the club domain secrecy check and also requires
 * the current user to be a club assistant.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Blogs;

using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Controls .BaseClasses ;

using SpaceBuilder.Clubs;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
    /// 圈子管理控件基类--对圈子管理授权
    /// </summary>
    public abstract class ClubAdminControl : ClubDomainThemedControl
    {

        /// <summary>
        /// 权限检查
        /// </summary>
        /// <param name="club">要检查的圈子</param>
        protected override void Authorize(Club club)
        {
            base.Authorize(club);

            //是否为圈子管理员
            if (    !ClubMembers.IsClubAssistant(SBContext.Current.User, club.ClubID))
                PermissionBase.RedirectOrExcpetion(SBExceptionType.AccessDenied);
        }

   }
}
