/*
 * Converts the vCard BDAY item to and from PersonalIdentity.BirthDate. DateTime.MinValue marks "no
 * birthday" in both directions.
 */
using System;
using SpaceBuilder.VCards.Items;
using SpaceBuilder.VCards.Utils;

namespace SpaceBuilder.VCards.IO
{
	/// <summary>
	/// 生日处理器。
	/// 处理：BDAY。
	/// 暂不支持时区时间的处理。可选参数忽略。
	/// </summary>
	public class BDAYItemHandler:ItemHandler
	{
		
		/// <summary>
		/// 设置生日的序列化模式。
		/// </summary>
		private String m_SimpleDateFormat;
		/// <summary>
		/// 设置生日的可读模式。
		/// </summary>
		private String m_ExtendedDateFormat;
		
		/// <summary>
		/// 默认构造函数。
		/// </summary>
		public BDAYItemHandler()
		{
			// CreateItems writes with the extended pattern, and HandleItem tells the two forms
			// apart by inspecting the text.
			m_SimpleDateFormat = "yyyyMMdd";
			m_ExtendedDateFormat = "yyyy-MM-dd";
		}

		#region Encode/Decode methods
		/// <summary>
		/// 处理项目。
		/// </summary>
		///<param name="ct">联系人对象。</param>
		///<param name="item">待处理项目。</param>
		public virtual void  HandleItem(Contact ct, VCardItem item)
		{
			String val = item.DecodedValue;
			// Any time part after T is dropped; for example, 19800215T083000 becomes 19800215.
			val = SpaceBuilder.VCards.Utils.StringUtil.Split(val, "T")[0];
			DateTime d;
			if (val.Length >= 8)
			{
				try
				{
					// Without hyphens, the text is read as fixed yyyyMMdd fields, so 19800215
					// gives year 1980, month 2, day 15. With hyphens, DateTime.Parse handles it,
					// as in 1980-02-15.
					if (val.IndexOf("-") == -1)
					{
						d = new DateTime(Int32.Parse(val.Substring(0, 4)), Int32.Parse(val.Substring(4, 2)), Int32.Parse(val.Substring(6, 2)));
					}
					else
					{
						d = DateTime.Parse(val);
					}
				}
				catch
				{
					// Bad digits or an impossible date give MinValue instead of an exception, as
					// do values shorter than eight characters.
					d = DateTime.MinValue;
				}
			}
			else
			{
				d = DateTime.MinValue;
			}
			PersonalIdentity pi = ct.PersonalIdentity;
			if (pi == null)
			{
				pi = new PersonalIdentity();
				ct.PersonalIdentity = pi;
			}
			pi.BirthDate = d;
		}
		
		/// <summary>
		/// 创建项目。
		/// </summary>
		/// <param name="ct">联系人对象。</param>
		/// <returns>添加后新的VCardItem数组。</returns>
		public virtual VCardItem[] CreateItems(Contact ct)
		{
			PersonalIdentity pi = ct.PersonalIdentity;
			if (pi == null)
			{
                return new VCardItem[0];
			}
			VCardItem[] vis = new VCardItem[1];
			DateTime d = pi.BirthDate;
			// MinValue means no birthday, so no item is written.
			if (d == DateTime.MinValue)
			{
                return new VCardItem[0];
			}
			VCardItem vi = new VCardItem(VCardToken.BDAY);
			vi.Value = d.ToString(m_ExtendedDateFormat);
			vis[0] = vi;
			return vis;
		}
		#endregion
	}
}
