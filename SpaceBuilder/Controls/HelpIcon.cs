using System;
using System.Web.UI.WebControls;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 帮助图标，说明写在 ToolTip 中
    /// A help icon; its help text is its ToolTip.
    /// </summary>
    public class HelpIcon : Image
    {
        public HelpIcon()
        {
            ImageUrl = "~/Utility/Images/help.gif";
        }

    }
}
