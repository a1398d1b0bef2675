namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户类型
    /// The kinds of users.
    /// </summary>
    public enum UserType
    {
        /// <summary>用户（没有个人或企业资料） A user without a person's or a company's profile</summary>
        User = 0,
        /// <summary>个人用户 A person</summary>
        Person = 1,
        /// <summary>企业用户 A company</summary>
        Company = 2
    }
}
