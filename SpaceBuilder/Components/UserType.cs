namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户的类型：个人或企业
    /// The kind of a user: a person or a company.
    /// </summary>
    public enum UserType
    {
        Person = 1,
        Company = 2
    }
}
