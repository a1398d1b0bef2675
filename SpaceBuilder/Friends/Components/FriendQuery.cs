namespace SpaceBuilder.Friends.Components
{
    /// <summary>
    /// 好友查询条件；FriendDataProvider.GetFriends 的参数（好友的提供者还没有实现，条件随它添加）
    /// What to list of a user's friends: the argument of FriendDataProvider.GetFriends. No friends
    /// provider is written yet; its conditions come with it.
    /// </summary>
    public class FriendQuery
    {
    }
}
