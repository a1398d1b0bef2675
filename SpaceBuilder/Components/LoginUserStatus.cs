namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户登录验证的结果
    /// The result of checking a user's name and password.
    /// </summary>
    public enum LoginUserStatus
    {
        /// <summary>登录成功 Signed in</summary>
        Success,
        /// <summary>用户名或密码出错 Wrong name or password</summary>
        Failed,
        /// <summary>帐号等待审核 Account waiting for approval</summary>
        IsCreated,
        /// <summary>帐号未通过审核 Account not approved</summary>
        IsDeny,
        /// <summary>帐号被封禁 Account banned</summary>
        IsBanned,
        /// <summary>系统错误 System error</summary>
        SystemException
    }
}
