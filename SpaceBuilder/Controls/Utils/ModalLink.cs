using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SpaceBuilder.Controls.Utils
{
    /// <summary>
    /// 在对话窗口中打开 Url 的链接
    /// A link that opens Url in a dialog window; the page there closes it with ModalHelper.
    /// </summary>
    public class ModalLink : HyperLink
    {
        public string Url
        {
            get { return NavigateUrl; }
            set { NavigateUrl = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            Target = "_blank";
            // 新窗口保留 window.opener，对话窗口关闭时才能通知打开它的列表
            // The new window keeps window.opener, through which the dialog tells the list that opened it.
            writer.AddAttribute("rel", "opener");
            base.AddAttributesToRender(writer);
        }
    }
}
