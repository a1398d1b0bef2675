namespace SpaceBuilder.Clubs.Components
{
    /// <summary>
    /// 圈子子站的菜单项
    /// The menu items of a club's sub-site.
    /// </summary>
    public enum ClubDomainMenuType
    {
        /// <summary>首页 The home page</summary>
        Home = 0
    }
}
