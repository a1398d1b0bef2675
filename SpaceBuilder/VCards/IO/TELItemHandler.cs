/*
 * Reads TEL items into PhoneNumber entries on the contact's Communications and writes them back as
 * one TEL item per number. The kinds come from the TYPE parameter values, or from the nameless
 * parameters when TYPE is absent, and become boolean flags on the number. CreateItems turns each
 * flag that is set back into a TYPE parameter.
 */
using System;
using System.Collections.Generic;
using SpaceBuilder.VCards.Items;
using SpaceBuilder.VCards.Utils;

namespace SpaceBuilder.VCards.IO
{
    /// <summary>
    /// 电话处理器。
    /// 处理：TEL；类型取自 TYPE 参数或没有名称的参数（vCard 2.1）。
    /// The telephone handler: TEL, its kinds read from the TYPE parameter or from the parameters
    /// without a name (vCard 2.1).
    /// </summary>
    public class TELItemHandler : ItemHandler
    {
        /// <summary>
        /// Every call adds a new entry, so the same number read twice appears twice. The number is
        /// stored exactly as decoded.
        /// </summary>
        public virtual void HandleItem(Contact ct, VCardItem item)
        {
            PhoneNumber pn = new PhoneNumber();
            pn.Number = item.DecodedValue;
            string[] types = item.GetParameter(VCardToken.TYPE);
            if (types == null)
                types = item.GetParameter(VCardToken.DEFAULT);
            if (types != null)
            {
                foreach (string type in types)
                {
                    // Upper-casing makes matching case-insensitive: "work" and "cell" set Work and
                    // Cellular, while unknown values match no case and are ignored.
                    switch (type.ToUpperInvariant())
                    {
                        case "HOME": pn.Home = true; break;
                        case "WORK": pn.Work = true; break;
                        case "VOICE": pn.Voice = true; break;
                        case "FAX": pn.Fax = true; break;
                        case "MSG": pn.Messaging = true; break;
                        case "CELL": pn.Cellular = true; break;
                        case "PAGER": pn.Pager = true; break;
                        case "BBS": pn.BBS = true; break;
                        case "MODEM": pn.MODEM = true; break;
                        case "ISDN": pn.ISDN = true; break;
                        case "VIDEO": pn.Video = true; break;
                        case "PCS": pn.PCS = true; break;
                        case "CAR": pn.Car = true; break;
                        case "PREF": pn.Preferred = true; break;
                    }
                }
            }

            // Communications is created on demand, so the first TEL item also works on a contact
            // that has none.
            SpaceBuilder.VCards.Items.Communications comm = ct.Communications;
            if (comm == null)
            {
                comm = new SpaceBuilder.VCards.Items.Communications();
                ct.Communications = comm;
            }
            comm.AddPhoneNumber(pn);
        }

        public virtual VCardItem[] CreateItems(Contact ct)
        {
            List<VCardItem> items = new List<VCardItem>();
            // A contact without communications gives an empty array.
            if (!ct.HasCommunications())
                return items.ToArray();
            foreach (PhoneNumber pn in ct.Communications.PhoneNumbers)
            {
                // Numbers that fail IsValidString produce no item.
                if (!StringUtil.IsValidString(pn.Number))
                    continue;
                VCardItem vi = new VCardItem(VCardToken.TEL, pn.Number);
                // Parameters are written in this fixed order, with PREF first, whatever order they
                // were read in.
                if (pn.Preferred) vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_PREF);
                if (pn.Home) vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_HOME);
                if (pn.Work) vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_WORK);
                if (pn.Voice) vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_VOICE);
                if (pn.Fax) vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_FAX);
                if (pn.Messaging) vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_MSG);
                if (pn.Cellular) vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_CELL);
                if (pn.Pager) vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_PAGER);
                if (pn.BBS) vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_BBS);
                if (pn.MODEM) vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_MODEM);
                if (pn.ISDN) vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_ISDN);
                if (pn.Video) vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_VIDEO);
                if (pn.PCS) vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_PCS);
                if (pn.Car) vi.AddParameter(VCardToken.TYPE, VCardToken.TYPE_CAR);
                items.Add(vi);
            }
            return items.ToArray();
        }
    }
}
