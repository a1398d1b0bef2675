namespace SpaceBuilder.Controls.Utils
{
    /// <summary>
    /// 状态消息的类型
    /// The kind of a status message.
    /// </summary>
    public enum StatusMessageType
    {
        Success,
        Error,
        Warning,
        Information,
        Info = Information,
        Hint,
        Guidance
    }
}
