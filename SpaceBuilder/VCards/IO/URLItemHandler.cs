/*
 * Copies the vCard URL item's decoded value into the contact's URL, and writes it back as one URL
 * item when it holds more than white space.
 */
using System;
using SpaceBuilder.VCards.Items;
using SpaceBuilder.VCards.Utils;

namespace SpaceBuilder.VCards.IO
{
    /// <summary>
    /// 网址处理器。
    /// 处理：URL。
    /// The web address handler: URL.
    /// </summary>
    public class URLItemHandler : ItemHandler
    {
        public virtual void HandleItem(Contact ct, VCardItem item)
        {
            // This overwrites the URL, so the last URL item handled wins.
            ct.URL = item.DecodedValue;
        }

        public virtual VCardItem[] CreateItems(Contact ct)
        {
            if (!StringUtil.IsValidString(ct.URL))
                return new VCardItem[0];
            return new VCardItem[] { new VCardItem(VCardToken.URL, ct.URL) };
        }
    }
}
