namespace SpaceBuilder.Components
{
    /// <summary>
    /// 何时要求输入验证码
    /// When a verify code is asked for.
    /// </summary>
    public enum VerifyCodeOption
    {
        /// <summary>不使用 Never</summary>
        Disabled = 0,
        /// <summary>仅匿名用户 Of anonymous users only</summary>
        Anonymous = 1,
        /// <summary>一直使用 Always</summary>
        Enabled = 2
    }
}
