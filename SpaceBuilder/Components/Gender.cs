namespace SpaceBuilder.Components
{
    /// <summary>
    /// 性别
    /// A person's gender.
    /// </summary>
    public enum Gender
    {
        NotSet = 0,
        X = NotSet,
        Male = 1,
        Female = 2,
        FEMALE = Female,
        /// <summary>
        /// 保密
        /// Kept private.
        /// </summary>
        Private = 3,
        Confidential = Private
    }
}
