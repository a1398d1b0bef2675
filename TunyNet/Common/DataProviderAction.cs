namespace TunyNet.Common
{
    /// <summary>
    /// 数据提供者的写操作
    /// The write that a data provider is asked to do.
    /// </summary>
    public enum DataProviderAction
    {
        Create = 0,
        Update = 1,
        Delete = 2,
        DeleteByPrimaryID = 3
    }
}
