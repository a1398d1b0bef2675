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
        HashedFromMembership = 1,
        /// <summary>用 machineKey 元素配置的密钥加密 Encrypted with the keys of the machineKey element, as ASP.NET membership's Encrypted format</summary>
        EncryptedFromMembership = 2,
        /// <summary>站点自己的对称加密（AES，密钥在 TunyNet.config 中） The site's own symmetric encryption: AES, its key in TunyNet.config</summary>
        EncryptedFromSpaceBuilder = 3
    }
}
