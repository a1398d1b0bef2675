using TunyNet.Utils;

namespace SpaceBuilder.Friends.Components
{
	/// <summary>
	/// 好友资料的公开状态。
	/// </summary>
	public enum FriendPrivacyStatus
	{
		/// <summary>
		/// 全部公开
		/// </summary>
		Open = 0,
		
		/// <summary>
		/// 全部不公开
		/// </summary>
		Hide = 10,
		
		/// <summary>
		/// 全部
		/// </summary>
		All = -1
	}// end of enum FriendPrivacyStatus
}//namespace
