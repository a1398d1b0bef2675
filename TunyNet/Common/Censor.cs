using System;

namespace TunyNet.Common
{
    /// <summary>
    /// 敏感词和它的替换词
    /// A censored word and what replaces it.
    /// </summary>
    [Serializable]
    public class Censor
    {
        private string word = string.Empty;
        public string Word
        {
            get { return word; }
            set { word = value; }
        }

        private string replacement = string.Empty;
        public string Replacement
        {
            get { return replacement; }
            set { replacement = value; }
        }
    }
}
