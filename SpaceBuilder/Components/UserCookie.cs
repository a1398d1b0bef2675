using System;
using System.Web;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 保存用户界面选择（如列表的显示方式）的Cookie，每个用户一个；不在请求中时只保存在对象里
    /// The cookie that keeps a user's choices in the pages (how lists are shown), one per user;
    /// outside a request they are kept in the object only.
    /// </summary>
    public class UserCookie
    {
        protected HttpCookie userCookie;
        protected User user;

        public UserCookie(User user)
        {
            this.user = user;
            string name = "SpaceBuilder-UserCookie-" + (user == null ? 0 : user.UserID);
            HttpContext context = HttpContext.Current;
            // 本次请求中已经写入响应的 Cookie 是最新的 One written to the response earlier in this request is the latest
            if (context != null)
                userCookie = Array.IndexOf(context.Response.Cookies.AllKeys, name) >= 0 ? context.Response.Cookies[name] : context.Request.Cookies[name];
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

        /// <summary>
        /// 把 Cookie 写入响应，保存一年
        /// Writes the cookie to the response, to be kept for a year.
        /// </summary>
        protected void WriteCookie()
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
                return;
            userCookie.Expires = DateTime.Now.AddYears(1);
            context.Response.Cookies.Set(userCookie);
        }
    }
}
