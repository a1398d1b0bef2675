using System;
using System.Text;
using System.Web;
using TunyNet.Utils;
using SpaceBuilder.Components;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 帖子全文搜索的条件，可以写入和读出查询字符串
    /// The conditions of a full-text search of posts, written to and read from the query string.
    /// </summary>
    public class PostFullTextQuery
    {
        public string PostKeyword = string.Empty;
        public FullTextSearchType FullTextSearchType = FullTextSearchType.All;
        public int UserID = -1;
        public int SectionID = -1;
        public int ClubID = -1;

        /// <summary>
        /// 只在某用户的空间中搜索
        /// Searches one user's space only.
        /// </summary>
        public int SearchScopeUserID = -1;

        /// <summary>
        /// 只在某圈子中搜索
        /// Searches one club only.
        /// </summary>
        public int SearchScopeClubID = -1;

        public int PageIndex = 0;
        public int PageSize = 10;

        /// <summary>
        /// 有关键词时才能搜索
        /// A search needs a keyword.
        /// </summary>
        public bool IsValid()
        {
            return !ValueHelper.IsNullOrEmpty(PostKeyword);
        }

        /// <summary>
        /// 写成查询字符串（不含 "?"），只写不是默认值的条件
        /// The conditions as a query string, without "?"; those at their defaults are left out.
        /// </summary>
        public string ConvertToQueryString()
        {
            StringBuilder result = new StringBuilder();
            result.AppendFormat("SearchType={0}", (int)FullTextSearchType);
            if (!ValueHelper.IsNullOrEmpty(PostKeyword))
                result.AppendFormat("&Keyword={0}", HttpUtility.UrlEncode(PostKeyword));
            if (UserID > 0)
                result.AppendFormat("&UserID={0}", UserID);
            if (SectionID > 0)
                result.AppendFormat("&SectionID={0}", SectionID);
            if (ClubID > 0)
                result.AppendFormat("&ClubID={0}", ClubID);
            if (SearchScopeUserID > 0)
                result.AppendFormat("&SearchScopeUserID={0}", SearchScopeUserID);
            if (SearchScopeClubID > 0)
                result.AppendFormat("&SearchScopeClubID={0}", SearchScopeClubID);
            return result.ToString();
        }

        /// <summary>
        /// 从当前请求的查询字符串读出条件
        /// Reads the conditions from the current request's query string.
        /// </summary>
        public void ConvertFromQueryString()
        {
            SBContext context = SBContext.Current;
            PostKeyword = context.GetStringFromQueryString("Keyword", PostKeyword);
            int searchType = context.GetIntFromQueryString("SearchType", -1);
            if (Enum.IsDefined(typeof(FullTextSearchType), searchType))
                FullTextSearchType = (FullTextSearchType)searchType;
            UserID = context.GetIntFromQueryString("UserID", UserID);
            SectionID = context.GetIntFromQueryString("SectionID", SectionID);
            ClubID = context.GetIntFromQueryString("ClubID", ClubID);
            SearchScopeUserID = context.GetIntFromQueryString("SearchScopeUserID", SearchScopeUserID);
            SearchScopeClubID = context.GetIntFromQueryString("SearchScopeClubID", SearchScopeClubID);
        }
    }
}
