using System;
using System.Web;
using System.Web.UI;

namespace TunyNet.Web.UI
{
    /// <summary>
    /// 对话窗口的辅助方法
    /// Helpers for pages shown in dialog windows.
    /// </summary>
    public static class ModalHelper
    {
        /// <summary>
        /// 关闭对话窗口
        /// Closes the dialog window.
        /// </summary>
        public static void ClosePage(Page page)
        {
            ClosePage(page, null);
        }

        /// <summary>
        /// 关闭对话窗口并把值交给打开它的页面（它的 modalClosed 函数）
        /// Closes the dialog window and hands the value to the page that opened it, through its
        /// modalClosed function.
        /// </summary>
        public static void ClosePage(Page page, string returnValue)
        {
            HttpResponse response = page.Response;
            response.Clear();
            response.Write("<html><body><script type=\"text/javascript\">");
            if (returnValue != null)
                response.Write("if (window.opener && window.opener.modalClosed) window.opener.modalClosed(" + HttpUtility.JavaScriptStringEncode(returnValue, true) + ");");
            response.Write("window.close();</script></body></html>");
            response.End();
        }
    }
}
