namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户帐号状态
    /// A user account's status.
    /// </summary>
    public enum UserAccountStatus
    {
        /// <summary>正常 Normal</summary>
        Normal = 1,
        /// <summary>等待审核 Waiting for approval</summary>
        ApprovalPending = 2,
        /// <summary>未通过审核 Not approved</summary>
        Disapproved = 3,
        /// <summary>封禁 Banned</summary>
        Banned = 4,
        /// <summary>未激活 Not yet activated</summary>
        NotActive = 5,
        /// <summary>查询时不按状态筛选 Any status, in a query</summary>
        NoFilter = 9999,
        All = NoFilter
    }
}
