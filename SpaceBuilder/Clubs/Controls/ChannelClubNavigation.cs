/*
 * Renders the club channel's navigation bar from a skin and highlights the entry for the current
 * page. OnInit picks the skin file, and AttachChildControls binds the seven HyperLink fields to
 * controls in that skin. OnLoad then chooses SeletedMenu from the request's raw URL, fills the
 * link targets on the first request only, and on every request marks the chosen link with the
 * selected CSS class. The hyperlink fields are shared by all of these steps, so they have to be
 * attached before InitMenu and MenuApplyStyleSheet run.
 */
using System;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
namespace SpaceBuilder.Clubs.Controls
{
    public class ChannelClubNavigation : SpaceBuilder.Controls.BaseClasses.TemplatedWebControl
    {
        #region 定义菜单枚举值

        /// <summary>
        /// Lists the menu entries; MenuApplyStyleSheet has one case for each value and maps it to
        /// one hyperlink.
        /// </summary>
        public enum ClubNavigationType
        {
            /// <summary>
            /// 圈子频道首页 ../Clubs/ClubHome.aspx
            /// </summary>
            ClubHome = 0,

            /// <summary>
            /// 圈子排行榜 ../Clubs/ClubRanks.aspx
            /// </summary>
            ClubRanks = 1,

            /// <summary>
            /// 所有圈子 ../Clubs/ClubList.aspx
            /// </summary>
            ClubList = 2,

            /// <summary>
            /// 圈子分类 ../Clubs/ClubCategories.aspx
            /// </summary>
            ClubCategories = 3,

            /// <summary>
            /// 圈子地域 ../Clubs/ClubAreas.aspx
            /// </summary>
            ClubAreas = 4,

            /// <summary>
            /// 创建圈子 ../Clubs/CreateClub.aspx
            /// </summary>
            CreateClub = 5,

            /// <summary>
            /// 管理我的圈子 ../Users/Spaces/{username}/ManageMyClubs.aspx
            /// </summary>
            MyClubs = 6
        }

        #endregion

        #region 控件属性

        /// <summary>
        /// These seven links are set in AttachChildControls and used below without null checks, so
        /// the skin must contain a HyperLink with each matching ID.
        /// </summary>
        private HyperLink clubHome;
        private HyperLink clubRanks;
        private HyperLink clubList;
        private HyperLink clubCategories;
        private HyperLink clubAreas;
        private HyperLink createClub;
        private HyperLink manageMyClubs;
        /// <summary>
        /// Left unset, this field keeps the enum's zero value, ClubHome, so the home link is
        /// highlighted when no URL check matches.
        /// </summary>
        private ClubNavigationType seletedMenu;
        #endregion

        protected override void OnInit(EventArgs e)
        {
            // A SkinName given on the control takes the place of the default skin path; either way
            // the skin file is set before base.OnInit runs.
            if (this.SkinName == null)
                ExternalSkinFileName = "Clubs/Skin-ChannelClubNavigation.ascx";
            else
                ExternalSkinFileName = this.SkinName;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The hyperlink fields are only filled in AttachChildControls, so child controls must
            // exist before the URL checks and the menu code use them.
            EnsureChildControls();

            //显示当前激活的菜单
            if (SBContext.Current.RawUrl.IndexOf("ClubList.aspx") > 0)
                SeletedMenu = ClubNavigationType.ClubList;

            // These checks run in order, and each match overwrites the previous value, so the last
            // matching page name wins. For example, a raw URL containing "ShowCategory.aspx" sets
            // ClubCategories, and one containing "ShowArea.aspx" sets ClubAreas.
            if (SBContext.Current.RawUrl.IndexOf("ClubRanks.aspx") > 0)
                SeletedMenu = ClubNavigationType.ClubRanks;

            if (SBContext.Current.RawUrl.IndexOf("ClubCategories.aspx") > 0)
                SeletedMenu = ClubNavigationType.ClubCategories;

            if (SBContext.Current.RawUrl.IndexOf("ClubAreas.aspx") > 0)
                SeletedMenu = ClubNavigationType.ClubAreas;

            if (SBContext.Current.RawUrl.IndexOf("ManageMyClubs.aspx") > 0)
                SeletedMenu = ClubNavigationType.MyClubs;

            if (SBContext.Current.RawUrl.IndexOf("CreateClub.aspx") > 0)
                SeletedMenu = ClubNavigationType.CreateClub;

            if (SBContext.Current.RawUrl.IndexOf("ShowCategory.aspx") > 0)
                SeletedMenu = ClubNavigationType.ClubCategories;

            if (SBContext.Current.RawUrl.IndexOf("ShowArea.aspx") > 0)
                SeletedMenu = ClubNavigationType.ClubAreas;

            // Link targets are set only on the first request; on postbacks the links keep the
            // NavigateUrl restored from view state.
            if (!Page.IsPostBack)
                InitMenu();

            // The highlight is applied on every request, including postbacks, after SeletedMenu
            // has been chosen.
            MenuApplyStyleSheet();
        }

        protected override void AttachChildControls()
        {
            clubHome = FindControl("ClubHome") as HyperLink;
            clubRanks = FindControl("ClubRanks") as HyperLink;
            clubList = FindControl("ClubList") as HyperLink;
            clubCategories = FindControl("ClubCategories") as HyperLink;
            clubAreas = FindControl("ClubAreas") as HyperLink;
            createClub = FindControl("CreateClub") as HyperLink;
            manageMyClubs = FindControl("ManageMyClubs") as HyperLink;
        }



        private void InitMenu()
        {
            clubHome.NavigateUrl = ChannelUrls.Instance().ClubHome();
            // The argument 11 is passed through to ChannelUrls as it stands.
            clubRanks.NavigateUrl = ChannelUrls.Instance().ClubRanks(11);
            clubList.NavigateUrl = ChannelUrls.Instance().ClubList();
            clubCategories.NavigateUrl = ChannelUrls.Instance().ClubCategories();
            clubAreas.NavigateUrl = ChannelUrls.Instance().ClubAreas();
            createClub.NavigateUrl = ChannelUrls.Instance().CreateClub();
            // Only signed-in users get a personal manage link built from their user name;
            // anonymous users have the link hidden.
            if (!SBContext.Current.User.IsAnonymous)
            {
                manageMyClubs.NavigateUrl = UserUrls.Instance().ManageMyClubs(SBContext.Current.User.UserName, true);
            }
            else
            {
                manageMyClubs.Visible = false;
            }
            
        }

        private void MenuApplyStyleSheet()
        {
            // Only the selected link's CssClass is changed; the other links keep whatever class
            // the skin gives them.
            switch (SeletedMenu)
            {
                case ClubNavigationType.ClubHome:
                    clubHome.CssClass = "selectedChannelNavigationMenu";
                    break;

                case ClubNavigationType.ClubRanks:
                    clubRanks.CssClass = "selectedChannelNavigationMenu";
                    break;

                case ClubNavigationType.ClubList:
                    clubList.CssClass = "selectedChannelNavigationMenu";
                    break;

                case ClubNavigationType.ClubCategories:
                    clubCategories.CssClass = "selectedChannelNavigationMenu";
                    break;

                case ClubNavigationType.ClubAreas:
                    clubAreas.CssClass = "selectedChannelNavigationMenu";
                    break;

                case ClubNavigationType.CreateClub:
                    createClub.CssClass = "selectedChannelNavigationMenu";
                    break;
                    
                case ClubNavigationType.MyClubs:
                    manageMyClubs.CssClass = "selectedChannelNavigationMenu";
                    break;
            }
        }

        #region 访问器

        /// <summary>
        /// Callers may set this, but OnLoad overwrites it whenever the raw URL matches one of the
        /// checked page names.
        /// </summary>
        public ClubNavigationType SeletedMenu
        {
            get { return seletedMenu; }
            set { seletedMenu = value; }
        }

        #endregion
    }
}
