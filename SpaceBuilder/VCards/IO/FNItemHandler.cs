/*
 * Maps FN to the contact's PersonalIdentity.FormattedName, creating the identity when the contact
 * has none, and writes at most one FN item back.
 */
using System;
using SpaceBuilder.VCards.Items;
using SpaceBuilder.VCards.Utils;

namespace SpaceBuilder.VCards.IO
{
    /// <summary>
    /// 姓名处理器。
    /// 处理：FN（显示的姓名）。
    /// The formatted name handler: FN.
    /// </summary>
    public class FNItemHandler : ItemHandler
    {
        public virtual void HandleItem(Contact ct, VCardItem item)
        {
            PersonalIdentity pi = ct.PersonalIdentity;
            if (pi == null)
            {
                pi = new PersonalIdentity();
                ct.PersonalIdentity = pi;
            }
            // Each FN item overwrites the last one, so the final FN read wins.
            pi.FormattedName = item.DecodedValue;
        }

        public virtual VCardItem[] CreateItems(Contact ct)
        {
            // No item is written when the contact has no identity or its name fails IsValidString.
            if (!ct.HasPersonalIdentity() || !StringUtil.IsValidString(ct.PersonalIdentity.FormattedName))
                return new VCardItem[0];
            return new VCardItem[] { new VCardItem(VCardToken.FN, ct.PersonalIdentity.FormattedName) };
        }
    }
}
