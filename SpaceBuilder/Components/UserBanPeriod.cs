namespace SpaceBuilder.Components
{
    /// <summary>
    /// 封禁期限，值为天数
    /// How long a ban lasts, in days.
    /// </summary>
    public enum UserBanPeriod
    {
        OneDay = 1,
        ThreeDays = 3,
        FiveDays = 5,
        OneWeek = 7,
        TwoWeeks = 14,
        OneMonth = 30,
        /// <summary>永久（一百年）For good (a hundred years)</summary>
        Forever = 36500
    }
}
