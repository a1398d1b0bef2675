namespace SpaceBuilder.Events.Controls
{
    /// <summary>
    /// 活动列表所在的版面，决定 “更多” 链接指向哪里
    /// Where a list of events is shown, which decides where its "more" link leads.
    /// </summary>
    public enum ThemeMode
    {
        /// <summary>按类别或地区查找活动 Searching events by category or area</summary>
        SearchByEvent = 0,
        /// <summary>类别导航 The categories' page</summary>
        ShowCategories = 1,
        /// <summary>地区导航 The areas' page</summary>
        ShowAreas = 2,
        /// <summary>推荐的活动 Promoted events</summary>
        PromotionalEvents = 3
    }
}
