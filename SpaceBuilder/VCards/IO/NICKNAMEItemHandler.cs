/*
 * Reads NICKNAME items into the personal identity's nickname list, creating the identity if
 * needed, and writes all nicknames back as one comma joined item.
 */
using System;
using SpaceBuilder.VCards.Items;
using SpaceBuilder.VCards.Utils;

namespace SpaceBuilder.VCards.IO
{
    /// <summary>
    /// 昵称处理器。
    /// 处理：NICKNAME（以逗号分隔的多个昵称）。
    /// The nickname handler: NICKNAME, several nicknames separated by commas.
    /// </summary>
    public class NICKNAMEItemHandler : ItemHandler
    {
        public virtual void HandleItem(Contact ct, VCardItem item)
        {
            PersonalIdentity pi = ct.PersonalIdentity;
            if (pi == null)
            {
                pi = new PersonalIdentity();
                ct.PersonalIdentity = pi;
            }
            // Each comma separated part that passes IsValidString is added after trimming. Several
            // NICKNAME items add to the same list rather than replacing it.
            foreach (string nickname in StringUtil.Split(item.DecodedValue, ","))
            {
                if (StringUtil.IsValidString(nickname))
                    pi.AddNickname(nickname.Trim());
            }
        }

        public virtual VCardItem[] CreateItems(Contact ct)
        {
            if (!ct.HasPersonalIdentity() || ct.PersonalIdentity.NicknameCount == 0)
                return new VCardItem[0];
            // Nicknames are gathered by index in list order, so "Bob" and "Rob" are written as
            // "Bob,Rob".
            string[] nicknames = new string[ct.PersonalIdentity.NicknameCount];
            for (int i = 0; i < nicknames.Length; i++)
                nicknames[i] = ct.PersonalIdentity.GetNickname(i);
            return new VCardItem[] { new VCardItem(VCardToken.NICKNAME, String.Join(",", nicknames)) };
        }
    }
}
