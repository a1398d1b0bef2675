using System;
using System.Web;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户的浏览设置，保存在按用户区分的 Cookie 中；不在请求中时只保存在对象里
    /// A user's viewing settings, kept in a cookie of that user's; outside a request only in the
    /// object.
    /// </summary>
    public class UserCookie
    {
        protected HttpCookie userCookie;
        protected User user;

        public UserCookie(User user)
        {
            this.user = user;
            string name = "SpaceBuilder-User-" + (user == null ? 0 : user.UserID);
            HttpContext context = HttpContext.Current;
            if (context != null)
                userCookie = context.Request.Cookies[name];
            if (userCookie == null)
                userCookie = new HttpCookie(name);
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
