using SpaceBuilder.VCards.Items;

namespace SpaceBuilder.VCards.IO
{
	/// <summary>
	/// 处理特定项目的处理器特殊接口。
	/// </summary>
	public interface ItemHandler
	{
		/// <summary>
		/// 处理项目。
		/// </summary>
		///<param name="ct">联系人对象。</param>
		///<param name="item">待处理项目。</param>
		void HandleItem(Contact ct, VCardItem item);
		
		/// <summary>
		/// 创建项目。
		/// </summary>
		/// <param name="ct">联系人对象。</param>
		/// <returns>添加后新的VCardItem数组。</returns>
		VCardItem[] CreateItems(Contact ct);
	}
}
