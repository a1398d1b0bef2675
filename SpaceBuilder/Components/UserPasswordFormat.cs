namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户密码的存储格式
    /// How a user's password is stored.
    /// </summary>
    public enum UserPasswordFormat
    {
        /// <summary>不使用加密 Clear text</summary>
        Clear = 0,
        /// <summary>SHA1 哈希单向加密 SHA1 hash, as ASP.NET membership's Hashed format</summary>
        HashedFromMembership = 1
    }
}
