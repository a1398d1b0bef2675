using System;
using System.Web;
using System.Web.UI;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 页面头部：输出控件在本次请求中设置的标题
    /// The page's head: writes the title that the controls set for this request.
    /// </summary>
    public class Header : Control
    {
        private static readonly string TitleKey = "SpaceBuilder.Header.Title";

        /// <summary>
        /// 设置页面标题
        /// Sets the page's title for this request.
        /// </summary>
        public static void AddTitle(string title, HttpContext context)
        {
            context.Items[TitleKey] = title;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<title>");
            writer.WriteEncodedText(Context.Items[TitleKey] as string ?? string.Empty);
            writer.Write("</title>");
        }
    }
}
