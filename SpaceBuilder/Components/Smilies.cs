/*
 * Describes an emoticon record and keeps the full list of emoticons in the web cache under one
 * key, for five times WebCache.MinuteFactor. Lookups by ID search that cached list. Each create,
 * update or delete writes through the data provider and then drops the cache entry, so the next
 * read reloads the list.
 */
using System;
using System.Collections.Generic;
using TunyNet.Caching;
using TunyNet.Common;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 表情：代码、图片（在 GlobalConfig.EmoticonPath 中）和说明
    /// An emoticon: its code, its picture (in GlobalConfig.EmoticonPath) and its text.
    /// </summary>
    [Serializable]
    public class Smiley
    {
        private int smileyId = 0;
        public int SmileyId
        {
            get { return smileyId; }
            set { smileyId = value; }
        }

        private string smileyCode = string.Empty;
        /// <summary>
        /// 输入的代码，例如 ":)"
        /// The code typed, such as ":)".
        /// </summary>
        public string SmileyCode
        {
            get { return smileyCode; }
            set { smileyCode = value; }
        }

        private string smileyUrl = string.Empty;
        /// <summary>
        /// 图片的文件名
        /// The picture's file name.
        /// </summary>
        public string SmileyUrl
        {
            get { return smileyUrl; }
            set { smileyUrl = value; }
        }

        private string smileyText = string.Empty;
        public string SmileyText
        {
            get { return smileyText; }
            set { smileyText = value; }
        }
    }

    /// <summary>
    /// 表情的业务逻辑
    /// The emoticons.
    /// </summary>
    public static class Smilies
    {
        private static readonly string CacheKey = "Smilies";

        /// <summary>
        /// 全部表情
        /// All the emoticons.
        /// </summary>
        public static List<Smiley> GetSmilies()
        {
            List<Smiley> smilies = WebCache.Get(CacheKey) as List<Smiley>;
            // A miss, whether the list was never loaded or its entry has expired, reads the whole
            // list from the data provider and caches it.
            if (smilies == null)
            {
                smilies = CommonDataProvider.Instance().GetSmilies();
                WebCache.Insert(CacheKey, smilies, WebCache.MinuteFactor * 5);
            }
            return smilies;
        }

        /// <summary>
        /// 表情，没有时返回null
        /// The emoticon, or null.
        /// </summary>
        public static Smiley GetSmiley(int smileyID)
        {
            // Searches the cached list in order; Find returns the first match, or null for an ID
            // not in it.
            return GetSmilies().Find(delegate(Smiley smiley) { return smiley.SmileyId == smileyID; });
        }

        public static void CreateSmiley(Smiley smiley)
        {
            // The provider returns the new ID, which is written back into the passed object before
            // the cache is dropped.
            smiley.SmileyId = CommonDataProvider.Instance().CreateUpdateDeleteSmiley(smiley, DataProviderAction.Create);
            // Removing the key after the write makes the next GetSmilies reload the list, now
            // including the new emoticon.
            WebCache.Remove(CacheKey);
        }

        public static void UpdateSmiley(Smiley smiley)
        {
            CommonDataProvider.Instance().CreateUpdateDeleteSmiley(smiley, DataProviderAction.Update);
            WebCache.Remove(CacheKey);
        }

        public static void DeleteSmiley(Smiley smiley)
        {
            CommonDataProvider.Instance().CreateUpdateDeleteSmiley(smiley, DataProviderAction.Delete);
            WebCache.Remove(CacheKey);
        }
    }
}
