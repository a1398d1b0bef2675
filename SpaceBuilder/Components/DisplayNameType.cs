namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户显示的名称取自哪里
    /// Where the name shown for a user comes from.
    /// </summary>
    public enum DisplayNameType
    {
        /// <summary>优先昵称，然后真实姓名，然后用户名 The nick name, else the real name, else the user name</summary>
        NickNameFirst = 0,
        /// <summary>优先真实姓名，然后昵称，然后用户名 The real name, else the nick name, else the user name</summary>
        CommonNameFirst = 1,
        /// <summary>仅昵称 The nick name only</summary>
        NickName = 2,
        /// <summary>仅真实姓名 The real name only</summary>
        CommonName = 3
    }
}
