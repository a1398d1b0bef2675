/*
 * Holds head content for one request in HttpContext.Items under fixed keys. Controls call the
 * static Add methods during the request, and Render writes out what they stored, so any Add call
 * has to happen before this control renders. The title, keywords and description each keep only
 * the last value set, while style sheets build up in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 页面头部：输出控件在本次请求中设置的标题、meta 和样式表
    /// The page's head: writes the title, meta tags and style sheets that the controls set for
    /// this request.
    /// </summary>
    public class Header : Control
    {
        private static readonly string TitleKey = "SpaceBuilder.Header.Title";
        private static readonly string KeywordsKey = "SpaceBuilder.Header.Keywords";
        private static readonly string DescriptionKey = "SpaceBuilder.Header.Description";
        private static readonly string StylesKey = "SpaceBuilder.Header.Styles";

        /// <summary>
        /// 设置页面标题
        /// Sets the page's title for this request.
        /// </summary>
        public static void AddTitle(string title, HttpContext context)
        {
            // A second call replaces the first title rather than adding to it.
            context.Items[TitleKey] = title;
        }

        public static void ClearTitle(HttpContext context)
        {
            context.Items.Remove(TitleKey);
        }

        public static void AddMetaKeywords(string keywords, HttpContext context)
        {
            context.Items[KeywordsKey] = keywords;
        }

        public static void AddMetaDescription(string description, HttpContext context)
        {
            context.Items[DescriptionKey] = description;
        }

        /// <summary>
        /// 加入样式表，media 为适用的媒体（screen、print）
        /// Adds a style sheet for the given media (screen, print).
        /// </summary>
        public static void AddStyle(string url, string media, HttpContext context)
        {
            // The list is made on the first call and reused by later calls in the same request;
            // adding the same url twice writes two link tags.
            List<KeyValuePair<string, string>> styles = context.Items[StylesKey] as List<KeyValuePair<string, string>>;
            if (styles == null)
                context.Items[StylesKey] = styles = new List<KeyValuePair<string, string>>();
            styles.Add(new KeyValuePair<string, string>(url, media));
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<title>");
            // A title that was never set still writes an empty title tag, and the text is
            // HTML-encoded.
            writer.WriteEncodedText(Context.Items[TitleKey] as string ?? string.Empty);
            writer.Write("</title>");
            WriteMeta(writer, "keywords", Context.Items[KeywordsKey] as string);
            WriteMeta(writer, "description", Context.Items[DescriptionKey] as string);
            List<KeyValuePair<string, string>> styles = Context.Items[StylesKey] as List<KeyValuePair<string, string>>;
            if (styles != null)
            {
                // ResolveUrl turns an app-relative url such as "~/Themes/x.css" into one that
                // works from this page, and both attributes are encoded.
                foreach (KeyValuePair<string, string> style in styles)
                    writer.Write("<link rel=\"stylesheet\" type=\"text/css\" href=\"{0}\" media=\"{1}\" />",
                        HttpUtility.HtmlAttributeEncode(ResolveUrl(style.Key)), HttpUtility.HtmlAttributeEncode(style.Value));
            }
        }

        private static void WriteMeta(HtmlTextWriter writer, string name, string content)
        {
            // A null content skips the tag, but an empty string still writes one with empty
            // content.
            if (content != null)
                writer.Write("<meta name=\"{0}\" content=\"{1}\" />", name, HttpUtility.HtmlAttributeEncode(content));
        }
    }
}
