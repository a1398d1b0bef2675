namespace SpaceBuilder.Friends.Components
{
    /// <summary>
    /// 好友事件管理器，好友模块（IFriendModule）在其上注册；好友的事件随好友的提供者添加
    /// The friends' event manager that friend modules (IFriendModule) hook onto. The events come
    /// with the friends' provider, which is not written yet.
    /// </summary>
    public class FriendEventManager
    {
    }
}
