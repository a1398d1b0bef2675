/*
 * Copies the NOTE value to Contact.Note and writes it back as a single item only when it passes
 * IsValidString.
 */
using System;
using SpaceBuilder.VCards.Items;
using SpaceBuilder.VCards.Utils;

namespace SpaceBuilder.VCards.IO
{
    /// <summary>
    /// 附注处理器。
    /// 处理：NOTE。
    /// The note handler: NOTE.
    /// </summary>
    public class NOTEItemHandler : ItemHandler
    {
        public virtual void HandleItem(Contact ct, VCardItem item)
        {
            // A later NOTE item replaces an earlier one.
            ct.Note = item.DecodedValue;
        }

        public virtual VCardItem[] CreateItems(Contact ct)
        {
            if (!StringUtil.IsValidString(ct.Note))
                return new VCardItem[0];
            return new VCardItem[] { new VCardItem(VCardToken.NOTE, ct.Note) };
        }
    }
}
