/*
 * Abstract templated control that finds the current club from the context's club domain name,
 * checks access to it and loads a skin from the club's theme. The constructor sends requests that
 * come in by ClubID to the club's domain home, then records one page view for the club.
 * CurrentClub loads the club lazily and runs Authorize again on every read for ordinary users.
 * Because ThemeName, SetPageTitle and derived controls all read it, each of them enforces access.
 * LoadThemedControl joins the club theme with ExternalSkinFileName and adds that skin as a child
 * control.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Utils ;
using SpaceBuilder.Controls ;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Controls.BaseClasses;
using TunyNet.Utils;
using SpaceBuilder.Configuration;
using SpaceBuilder.Posts;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Blogs;

using SpaceBuilder.Forums.Components;

using SpaceBuilder.Clubs;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Clubs.Configuration;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
     /// 提供基于圈子域名并且安装主题模式的
     /// </summary>
	public abstract class ClubDomainThemedControl: TemplatedWebControl
	{
        /// <summary>
         /// 构造函数
         /// </summary>
		public ClubDomainThemedControl()
		{
		    wlContext = SBContext.Current;

            _currentClubDomainName = wlContext.ClubDomainName;
			
            // With no domain name, the club can only come from a ClubID query value. A positive ID
            // that finds a club ends the response with a redirect to its domain home. One that
            // finds no club goes to RedirectOrExcpetion with ClubNotFound.
            if( ValueHelper.IsNullOrEmpty(_currentClubDomainName) == true)
            {
                //加载club
                int clubID = wlContext.GetIntFromQueryString("ClubID", -1);
                if (clubID > 0)
                {
                    // 响应圈子ID连接
                    _currentClub = SpaceBuilder.Clubs.Components.Clubs.GetClub(clubID);
                    if (_currentClub != null)
                    {
                        //当前组的域名
                        Context.Response.Redirect(ClubUrls.Instance().ClubDomainHome(this.CurrentClub.DomainName), true);
                    }
                    else
                        PermissionBase.RedirectOrExcpetion(SBExceptionType.ClubNotFound, "您访问的Club不存在");
                }
            }
            string key = "ClubWebCounted";

            bool flag = false;

            // The ClubWebCounted flag in the context Items lets only the first such control built
            // with this context add a view; later ones see true and skip the count.
            if ((wlContext.Items[key] != null))
                flag = (bool)wlContext.Items[key];

            if (!flag) 
            {
                // Reading CurrentClub here already runs the access check inside the constructor,
                // including any Authorize override of the derived type.
                SpaceBuilder.Components.Views.AddWebCount(ViewObject.Page, CurrentClub.ClubID);
                
                wlContext.Items[key] = true;
            }
        }

        /// <summary>
        /// 对圈子访问进行授权
       /// </summary>
       /// <param name="club"></param>
       virtual protected void Authorize(Club club)
       {
           // Site and club administrators may view any club. Anyone else is refused a Secret club
           // unless they are a member of it.
           if (!wlContext.User.IsAdministrator && 
               !wlContext.User.IsClubAdministrator)
           {
               if (club.Secrecy == ClubSecrecyType.Secret && (!ClubMembers.IsClubMember(wlContext.User, club.ClubID)))
                   PermissionBase.RedirectOrExcpetion(SBExceptionType.AccessDenied);
           }
       }
		
        /// <summary>
         /// 动态设置页面标题
         /// </summary>
         /// <param name="text">标题文本</param>
		protected void SetPageTitle(string text) 
		{
			// Example with separator " - ", club "Runners" and site "MySite": empty text gives
			// "Runners - MySite", while text "Links" gives "Links - Runners - MySite".
			if( ValueHelper.IsNullOrEmpty(text) )
			{
                Header.AddTitle(string.Format("{0}{2}{1}", CurrentClub.ClubName, Globals.SiteName,Globals.BrowserTitleSeparator), Context);
			}
			else
			{
				// 首先运用传递过来参数作为浏览器标题
				string pageTitle = text;

				pageTitle = string.Format("{0}{3}{1}{3}{2}", text, CurrentClub.ClubName, Globals.SiteName, Globals.BrowserTitleSeparator);

				// 动态设置浏览器标题
                Header.AddTitle(pageTitle, Context);
			}
		}

        /// <summary>
         /// 存储当前Club
         /// </summary>
        private Club _currentClub = null;

        /// <summary>
         /// 获取当前的club
         /// </summary>
         /// <value>当前club对象(Club).</value>
		protected Components.Club CurrentClub
		{
            get
            {
                // The club is fetched by domain name once and kept, but the authorization below is
                // repeated on each read.
                if (_currentClub == null)
                    _currentClub = SpaceBuilder.Clubs.Components.Clubs.GetClub(CurrentClubDomainName);

                if (_currentClub == null)
                    PermissionBase.RedirectOrExcpetion(SBExceptionType.ClubNotExists, string.Format("圈子{0} 不存在", CurrentClubDomainName));

                if (!wlContext.User.IsClubAdministrator
                                && !wlContext.User.IsAdministrator)
                {
                    Authorize(_currentClub);
                }
                return _currentClub;
            }
		}

        /// <summary>
         /// 存储当前club名称
         /// </summary>
        private string _currentClubDomainName = null;
        
        /// <summary>
         /// 获取当前club域名
         /// </summary>
         /// <value>当前club域名(string).</value>
		protected string CurrentClubDomainName
		{
            get { return _currentClubDomainName; }
		}

        /// <summary>
		/// 获取主题名称
        /// </summary>
		protected override string ThemeName
		{
			get
			{
                // Reading the theme through CurrentClub means resolving it also enforces access.
                return CurrentClub.Theme;
			}
		}

        private SpaceBuilder.Controls.ThemeConfig themeConfig = null;
		protected SpaceBuilder.Controls.ThemeConfig ThemeConfig
		{
			get
			{
				// Looked up once per control instance from ClubDomainThemeManager and reused
				// afterwards.
				if( themeConfig == null )
					themeConfig = ClubDomainThemeManager.Instance().GetTheme(ThemeName);
				return themeConfig;
			}
		}

		protected override string ExternalSkinFileName
		{
			get
			{
                // The runtime type name is used, so a derived ListPlacards with no SkinName gets
                // "Skins/Skin-ListPlacards.ascx", and SkinName "Admin/Skin-EditClubLink.ascx"
                // gives "Skins/Admin/Skin-EditClubLink.ascx".
                string fileName = ValueHelper.IsNullOrEmpty(SkinName) ?
                        "Skin-" + this.GetType().Name + ".ascx" : SkinName;

				return string.Format("Skins/{0}", fileName);
			}
		}

        /// <summary>
        /// 加载主题化控件
        /// </summary>
        /// <returns>成功返回true，否则false</returns>
		protected override bool LoadThemedControl()
		{
			// Without a Page no .ascx can be loaded, so false is returned; otherwise the skin from
			// the club theme folder is added with the ID "_".
			if( Page != null )
			{
                string themePath = ClubDomainThemeManager.Instance().SkinPath(ThemeName,  ExternalSkinFileName );
                Control c = Page.LoadControl(themePath);
                c.ID = "_";
				Controls.Add( c );
				return true;
			}
			else
				return false;
		}

        /// <summary>
        /// 加载默认的控件(尚未实现)
        /// </summary>
        /// <returns>成功返回true，否则false</returns>
        protected override bool LoadDefaultThemedControl()
        {
            // No fallback skin exists, so this always reports that nothing was loaded.
            return false;
        }

        /// <summary>
         /// 存储对当前上下文的引用
         /// </summary>
        private SBContext wlContext = null;
	}
}
