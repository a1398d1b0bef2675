using System;
using System.Web;
using TunyNet.Utils;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 会员全文搜索的条件
    /// The conditions of a full-text search of members.
    /// </summary>
    public class PersonUserFullTextQuery
    {
        /// <summary>
        /// 姓名或昵称中的关键词
        /// A word of the member's name or nick name.
        /// </summary>
        public string NameKeyword = string.Empty;

        public bool IsValid()
        {
            return !ValueHelper.IsNullOrEmpty(NameKeyword);
        }

        public string ConvertToQueryString()
        {
            return string.Format("SearchType={0}&Keyword={1}", (int)FullTextSearchType.Person, HttpUtility.UrlEncode(NameKeyword));
        }
    }
}
