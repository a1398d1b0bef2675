/*
 * Base for the forum pages of the management area. On top of the inherited authorization, it
 * requires the current user to be a forum administrator. It builds browser titles that put the
 * forum-management label and the site's admin label after an optional page-specific text.
 */
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using TunyNet.Utils;
using SpaceBuilder.Posts;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Editor;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Components;

namespace SpaceBuilder.Web.Manage.Controls
{
    public abstract class ForumBaseControl : ManageBaseControl
    {
        protected override void Authorize()
        {
            base.Authorize();
            if (!SBContext.Current.User.IsForumAdministrator)
                PermissionBase.RedirectOrExcpetion( SBExceptionType.NoAccessPermission);
        }

        protected override void SetPageTitle(string text)
        {
            // Example: text "Topics" yields "Topics{sep}论坛管理{sep}{SiteName}后台管理", with the
            // separator used twice; null or empty text drops the leading part.
            if (ValueHelper.IsNullOrEmpty(text))
                SpaceBuilder.Controls.Header.AddTitle(string.Format("{0}{1}{2}", "论坛管理", Globals.BrowserTitleSeparator, Globals.SiteName + "后台管理"), Context);
            else
                SpaceBuilder.Controls.Header.AddTitle(string.Format("{0}{1}论坛管理{1}{2}", text, Globals.BrowserTitleSeparator, Globals.SiteName + "后台管理"), Context);
        }
    }
}
