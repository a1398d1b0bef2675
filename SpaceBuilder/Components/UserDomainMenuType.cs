namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户空间的栏目
    /// The sections of a user's space.
    /// </summary>
    public enum UserDomainMenuType
    {
        Home = 0,
        Blog = 1,
        PrivateMessage = 2
    }
}
