using SpaceBuilder.Components;

namespace SpaceBuilder.Friends.Components
{
	/// <summary>
	/// 好友事件委托。
	/// </summary>
	public delegate void FriendEventHandler(Friend friend, GlobalEventArgs e);
}
