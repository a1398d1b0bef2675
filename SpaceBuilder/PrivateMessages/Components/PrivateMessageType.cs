namespace SpaceBuilder.PrivateMessages.Components
{
    /// <summary>
    /// 短消息的类型
    /// The kinds of private messages.
    /// </summary>
    public enum PrivateMessageType
    {
        /// <summary>系统发出的消息 Sent by the system</summary>
        SystemMessage = 1,
        /// <summary>管理员的通知，不能回复 An administrators' notice, which takes no reply</summary>
        AdminMessage = 2,
        /// <summary>举报：RelativeItemID 为被举报的用户 A report: RelativeItemID is the user reported</summary>
        ViolationMessage = 3,
        /// <summary>从后台发件箱发出的消息 Sent from the console's outbox</summary>
        Outbox = 4
    }
}
