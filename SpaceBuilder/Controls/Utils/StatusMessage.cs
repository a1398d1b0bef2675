/*
 * Shows a result message as a div whose class is "StatusMessage" plus the MessageType name. When
 * EnableRedirect is set and RedirectUrl is not empty, the message is followed by a script that
 * sends the browser to RedirectUrl after two seconds. All settings are kept in ViewState.
 */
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
            // Nothing renders until code sets Visible to true.
            this.Visible = false;
        }

        public string Text
        {
            get { return ViewState["Text"] as string ?? string.Empty; }
            set { ViewState["Text"] = value; }
        }

        public StatusMessageType MessageType
        {
            // An unset type means Success, giving the class "StatusMessage Success".
            get { object o = ViewState["MessageType"]; return o == null ? StatusMessageType.Success : (StatusMessageType)o; }
            set { ViewState["MessageType"] = value; }
        }

        /// <summary>
        /// 显示消息后是否转到 RedirectUrl
        /// Whether the browser goes on to RedirectUrl after the message is shown.
        /// </summary>
        public bool EnableRedirect
        {
            get { object o = ViewState["EnableRedirect"]; return o != null && (bool)o; }
            set { ViewState["EnableRedirect"] = value; }
        }

        public string RedirectUrl
        {
            get { return ViewState["RedirectUrl"] as string ?? string.Empty; }
            set { ViewState["RedirectUrl"] = value; }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            // The enum is written by name, so MessageType Error gives class="StatusMessage Error".
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "StatusMessage " + MessageType);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // The text is HTML-encoded, so markup in it shows as literal characters.
            writer.WriteEncodedText(Text);
            // The redirect needs both EnableRedirect and a non-empty RedirectUrl. ResolveUrl
            // expands "~/" paths, and JavaScriptStringEncode with true quotes and escapes the URL
            // as a script string literal. The delay is 2000 ms.
            if (EnableRedirect && RedirectUrl.Length > 0)
                writer.Write("<script type=\"text/javascript\">setTimeout(function () {{ window.location.href = {0}; }}, 2000);</script>",
                    HttpUtility.JavaScriptStringEncode(ResolveUrl(RedirectUrl), true));
        }
    }
}
