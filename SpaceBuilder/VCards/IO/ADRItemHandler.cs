/*
 * Reads vCard ADR items into Address objects on the contact and writes them back out. HandleItem
 * sets Home and Work from the TYPE parameter values, or from the nameless parameters when there is
 * no TYPE, and maps the semicolon separated parts by position. CreateItems does the reverse,
 * writing one ADR item per address.
 */
using System;
using System.Collections.Generic;
using SpaceBuilder.VCards.Items;
using SpaceBuilder.VCards.Utils;

namespace SpaceBuilder.VCards.IO
{
    /// <summary>
    /// 地址处理器。
    /// 处理：ADR，值为“邮政信箱;扩展地址;街道;城市;省份;邮编;国家”；类型 HOME、WORK。
    /// The address handler: ADR, whose value is "PO box;extended;street;city;region;postal
    /// code;country", marked HOME or WORK.
    /// </summary>
    public class ADRItemHandler : ItemHandler
    {
        /// <summary>
        /// Type values are matched case-insensitively, and values other than HOME and WORK are
        /// ignored.
        /// </summary>
        public virtual void HandleItem(Contact ct, VCardItem item)
        {
            Address address = new Address();
            string[] types = item.GetParameter(VCardToken.TYPE);
            if (types == null)
                types = item.GetParameter(VCardToken.DEFAULT);
            if (types != null)
            {
                foreach (string type in types)
                {
                    if (type.Equals(VCardToken.TYPE_HOME, StringComparison.OrdinalIgnoreCase))
                        address.Home = true;
                    else if (type.Equals(VCardToken.TYPE_WORK, StringComparison.OrdinalIgnoreCase))
                        address.Work = true;
                }
            }

            // 缺少的部分为空 Missing parts stay empty
            string[] vals = StringUtil.Split(item.DecodedValue, ";");
            // The array is padded to seven parts, so a value that splits into four parts leaves
            // Region, PostalCode and Country empty. Parts past the seventh are dropped, and parts
            // 0 and 1 are read but never stored.
            string[] parts = new string[7];
            for (int i = 0; i < parts.Length; i++)
                parts[i] = i < vals.Length ? vals[i] : string.Empty;
            address.Street = parts[2];
            address.City = parts[3];
            address.Region = parts[4];
            address.PostalCode = parts[5];
            address.Country = parts[6];
            ct.AddAddress(address);
        }

        public virtual VCardItem[] CreateItems(Contact ct)
        {
            List<VCardItem> items = new List<VCardItem>();
            foreach (Address address in ct.Addresses)
            {
                // The two empty leading fields keep Street at position 2, matching how parsing
                // reads it. The PO box and extended address are not kept, so they are lost on a
                // round trip.
                VCardItem vi = new VCardItem(VCardToken.ADR, String.Join(";", new string[] { "", "",
                    address.Street, address.City, address.Region, address.PostalCode, address.Country }));
                // An address marked both Home and Work gets two TYPE parameters.
                if (address.Home) vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_HOME);
                if (address.Work) vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_WORK);
                items.Add(vi);
            }
            return items.ToArray();
        }
    }
}
