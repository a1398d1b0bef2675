using System.Xml;

namespace SpaceBuilder.Friends.Components
{
	/// <summary>
	/// 好友模块的基本接口。
	/// </summary>
	public interface IFriendModule
	{
		/// <summary>
		/// 初始化。
		/// </summary>
		/// <param name="em">好友事件管理対象。</param>
		/// <param name="node">配置节点。</param>
		void Init(FriendEventManager em, XmlNode node);
	}
}
