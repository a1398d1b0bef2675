/*
 * Renders page numbers as script links that post back to this control. ASP.NET passes the clicked
 * 0-based index to RaisePostBackEvent, which stores it and raises PageIndexChanged with that
 * index. Every setting is kept in ViewState, so it survives postbacks without being set again. An
 * optional total count is written before the links.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SpaceBuilder.Controls.Utils
{
    /// <summary>
    /// 回发分页：点击页码回发，触发 PageIndexChanged
    /// A pager that posts back: a click on a page raises PageIndexChanged.
    /// </summary>
    public class PostBackPager : WebControl, IPostBackEventHandler
    {
        public event PagerEventHandler PageIndexChanged;

        public int PageIndex
        {
            // Unset ViewState entries fall back to defaults: page 0 here, 20 for PageSize, 0 for
            // TotalRecords, and false for ShowTotalSummary.
            get { object o = ViewState["PageIndex"]; return o == null ? 0 : (int)o; }
            set { ViewState["PageIndex"] = value; }
        }

        public int PageSize
        {
            get { object o = ViewState["PageSize"]; return o == null ? 20 : (int)o; }
            set { ViewState["PageSize"] = value; }
        }

        public int TotalRecords
        {
            get { object o = ViewState["TotalRecords"]; return o == null ? 0 : (int)o; }
            set { ViewState["TotalRecords"] = value; }
        }

        /// <summary>
        /// 是否显示总记录数
        /// Whether the count of all records is shown.
        /// </summary>
        public bool ShowTotalSummary
        {
            get { object o = ViewState["ShowTotalSummary"]; return o == null ? false : (bool)o; }
            set { ViewState["ShowTotalSummary"] = value; }
        }

        public int PageCount
        {
            // Ceiling division: 45 records at 20 a page gives 3 pages. A PageSize of 0 or less
            // gives 0 pages.
            get { return PageSize <= 0 ? 0 : (TotalRecords + PageSize - 1) / PageSize; }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            int index;
            // An argument that does not parse is ignored: neither PageIndex nor the event changes.
            // A parsed index is not checked against PageCount.
            if (int.TryParse(eventArgument, out index))
            {
                // The new index is stored before the event fires, so handlers that read PageIndex
                // see the new page.
                PageIndex = index;
                if (PageIndexChanged != null)
                    PageIndexChanged(this, new PagerEventArgs(index));
            }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // The summary is written before the PageCount check, so it appears even with one page
            // or none.
            if (ShowTotalSummary)
                writer.Write("<span>共{0}条</span> ", TotalRecords);
            if (PageCount <= 1)
                return;
            for (int i = 0; i < PageCount; i++)
            {
                if (i == PageIndex)
                    writer.Write("<span>{0}</span> ", i + 1);
                else
                    writer.Write("<a href=\"javascript:{0}\">{1}</a> ", Page.ClientScript.GetPostBackEventReference(this, i.ToString()), i + 1);
            }
        }
    }
}
