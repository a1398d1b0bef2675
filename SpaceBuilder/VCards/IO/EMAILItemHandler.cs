/*
 * Reads each vCard EMAIL item into an EmailAddress on the contact's Communications. Every stored
 * address is written back as an EMAIL item, keeping the preferred flag and one address type.
 */
using System;
using SpaceBuilder.VCards.Items;
using SpaceBuilder.VCards.Utils;

namespace SpaceBuilder.VCards.IO
{
	/// <summary>
	/// 电子邮件处理器。
	/// 处理：EMAIL.
	/// </summary>
	public class EMAILItemHandler:ItemHandler
	{
		#region Encode/Decode methods
		/// <summary>
		/// 处理项目。
		/// </summary>
		///<param name="ct">联系人对象。</param>
		///<param name="item">待处理项目。</param>
		public virtual void  HandleItem(Contact ct, VCardItem item)
		{
			bool preferred = false;
			EmailAddress ea = new EmailAddress();
			ea.Address = item.DecodedValue;
			String[] types = item.GetParameter(VCardToken.TYPE);
			// Values under DEFAULT are used only when no TYPE parameter is present.
			if (types == null)
				types = item.GetParameter(VCardToken.DEFAULT);
			if (types != null && types.Length > 0)
			{
				for (int i = 0; i < types.Length; i++)
				{
					// PREF marks the address preferred. Every other value overwrites the type, so
					// with HOME then INTERNET the last one, INTERNET, is kept.
					if (types[i].Equals(VCardToken.TYPE_PREF, StringComparison.CurrentCultureIgnoreCase))
					{
						preferred = true;
					}
					else
					{
						ea.EmailAddressType = types[i];
					}
				}
			}
			else
			{
				// When there are no type values at all, including an empty list, the type defaults
				// to INTERNET.
				ea.EmailAddressType = VCardToken.TYPE_INTERNET;
			}
			SpaceBuilder.VCards.Items.Communications comm = ct.Communications;
			if (comm == null)
			{
				comm = new SpaceBuilder.VCards.Items.Communications();
				ct.Communications = comm;
			}
			comm.AddEmailAddress(ea);
			if (preferred)
			{
				// Set after adding, so the preferred address is always one of the stored
				// addresses.
				comm.PreferredEmail = ea;
			}
		}
		
		/// <summary>
		/// 创建项目。
		/// </summary>
		/// <param name="ct">联系人对象。</param>
		/// <returns>添加后新的VCardItem数组。</returns>
		public virtual VCardItem[] CreateItems(Contact ct)
		{
			if (!ct.HasCommunications())
			{
				return new VCardItem[0];
			}
			SpaceBuilder.VCards.Items.Communications comm = ct.Communications;
			VCardItem[] vis = new VCardItem[comm.EmailAddressCount];
			for (int i = 0; i < comm.EmailAddresses.Count; i++)
			{
				EmailAddress ea = comm.EmailAddresses[i] as EmailAddress;
				String address = ea.Address;
				String emailType = ea.EmailAddressType;
				if (!SpaceBuilder.VCards.Utils.StringUtil.IsValidString(address))
				{
					// An address that fails IsValidString makes the whole call return null rather
					// than a partial array.
					return null;
				}
				VCardItem vi = new VCardItem(VCardToken.EMAIL);
				vi.Value = address;
				if (comm.IsPreferredEmailAddress(ea))
				{
					vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_PREF);
				}
				if (SpaceBuilder.VCards.Utils.StringUtil.IsValidString(emailType))
				{
					vi.AddParameter(VCardToken.TYPE, emailType);
				}
				vis[i] = vi;
			}
			return vis;
		}
		#endregion
	}
}
