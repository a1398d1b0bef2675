/*
 * Displays the empty-search-results message by loading a skin; it binds no data and wires no child
 * controls, so all output comes from the skin.
 */
#region

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Components;

#endregion

namespace SpaceBuilder.Web.Controls
{
    /// <summary>
    /// 搜索结果为空的控件
    /// </summary>
    public class NoSearchResults : TemplatedWebControl
    {

        protected override void OnInit(EventArgs e)
        {
            // A null SkinName selects the default skin.
            if (this.SkinName == null)
                this.ExternalSkinFileName = "Skin-NoSearchResults.ascx";
            else
                this.ExternalSkinFileName = this.SkinName;

            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
        }



    }
}
