namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户的类型：个人或企业
    /// The kind of a user: a person or a company.
    /// </summary>
    public enum UserType
    {
        Person = 1,
        Company = 2,

        /// <summary>
        /// 注册用户（个人）
        /// A registered user, a person.
        /// </summary>
        Registered = Person,

        /// <summary>
        /// 会员（个人）
        /// A member, a person.
        /// </summary>
        Member = Person,

        /// <summary>
        /// 匿名访问者的类型，不属于任何存储的用户
        /// The type of anonymous visitors, which no stored user has.
        /// </summary>
        Anonymity = 0,

        /// <summary>
        /// 一般用户、会员（个人），后台推荐用户时的叫法
        /// A general user, a member: a person, as the console's commended users name it.
        /// </summary>
        General = Person
    }
}
