/*
 * Holds the options for a full-text bookmark search and moves them to and from a URL query string.
 * ConvertToQueryString writes only the filter fields that differ from their "not set" values.
 * ConvertFromQueryString reads the same names back from the current request through SBContext,
 * leaving a field unchanged when its parameter is missing or invalid. Sort and paging fields are
 * not carried in either direction. IsValid checks that at least one narrowing filter is present.
 */
using System;
using System.Text;

using TunyNet.Utils;

using SpaceBuilder.Components;

namespace SpaceBuilder.Bookmarks.Components
{
    /// <summary>
    /// 全文检索条件设置
    /// </summary>
    public class BookmarkFullTextQuery
    {
        /// <summary>
        /// 指定顺序搜索的域
        /// </summary>
        public int SearchScopeUserID = -1; //指定搜索某用户下的主题，-1代表不指定

        /// <summary>
        /// 主张关键字
        /// </summary>
        public string Keyword = string.Empty;

        /// <summary>
        /// 是否仅上搜索公开的链接
        /// </summary>
        public bool IsPublicFilter = true;

        /// <summary>
        /// 仅搜索此userid的链接
        /// </summary>
        public int UserID = -1;

        /// <summary>
        /// 仅搜索此tagnames的链接
        /// </summary>
        public string[] TagNames = null;

        /// <summary>
        /// 排序字段
        /// </summary>
        public SortFullTextBookmarkSearchBy SortBy = SortFullTextBookmarkSearchBy.CreateDate;

        /// <summary>
        /// 升降排序
        /// </summary>
        public SortOrder SortOrder = SortOrder.Descending;

        /// <summary>
        /// 页次，此字段仅在IgnorePaging=False有效
        /// </summary>
        public int PageIndex = 0;

        /// <summary>
        /// 页尺寸，此字段仅在IgnorePaging=False有效
        /// </summary>
        public int PageSize = 20;

        /// <summary>
        /// 查询的最大记录数，默认为100000，IgnorePaging=True时候，返回查询字段加上查询的最大记录数记录，
        /// 默认情况下PageSize=20，IgnorePaging=False时候，返回20条记录
        /// </summary>
        public int MaxRecords = 100000;

        /// <summary>
        /// 忽略分页，当设为True时，返回最大记录数。
        /// </summary>
        public bool IgnorePaging = false;

        /// <summary>
        /// 将搜索参数转换成字符串
        /// </summary>
        public string ConvertToQueryString()
        {
            StringBuilder result = new StringBuilder();

            // SearchType is always written first, so the builder is never empty when the method
            // reaches its end.
            result.AppendFormat("&SearchType={0}", 25);
            // Only positive IDs are written, so both 0 and -1 are treated as unset here.
            if (SearchScopeUserID > 0)
                result.AppendFormat("&SearchScopeUserID={0}", SearchScopeUserID);

            if (!ValueHelper.IsNullOrEmpty(Keyword))
                result.AppendFormat("&Keyword={0}", Uri.EscapeDataString(Keyword));

            // Only false is written, since true is the default. It is written in lower case as
            // "false".
            if (!IsPublicFilter)
                result.AppendFormat("&IsPublicFilter={0}", IsPublicFilter.ToString().ToLower());

            // Unlike SearchScopeUserID, any value other than -1 is written, including 0.
            if (UserID != -1)
                result.AppendFormat("&UserID={0}", UserID);

            // Tag names are joined with commas and not escaped, so a tag that itself contains a
            // comma comes back as two tags when read.
            if (TagNames != null)
                result.AppendFormat("&TagNames={0}", String.Join(",", TagNames));

            // Removes the leading '&'. Trace: Keyword "a b", UserID 5, everything else default
            // gives "SearchType=25&Keyword=a%20b&UserID=5".
            if (result.Length > 0)
                return result.Remove(0, 1).ToString();
            else
                return result.ToString();
        }

        /// <summary>
        /// 解析Querystring中的参数到Query对象中
        /// </summary>
        public void ConvertFromQueryString()
        {
            SBContext context = SBContext.Current;

            // A missing or non-positive value is read as -1 or below and rejected, which keeps the
            // current field value.
            if (context.GetIntFromQueryString("SearchScopeUserID", -1) > 0)
                SearchScopeUserID = context.GetIntFromQueryString("SearchScopeUserID", -1);

            if (!ValueHelper.IsNullOrEmpty(context.GetStringFromQueryString("Keyword", string.Empty)))
                Keyword = SBContext.Current.GetStringFromQueryString("Keyword", string.Empty);

            if (!ValueHelper.IsNullOrEmpty(context.GetStringFromQueryString("IsPublicFilter", string.Empty)))
            {
                try
                {
                    // Boolean.Parse accepts "true" and "false" in any letter case. Any other text
                    // throws, and the empty catch below keeps the current value.
                    IsPublicFilter = Boolean.Parse(context.GetStringFromQueryString("IsPublicFilter", string.Empty));
                }
                catch
                {
                }
            }

            // Only a positive UserID is accepted on read, so a 0 written by ConvertToQueryString
            // does not survive the round trip.
            if (context.GetIntFromQueryString("UserID", -1) > 0)
                UserID = context.GetIntFromQueryString("UserID", -1);

            if (!ValueHelper.IsNullOrEmpty(context.GetStringFromQueryString("TagNames", string.Empty)))
                TagNames = context.GetStringFromQueryString("TagNames", string.Empty).Split(',');
        }

        /// <summary>
        /// 个人链接管理搜索必须填写用户编号或关键字
        /// </summary>
        public bool IsValid()
        {
            // Valid when there is a keyword, a positive UserID, or at least one tag name. Trace:
            // Keyword empty, UserID -1, TagNames null makes the inner test true, its negation
            // false, and the tag test false, so the result is false. Keyword "x" alone gives true.
            if (!(ValueHelper.IsNullOrEmpty(Keyword) && UserID <= 0) || (TagNames != null && TagNames.Length > 0))
                return true;
            return false;
        }
    }
}
