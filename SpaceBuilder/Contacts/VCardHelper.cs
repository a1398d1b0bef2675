using System;
using System.Collections.Generic;
using System.IO;

using SpaceBuilder.VCards;
using SpaceBuilder.VCards.IO;

namespace SpaceBuilder.Contacts
{
    /// <summary>
    /// 读取 vCard 文件
    /// Reads vCard files (versions 2.1 and 3.0).
    /// </summary>
    public static class VCardHelper
    {
        /// <summary>
        /// 各项的处理器；没有处理器的项被忽略
        /// The handler of each item; items without one are skipped.
        /// </summary>
        private static readonly Dictionary<string, ItemHandler> handlers = new Dictionary<string, ItemHandler>(StringComparer.OrdinalIgnoreCase)
        {
            { VCardToken.FN, new FNItemHandler() },
            { VCardToken.NICKNAME, new NICKNAMEItemHandler() },
            { VCardToken.SORTSTRING, new SORTSTRINGItemHandler() },
            { VCardToken.BDAY, new BDAYItemHandler() },
            { VCardToken.ADR, new ADRItemHandler() },
            { VCardToken.TEL, new TELItemHandler() },
            { VCardToken.EMAIL, new EMAILItemHandler() },
            { VCardToken.TITLE, new TITLEItemHandler() },
            { VCardToken.ROLE, new ROLEItemHandler() },
            { VCardToken.ORG, new ORGItemHandler() },
            { VCardToken.NOTE, new NOTEItemHandler() },
            { VCardToken.URL, new URLItemHandler() }
        };

        /// <summary>
        /// 读取流中的第一张 vCard；没有 vCard 时返回 null。没有冒号的行被忽略；
        /// 换行错乱（空行）时 VCardInputStream 抛出 IOException
        /// Reads the first vCard of the stream; null when it holds none. Lines without a colon
        /// are skipped; mangled line breaks (an empty line) make VCardInputStream throw an
        /// IOException.
        /// </summary>
        public static SpaceBuilder.VCards.Items.Contact ImportFromVCard(Stream inStream)
        {
            // 逐字节读入，各项的值按自己的 CHARSET 解码（VCardItem.DecodedValue）
            // Read a byte a character: each value is decoded in its own CHARSET (VCardItem.DecodedValue).
            VCardInputStream input = new VCardInputStream(inStream, "iso-8859-1");
            SpaceBuilder.VCards.Items.Contact contact = null;
            while (input.HasLine())
            {
                VCardItem item = VCardItem.Parse(input.ReadLine());
                if (item == null)
                    continue;

                bool isCard = item.Value.Trim().Equals(VCardToken.VCARD, StringComparison.OrdinalIgnoreCase);
                if (item.Name == VCardToken.START && isCard)
                    contact = new SpaceBuilder.VCards.Items.Contact();
                else if (item.Name == VCardToken.END && isCard && contact != null)
                    break;
                else if (contact != null && handlers.ContainsKey(item.Name))
                    handlers[item.Name].HandleItem(contact, item);
            }
            return contact;
        }
    }
}
