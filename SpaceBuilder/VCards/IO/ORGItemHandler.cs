/*
 * Maps the vCard ORG item onto the Organization under the contact's OrganizationalIdentity. The
 * item is a semicolon list: the organization name first, then unit names. Reading creates the
 * identity and the organization when they are missing.
 */
using System;
using SpaceBuilder.VCards.Items;
using SpaceBuilder.VCards.Utils;

namespace SpaceBuilder.VCards.IO
{
	
	/// <summary>
	/// 组织处理器。
	/// 处理：ORG。
	/// </summary>
	public class ORGItemHandler : ItemHandler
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
			Organization org = oi.Organization;
			if (org == null)
			{
				org = new Organization();
				oi.Organization = org;
			}
			// For example, Acme;Sales;;Support gives the name Acme and the units Sales and
			// Support; the empty field is skipped.
			String[] vals = SpaceBuilder.VCards.Utils.StringUtil.Split(item.DecodedValue, ";");
			for (int i = 0; i < vals.Length; i++)
			{
				switch (i)
				{
					case 0: 
						org.Name = vals[0];
						break;
					
					default: 
						if (!(vals[i].Length == 0))
						{
							org.AddUnit(vals[i]);
						}
						break;
					
				}
			}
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
			VCardItem[] vis = new VCardItem[1];
			Organization org = oi.Organization;
			if (org == null)
			{
                return new VCardItem[0];
			}
			String name = org.Name;
			String[] units = org.ListUnits();
			// Without a valid name nothing is written, even if units exist.
			if (!SpaceBuilder.VCards.Utils.StringUtil.IsValidString(name))
			{
                return new VCardItem[0];
			}
			VCardItem vi = new VCardItem(VCardToken.ORG);
			System.Text.StringBuilder orgstr = new System.Text.StringBuilder();
			orgstr.Append(org.Name).Append(";");
			// Units are joined with semicolons after the name, giving Acme;Sales;Support. With no
			// valid units, an extra semicolon yields Acme;; instead.
			if (SpaceBuilder.VCards.Utils.StringUtil.IsValidStringArray(units))
			{
				for (int i = 0; i < units.Length; i++)
				{
					orgstr.Append(units[i]);
					if (i < units.Length - 1)
					{
						orgstr.Append(";");
					}
				}
			}
			else
			{
				orgstr.Append(";");
			}
			vi.Value = orgstr.ToString();
			vis[0] = vi;
			return vis;
		}
		#endregion
	}
}
