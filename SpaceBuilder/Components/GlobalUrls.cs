namespace SpaceBuilder.Components
{
    /// <summary>
    /// 全站通用的链接地址
    /// The site-wide URLs.
    /// </summary>
    public sealed class GlobalUrls : ApplicationUrls
    {
        #region Singleton Pattern

        private static readonly GlobalUrls _defaultInstance = new GlobalUrls();

        private GlobalUrls()
        {
        }

        public static GlobalUrls Instance()
        {
            return _defaultInstance;
        }

        #endregion

        /// <summary>
        /// 站点首页
        /// The site's home page.
        /// </summary>
        public string Home
        {
            get { return FormatUrl("Home"); }
        }

        /// <summary>
        /// 文件类型图标
        /// The icon of a file type.
        /// </summary>
        public string FileTypeIcon(FileThumbnailSize size, string extension)
        {
            return FormatUrl("FileTypeIcon", size, extension);
        }

        /// <summary>
        /// 用户的头像图片
        /// A user's avatar image.
        /// </summary>
        public string UserAvatar(int userID)
        {
            return FormatUrl("UserAvatar", userID);
        }

        /// <summary>
        /// 验证码图片
        /// The verify code image: the code's length, its font size, and whether the image has a
        /// border and background noise.
        /// </summary>
        public string VerifyCodeImage(int length, int fontSize, bool hasBorder, bool hasNoise)
        {
            return FormatUrl("VerifyCodeImage", length, fontSize, hasBorder, hasNoise);
        }

        /// <summary>
        /// 推荐对象（在弹出窗口中）
        /// Commends a thing, in a modal window.
        /// </summary>
        public string CreateCommendedItem(CommendType commendType, int itemID)
        {
            return FormatUrl("CreateCommendedItem", (int)commendType, itemID);
        }
    }
}
