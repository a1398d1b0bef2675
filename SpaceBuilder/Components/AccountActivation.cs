namespace SpaceBuilder.Components
{
    /// <summary>
    /// 新注册帐号的激活方式
    /// How a newly registered account becomes active.
    /// </summary>
    public enum AccountActivation
    {
        /// <summary>自动激活 At once</summary>
        Automatic = 0,
        /// <summary>通过电子邮件激活 Through a mail sent to the user</summary>
        Email = 1,
        /// <summary>由管理员批准 When an administrator approves it</summary>
        AdminApproval = 2
    }
}
