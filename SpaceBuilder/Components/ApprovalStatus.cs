namespace SpaceBuilder.Components
{
    /// <summary>
    /// 审核状态
    /// Approval status; the value is what the IsApproved columns hold.
    /// </summary>
    public enum ApprovalStatus
    {
        Disapproved = 0,
        Approved = 1
    }
}
