using System;
using TunyNet.Utils;
using SpaceBuilder.Components;

namespace SpaceBuilder.Controls.BaseClasses
{
    /// <summary>
    /// 用户空间中的模板化控件：空间的主人由查询字符串的 UserDomainName（用户名）或 UserID 给出
    /// A templated control in a user's domain; the domain's owner is the UserDomainName (user
    /// name) or the UserID of the query string.
    /// </summary>
    public abstract class UserDomainThemedControl : TemplatedWebControl
    {
        private User currentDomainUser = null;
        /// <summary>
        /// 空间的主人；找不到时抛出 ObjectNotFound 类型的 SBException
        /// The domain's owner; an SBException of type ObjectNotFound when there is none.
        /// </summary>
        protected User CurrentDomainUser
        {
            get
            {
                if (currentDomainUser == null)
                {
                    SBContext context = SBContext.Current;
                    string userName = context.GetStringFromQueryString("UserDomainName", null);
                    if (!ValueHelper.IsNullOrEmpty(userName))
                        currentDomainUser = Users.FindUserByUsername(userName);
                    else if (context.GetIntFromQueryString("UserID", 0) > 0)
                        currentDomainUser = Users.GetUser(context.GetIntFromQueryString("UserID", 0), true);
                    if (currentDomainUser == null)
                        throw new SBException(SBExceptionType.ObjectNotFound, "用户不存在");
                }
                return currentDomainUser;
            }
        }

        /// <summary>
        /// 空间的名称：主人的用户名
        /// The domain's name: its owner's user name.
        /// </summary>
        protected string CurrentUserDomainName
        {
            get { return CurrentDomainUser.UserName; }
        }

        /// <summary>
        /// 当前用户是否空间的主人
        /// Whether the current user owns the domain.
        /// </summary>
        protected bool IsUserDomainOwner
        {
            get { return !SBContext.Current.User.IsAnonymous && SBContext.Current.User.UserID == CurrentDomainUser.UserID; }
        }

        /// <summary>
        /// 当前用户
        /// The current user.
        /// </summary>
        protected User CurrentUser
        {
            get { return SBContext.Current.User; }
        }

        /// <summary>
        /// 设置浏览器标题：文字、空间主人的名称和站点名称
        /// Sets the browser's title: the text, the domain owner's name and the site's name.
        /// </summary>
        protected void SetPageTitle(string text)
        {
            Header.AddTitle(string.Format("{0}{3}{1}{3}{2}", text, CurrentDomainUser.DisplayName, Globals.SiteName, Globals.BrowserTitleSeparator), Context);
        }
    }
}
