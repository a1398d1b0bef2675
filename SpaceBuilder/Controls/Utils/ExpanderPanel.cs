using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SpaceBuilder.Controls.Utils
{
    /// <summary>
    /// 带标题的面板
    /// A panel with a title, Text, shown above its content.
    /// </summary>
    public class ExpanderPanel : Panel
    {
        public string Text
        {
            get { return ViewState["Text"] as string ?? string.Empty; }
            set { ViewState["Text"] = value; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.RenderBeginTag(HtmlTextWriterTag.H4);
            writer.WriteEncodedText(Text);
            writer.RenderEndTag();
            base.RenderContents(writer);
        }
    }
}
