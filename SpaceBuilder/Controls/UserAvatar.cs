/*
 * A link whose image is the avatar for UserID, with a tooltip and profile link filled in from User
 * when that object is set; the URLs are worked out in OnPreRender, so properties set before then
 * take effect.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 用户头像，链接到用户的空间
    /// A user's avatar, linking to the user's space.
    /// </summary>
    public class UserAvatar : HyperLink
    {
        private User user = null;
        public User User
        {
            get { return user; }
            set { user = value; }
        }

        public int UserID
        {
            // A UserID set in view state wins over User.UserID; with neither, it is 0.
            get { object o = ViewState["UserID"]; return o == null ? (user == null ? 0 : user.UserID) : (int)o; }
            set { ViewState["UserID"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ImageUrl = GlobalUrls.Instance().UserAvatar(UserID);
            if (user != null)
            {
                ToolTip = user.DisplayName;
                NavigateUrl = UserUrls.Instance().UserProfile(user.UserName, user.UserType);
            }
        }
    }
}
