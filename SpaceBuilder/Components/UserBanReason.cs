namespace SpaceBuilder.Components
{
    /// <summary>
    /// 封禁理由
    /// Why a user is banned.
    /// </summary>
    public enum UserBanReason
    {
        /// <summary>其他 Other</summary>
        Other = 0,
        /// <summary>发布垃圾广告 Spam</summary>
        Spam = 1,
        /// <summary>发布违规内容 Content against the rules</summary>
        Inappropriate = 2,
        /// <summary>人身攻击 Personal attacks</summary>
        Abuse = 3
    }
}
