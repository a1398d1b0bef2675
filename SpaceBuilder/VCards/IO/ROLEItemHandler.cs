/*
 * Copies the vCard ROLE item into OrganizationalIdentity.Role, creating the identity if needed,
 * and writes the role back as one ROLE item.
 */
using System;
using SpaceBuilder.VCards.Items;
using SpaceBuilder.VCards.Utils;

namespace SpaceBuilder.VCards.IO
{
	
	/// <summary>
	/// 职责处理器。
	/// 处理：ROLE。
	/// </summary>
	public class ROLEItemHandler : ItemHandler
	{
		#region Encode/Decode methods
		/// <summary>
		/// 处理项目。
		/// </summary>
		///<param name="ct">联系人对象。</param>
		///<param name="item">待处理项目。</param>
		public virtual void  HandleItem(Contact ct, VCardItem item)
		{
			OrganizationalIdentity oi = ct.OrganizationalIdentity;
			if (oi == null)
			{
				oi = new OrganizationalIdentity();
				ct.OrganizationalIdentity = oi;
			}
			// A later ROLE item replaces an earlier one, since only one role is kept.
			oi.Role = item.DecodedValue;
		}
		
		/// <summary>
		/// 创建项目。
		/// </summary>
		/// <param name="ct">联系人对象。</param>
		/// <returns>添加后新的VCardItem数组。</returns>
		public virtual VCardItem[] CreateItems(Contact ct)
		{
			OrganizationalIdentity oi = ct.OrganizationalIdentity;
			if (oi == null)
            {
                return new VCardItem[0];
            }
			String role = oi.Role;
			// A role that fails StringUtil.IsValidString produces no item, and so does a missing
			// identity.
			if (!SpaceBuilder.VCards.Utils.StringUtil.IsValidString(role))
            {
                return new VCardItem[0];
            }
			VCardItem[] vis = new VCardItem[1];
			VCardItem vi = new VCardItem(VCardToken.ROLE);
			vi.Value = role;
			vis[0] = vi;
			return vis;
		}
		#endregion
	}
}
