using System;
using System.Web.UI;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 站点页面的基类
    /// Base of the site's pages.
    /// </summary>
    public class SBPage : Page
    {
    }
}
