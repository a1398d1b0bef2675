namespace SpaceBuilder.Components
{
    /// <summary>
    /// 按是否启用的筛选
    /// A filter by whether items are active.
    /// </summary>
    public enum ActiveStatus
    {
        All = -1,
        NonActiveOnly = 0,
        ActiveOnly = 1,
        Active = ActiveOnly,
        Actived = ActiveOnly
    }
}
