using System;
using System.Web;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 保存用户界面选择（如列表的显示方式）的Cookie，每个用户一个；不在请求中时为空
    /// The cookie that keeps a user's choices in the pages (how lists are shown), one per user;
    /// outside a request it is empty.
    /// </summary>
    public class UserCookie
    {
        protected HttpCookie userCookie;

        public UserCookie(User user)
        {
            string name = "SpaceBuilder-UserCookie-" + user.UserID;
            HttpContext context = HttpContext.Current;
            userCookie = context == null ? null : context.Request.Cookies[name];
            if (userCookie == null)
                userCookie = new HttpCookie(name);
        }

        /// <summary>
        /// 好友列表的显示方式（"Simple" 为简单列表），没有设置时为空
        /// How the friends list is shown ("Simple" for the simple list); empty when not set.
        /// </summary>
        public string GetFriendsViewSetting()
        {
            return userCookie["FriendsViewSetting"] ?? string.Empty;
        }
    }
}
