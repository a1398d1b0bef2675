using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TunyNet.Caching;

namespace TunyNet.Common
{
    /// <summary>
    /// 敏感词过滤：把内容中的敏感词换成替换词
    /// The censorship: replaces the censored words in a text with their replacements.
    /// </summary>
    public static class Censors
    {
        private static readonly string CacheKey = "Censors";

        /// <summary>
        /// 全部敏感词
        /// All the censored words.
        /// </summary>
        public static List<Censor> GetCensors()
        {
            List<Censor> censors = WebCache.Get(CacheKey) as List<Censor>;
            if (censors == null)
            {
                censors = CensorDataProvider.Instance().GetCensors();
                WebCache.Insert(CacheKey, censors, WebCache.MinuteFactor * 5);
            }
            return censors;
        }

        /// <summary>
        /// 按词获取敏感词，没有时返回null
        /// The censored word, or null.
        /// </summary>
        public static Censor GetCensor(string word)
        {
            return GetCensors().Find(c => string.Equals(c.Word, word, StringComparison.CurrentCultureIgnoreCase));
        }

        public static void CreateCensor(Censor censor)
        {
            CensorDataProvider.Instance().CreateUpdateDeleteCensor(censor, DataProviderAction.Create);
            WebCache.Remove(CacheKey);
        }

        public static void UpdateCensor(Censor censor)
        {
            CensorDataProvider.Instance().CreateUpdateDeleteCensor(censor, DataProviderAction.Update);
            WebCache.Remove(CacheKey);
        }

        public static void DeleteCensor(string word)
        {
            Censor censor = new Censor();
            censor.Word = word;
            CensorDataProvider.Instance().CreateUpdateDeleteCensor(censor, DataProviderAction.Delete);
            WebCache.Remove(CacheKey);
        }

        /// <summary>
        /// 把文本中的敏感词（不分大小写）换成替换词
        /// Replaces each censored word in the text, whatever its case, with its replacement.
        /// </summary>
        public static string CensorPost(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            foreach (Censor censor in GetCensors())
            {
                if (censor.Word.Length > 0)
                    text = Regex.Replace(text, Regex.Escape(censor.Word), censor.Replacement.Replace("$", "$$"), RegexOptions.IgnoreCase);
            }
            return text;
        }
    }
}
