namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户等级类别：十套等级称号之一
    /// A user rank type: one of the ten sets of rank titles.
    /// </summary>
    public enum UserRankType
    {
        Type1 = 1,
        Type2 = 2,
        Type3 = 3,
        Type4 = 4,
        Type5 = 5,
        Type6 = 6,
        Type7 = 7,
        Type8 = 8,
        Type9 = 9,
        Type10 = 10
    }
}
