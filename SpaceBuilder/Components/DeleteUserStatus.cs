namespace SpaceBuilder.Components
{
    /// <summary>
    /// 删除用户的结果
    /// The outcome of deleting a user.
    /// </summary>
    public enum DeleteUserStatus
    {
        Success = 0,
        /// <summary>待删除的用户不存在 The user to delete does not exist</summary>
        UserDoesnotExist = 1,
        /// <summary>接管内容的用户不存在 The user who would take over the content does not exist</summary>
        NewUserDoesnotExist = 2,
        UnKnownError = 3
    }
}
