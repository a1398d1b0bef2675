namespace SpaceBuilder.Components
{
    /// <summary>
    /// 排序方向
    /// Sort direction.
    /// </summary>
    public enum SortOrder
    {
        Ascending = 0,
        Descending = 1
    }
}
