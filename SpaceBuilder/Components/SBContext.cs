using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 当前请求的上下文：当前用户、查询字符串等，每个请求创建一次
    /// The context of the current request (its user, query string and return URL), made once
    /// per request and kept in HttpContext.Items.
    /// </summary>
    public sealed class SBContext
    {
        #region 创建 Creation

        private static readonly string ContextKey = "SBContext";

        [ThreadStatic]
        private static SBContext nonWebContext;

        private HttpContext httpContext;
        private NameValueCollection queryString;

        private SBContext(HttpContext context)
        {
            this.httpContext = context;
            this.queryString = context == null ? new NameValueCollection() : context.Request.QueryString;
        }

        /// <summary>
        /// 当前请求的上下文；不在请求中运行时（任务、测试）每个线程一个
        /// The context of the current request; outside a request (tasks, tests) one per thread.
        /// </summary>
        public static SBContext Current
        {
            get
            {
                HttpContext context = HttpContext.Current;
                if (context == null)
                {
                    if (nonWebContext == null)
                        nonWebContext = new SBContext(null);
                    return nonWebContext;
                }
                SBContext sbContext = context.Items[ContextKey] as SBContext;
                if (sbContext == null)
                {
                    sbContext = new SBContext(context);
                    context.Items[ContextKey] = sbContext;
                }
                return sbContext;
            }
        }

        /// <summary>
        /// 是否在网页请求中
        /// Whether the code runs for a web request.
        /// </summary>
        public bool IsWebRequest
        {
            get { return httpContext != null; }
        }

        #endregion

        #region 属性 Properties

        public HttpContext Context
        {
            get { return httpContext; }
        }

        private User user = null;
        /// <summary>
        /// 当前用户：已登录的用户，否则为匿名用户
        /// The signed-in user, or the anonymous user.
        /// </summary>
        public User User
        {
            get
            {
                if (user == null)
                {
                    if (IsWebRequest && httpContext.Request.IsAuthenticated)
                        user = Users.FindUserByUsername(httpContext.User.Identity.Name);
                    if (user == null)
                        user = new User();
                }
                return user;
            }
            set { user = value; }
        }

        public string RawUrl
        {
            get { return IsWebRequest ? httpContext.Request.RawUrl : string.Empty; }
        }

        /// <summary>
        /// 当前请求的协议、主机和端口，例如 "http://127.0.0.1:8086"；不在请求中时为空
        /// The scheme, host and port of the request, such as "http://127.0.0.1:8086"; empty
        /// outside a request.
        /// </summary>
        public string HostPath
        {
            get { return IsWebRequest ? httpContext.Request.Url.GetLeftPart(UriPartial.Authority) : string.Empty; }
        }

        /// <summary>
        /// 查询字符串中的 ApplicationKey：当前访问的版块（例如博客所有者的用户名）
        /// The ApplicationKey of the query string: the section asked for, such as a weblog
        /// owner's user name.
        /// </summary>
        public string ApplicationKey
        {
            get { return queryString["ApplicationKey"]; }
        }

        /// <summary>
        /// 查询字符串中的 ReturnUrl
        /// The ReturnUrl of the query string.
        /// </summary>
        public string ReturnUrl
        {
            get { return queryString["ReturnUrl"]; }
        }

        #endregion

        #region 查询字符串 Query string

        public string GetStringFromQueryString(string key, string defaultValue)
        {
            string value = queryString[key];
            return value == null ? defaultValue : value;
        }

        public int GetIntFromQueryString(string key, int defaultValue)
        {
            int value;
            return int.TryParse(queryString[key], out value) ? value : defaultValue;
        }

        public bool GetBoolFromQueryString(string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(queryString[key], out value) ? value : defaultValue;
        }

        #endregion

        #region 文件库和相册用到的成员 Members the file and photo galleries use

        private Hashtable items = null;
        /// <summary>
        /// 只在本次请求中保存的数据；不在请求中时属于本线程的上下文
        /// Data kept for this request only; outside a request, for this thread's context.
        /// </summary>
        public IDictionary Items
        {
            get
            {
                if (IsWebRequest)
                    return httpContext.Items;
                if (items == null)
                    items = new Hashtable();
                return items;
            }
        }

        /// <summary>
        /// 站点中的虚拟路径对应的物理路径
        /// The physical path of a virtual path of the site.
        /// </summary>
        public string MapPath(string path)
        {
            return httpContext.Server.MapPath(path);
        }

        #endregion

        #region 圈子 Clubs

        /// <summary>
        /// 查询字符串中的 DomainName：当前访问的圈子的个性域名
        /// The DomainName of the query string: the domain name of the club asked for.
        /// </summary>
        public string ClubDomainName
        {
            get { return queryString["DomainName"]; }
        }

        #endregion

        #region 后台管理用到的成员 Members the console uses

        /// <summary>
        /// 查询字符串中的 UserID：要处理的用户（不是当前用户），没有时为0
        /// The UserID of the query string: the user to work on (not the signed-in one), else 0.
        /// </summary>
        public int UserID
        {
            get { return GetIntFromQueryString("UserID", 0); }
        }

        /// <summary>
        /// 查询字符串中的 ThreadID，没有时为0
        /// The ThreadID of the query string, else 0.
        /// </summary>
        public int ThreadID
        {
            get { return GetIntFromQueryString("ThreadID", 0); }
        }

        #endregion

        /// <summary>
        /// 站点的主机和虚拟路径，如 "www.example.com/sb"
        /// The site's host and virtual path, such as "www.example.com/sb".
        /// </summary>
        public string SiteUrl
        {
            get { return IsWebRequest ? httpContext.Request.Url.Authority + TunyNet.Utils.WebUtils.ApplicationPath : string.Empty; }
        }

        /// <summary>
        /// 查询字符串中的 PostID，没有时为0
        /// The PostID of the query string, else 0.
        /// </summary>
        public int PostID
        {
            get { return GetIntFromQueryString("PostID", 0); }
        }
    }
}
