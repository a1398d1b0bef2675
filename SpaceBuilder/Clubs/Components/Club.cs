using System;

namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 圈子：有自己网址的群组，也可以作为论坛的版块组
    /// A club: a group with its own addresses, which can also be a group of forum sections.
    /// </summary>
    [Serializable]
    public class Club
    {
        #region 属性 Properties

        private int clubID = 0;
        public int ClubID
        {
            get { return clubID; }
            set { clubID = value; }
        }

        private string clubName = string.Empty;
        public string ClubName
        {
            get { return clubName; }
            set { clubName = value; }
        }

        private string domainName = string.Empty;
        /// <summary>
        /// 个性域名：圈子网址中的名称，全站唯一
        /// The club's own name in its addresses, unique on the site.
        /// </summary>
        public string DomainName
        {
            get { return domainName; }
            set { domainName = value; }
        }

        private string brief = string.Empty;
        /// <summary>
        /// 圈子口号
        /// The club's slogan.
        /// </summary>
        public string Brief
        {
            get { return brief; }
            set { brief = value; }
        }

        private string aboutUs = string.Empty;
        /// <summary>
        /// 圈子描述
        /// The club's description.
        /// </summary>
        public string AboutUs
        {
            get { return aboutUs; }
            set { aboutUs = value; }
        }

        private string joinNotice = string.Empty;
        /// <summary>
        /// 加入须知
        /// What joiners should know.
        /// </summary>
        public string JoinNotice
        {
            get { return joinNotice; }
            set { joinNotice = value; }
        }

        private int categoryID = 0;
        public int CategoryID
        {
            get { return categoryID; }
            set { categoryID = value; }
        }

        private int areaID = 0;
        public int AreaID
        {
            get { return areaID; }
            set { areaID = value; }
        }

        private ClubSecrecyType secrecy = ClubSecrecyType.Public;
        public ClubSecrecyType Secrecy
        {
            get { return secrecy; }
            set { secrecy = value; }
        }

        private ForumGroupOption forumGroupOption = ForumGroupOption.None;
        public ForumGroupOption ForumGroupOption
        {
            get { return forumGroupOption; }
            set { forumGroupOption = value; }
        }

        private ClubStatus clubStatus = ClubStatus.Approved;
        public ClubStatus ClubStatus
        {
            get { return clubStatus; }
            set { clubStatus = value; }
        }

        private int displayOrder = 0;
        /// <summary>
        /// 作为版块组时的排序号
        /// The sort order when the club is a forum group.
        /// </summary>
        public int DisplayOrder
        {
            get { return displayOrder; }
            set { displayOrder = value; }
        }

        private string logoUrl = string.Empty;
        /// <summary>
        /// 圈子标志的文件名，相对于 ClubDomainConfiguration.ClubPhotosPath
        /// The logo's file name, in ClubDomainConfiguration.ClubPhotosPath.
        /// </summary>
        public string LogoUrl
        {
            get { return logoUrl; }
            set { logoUrl = value; }
        }

        private string photoUrl = string.Empty;
        /// <summary>
        /// 圈子个性图片的文件名，相对于 ClubDomainConfiguration.ClubPhotosPath
        /// The customized picture's file name, in ClubDomainConfiguration.ClubPhotosPath.
        /// </summary>
        public string PhotoUrl
        {
            get { return photoUrl; }
            set { photoUrl = value; }
        }

        private string theme = string.Empty;
        /// <summary>
        /// 圈子的主题（Themes/Clubs 中的文件夹），没有选择时为默认主题
        /// The club's theme, a folder in Themes/Clubs; the default theme when none is chosen.
        /// </summary>
        public string Theme
        {
            get { return string.IsNullOrEmpty(theme) ? SpaceBuilder.Clubs.Configuration.ClubDomainConfiguration.Instance().DefaultTheme : theme; }
            set { theme = value; }
        }

        private string secondaryCSS = string.Empty;
        /// <summary>
        /// 圈子主题中附加的样式表文件，没有时为null
        /// An extra style sheet in the club's theme; null when there is none.
        /// </summary>
        public string SecondaryCSS
        {
            get { return string.IsNullOrEmpty(secondaryCSS) ? null : secondaryCSS; }
            set { secondaryCSS = value; }
        }

        private DateTime createdDate = DateTime.Now;
        public DateTime CreatedDate
        {
            get { return createdDate; }
            set { createdDate = value; }
        }

        private int hitTimes = 0;
        public int HitTimes
        {
            get { return hitTimes; }
            set { hitTimes = value; }
        }

        private int weekHitTimes = 0;
        public int WeekHitTimes
        {
            get { return weekHitTimes; }
            set { weekHitTimes = value; }
        }

        private int points = 0;
        public int Points
        {
            get { return points; }
            set { points = value; }
        }

        private int memberCount = 0;
        /// <summary>
        /// 已批准的成员数
        /// The count of approved members.
        /// </summary>
        public int MemberCount
        {
            get { return memberCount; }
            set { memberCount = value; }
        }

        private int postCount = 0;
        public int PostCount
        {
            get { return postCount; }
            set { postCount = value; }
        }

        private int blogCount = 0;
        public int BlogCount
        {
            get { return blogCount; }
            set { blogCount = value; }
        }

        private int eventCount = 0;
        public int EventCount
        {
            get { return eventCount; }
            set { eventCount = value; }
        }

        private int photoCount = 0;
        public int PhotoCount
        {
            get { return photoCount; }
            set { photoCount = value; }
        }

        #endregion

        /// <summary>
        /// 公开程度的说明文字
        /// The words for how open the club is.
        /// </summary>
        public string SecrecyText
        {
            get
            {
                switch (secrecy)
                {
                    case ClubSecrecyType.HalfOpen:
                        return "半公开";
                    case ClubSecrecyType.Private:
                        return "私密";
                    default:
                        return "公开";
                }
            }
        }
    }
}
