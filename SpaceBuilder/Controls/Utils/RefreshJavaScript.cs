using System;
using System.Web.UI;

namespace SpaceBuilder.Controls.Utils
{
    /// <summary>
    /// 注册脚本：对话窗口关闭并返回值时刷新本页
    /// Registers the script that reloads this page when a dialog it opened closes with a value.
    /// </summary>
    public static class RefreshJavaScript
    {
        public static void RegisterRefresh(Page page)
        {
            page.ClientScript.RegisterClientScriptBlock(typeof(RefreshJavaScript), "Refresh",
                "function modalClosed(value) { if (value) window.location.reload(); }", true);
        }
    }
}
