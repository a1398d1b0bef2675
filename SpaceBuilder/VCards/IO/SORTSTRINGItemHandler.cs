/*
 * Copies the VCardToken.SORTSTRING item into PersonalIdentity.SortString, creating the identity
 * when absent. A non-empty sort string is written back as a single item.
 */
using System;
using SpaceBuilder.VCards.Items;


namespace SpaceBuilder.VCards.IO
{
	
	/// <summary>
	/// 排序字串处理器。
	/// </summary>
	public class SORTSTRINGItemHandler : ItemHandler
	{
		#region Encode/Decode methods
		/// <summary>
		/// 处理项目。
		/// </summary>
		///<param name="ct">联系人对象。</param>
		///<param name="item">待处理项目。</param>
		public virtual void  HandleItem(Contact ct, VCardItem item)
		{
			PersonalIdentity pi = ct.PersonalIdentity;
			if (pi == null)
			{
				pi = new PersonalIdentity();
				ct.PersonalIdentity = pi;
			}
			pi.SortString = item.DecodedValue;
		}
		
		/// <summary>
		/// 创建项目。
		/// </summary>
		/// <param name="ct">联系人对象。</param>
		/// <returns>添加后新的VCardItem数组。</returns>
		public virtual VCardItem[] CreateItems(Contact ct)
		{
			if(!ct.HasPersonalIdentity())
			{
                return new VCardItem[0];
			}
			String sortSt = ct.PersonalIdentity.SortString;
			// Null and empty are treated alike, and in both cases no item is written.
			if (sortSt == null || sortSt.Length == 0)
                return new VCardItem[0];
			VCardItem[] vis = new VCardItem[1];
			vis[0] = new VCardItem(VCardToken.SORTSTRING, sortSt);
			return vis;
		}
		#endregion
	}
}
