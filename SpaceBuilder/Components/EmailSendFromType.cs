namespace SpaceBuilder.Components
{
    /// <summary>
    /// 站点发出的邮件用哪个发件地址
    /// Which address the site's mail is sent from.
    /// </summary>
    public enum EmailSendFromType
    {
        /// <summary>不接收回复的地址 The no-reply address</summary>
        NoReplyEmailAddress = 0,
        /// <summary>管理员的地址 The administrator's address</summary>
        AdminEmailAddress = 1
    }
}
