namespace SpaceBuilder.Components
{
    /// <summary>
    /// 性别
    /// Gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>未填 Not given</summary>
        X = 0,
        /// <summary>男 Male</summary>
        Male = 1,
        /// <summary>女 Female</summary>
        Female = 2
    }
}
