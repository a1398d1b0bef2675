/*
 * Renders one link per page of a record list, with the current page as plain text. Each link
 * reloads the same path with the PageIndex query value set to that page, counted from 1. PageIndex
 * is read from the request on every get, so the current page follows the URL and is never stored.
 * PageSize and TotalRecords must be set before rendering, because PageCount is derived from them.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SpaceBuilder.Controls.Utils
{
    /// <summary>
    /// 分页链接：页码在查询字符串的 PageIndex 中（从1开始），PageIndex 属性从0开始
    /// Page links: the page is the PageIndex of the query string, counted from 1; the PageIndex
    /// property counts from 0.
    /// </summary>
    public class Pager : WebControl
    {
        private int pageSize = 20;
        public virtual int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        private int totalRecords = 0;
        public virtual int TotalRecords
        {
            get { return totalRecords; }
            set { totalRecords = value; }
        }

        /// <summary>
        /// 页数
        /// The number of pages.
        /// </summary>
        public int PageCount
        {
            // Ceiling division: 45 records at 20 a page gives (45 + 19) / 20 = 3 pages, and 0
            // records gives 0. A PageSize of 0 or less yields 0 pages instead of dividing by it.
            get { return pageSize <= 0 ? 0 : (totalRecords + pageSize - 1) / pageSize; }
        }

        /// <summary>
        /// 当前页码，从0开始
        /// The current page, from 0.
        /// </summary>
        public virtual int PageIndex
        {
            get
            {
                int index;
                // A missing, non-numeric, zero or negative value gives page 0, and "3" gives 2.
                // The value is not checked against PageCount.
                return int.TryParse(HttpContext.Current.Request.QueryString["PageIndex"], out index) && index > 0 ? index - 1 : 0;
            }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // With one page or none, the div is rendered empty.
            if (PageCount <= 1)
                return;
            for (int i = 0; i < PageCount; i++)
            {
                if (i == PageIndex)
                    writer.Write("<span>{0}</span> ", i + 1);
                else
                    writer.Write("<a href=\"{0}\">{1}</a> ", HttpUtility.HtmlAttributeEncode(PageUrl(i)), i + 1);
            }
        }

        private string PageUrl(int index)
        {
            HttpRequest request = HttpContext.Current.Request;
            // Rebuilding from the current query keeps every other parameter and replaces only
            // PageIndex. For example, "?CategoryID=4&PageIndex=2" becomes
            // "?CategoryID=4&PageIndex=3" for index 2.
            System.Collections.Specialized.NameValueCollection query = HttpUtility.ParseQueryString(request.Url.Query);
            query["PageIndex"] = (index + 1).ToString();
            return request.Path + "?" + query.ToString();
        }
    }
}
