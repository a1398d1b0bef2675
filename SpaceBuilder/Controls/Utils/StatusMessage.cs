using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SpaceBuilder.Controls.Utils
{
    /// <summary>
    /// 显示操作结果的消息
    /// Shows the result of an action as a message, its kind as the CSS class.
    /// </summary>
    public class StatusMessage : WebControl
    {
        public StatusMessage()
        {
            this.Visible = false;
        }

        public string Text
        {
            get { return ViewState["Text"] as string ?? string.Empty; }
            set { ViewState["Text"] = value; }
        }

        public StatusMessageType MessageType
        {
            get { object o = ViewState["MessageType"]; return o == null ? StatusMessageType.Success : (StatusMessageType)o; }
            set { ViewState["MessageType"] = value; }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "StatusMessage " + MessageType);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.WriteEncodedText(Text);
        }
    }
}
