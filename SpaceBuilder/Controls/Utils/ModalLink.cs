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
            base.AddAttributesToRender(writer);
        }
    }
}
