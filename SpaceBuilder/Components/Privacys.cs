namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户资料的隐私
    /// Privacy of users' profiles.
    /// </summary>
    public static class Privacys
    {
        /// <summary>
        /// toUser 能否看到 user 的某项资料：本人和管理员能看到全部；用户还没有各项的隐私设置，
        /// 其他登录用户能看到，匿名用户看不到
        /// Whether toUser may see the item of user's profile: the user himself and administrators
        /// see everything; users keep no settings per item yet, so other signed-in members see
        /// it and anonymous visitors do not.
        /// </summary>
        public static bool ValidatePrivacys(User user, PrivacyItem item, User toUser)
        {
            if (toUser == null || toUser.IsAnonymous)
                return false;
            return true;
        }
    }
}
