/*
 * Skinned control that loads its default or configured skin and, once child controls are created
 * during load, looks up the SecondLevelEventCategoryList with ID ShowEventCategory.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Components;

namespace SpaceBuilder.Events.Controls
{
    /// <summary>
    /// ShowEventCategory 的摘要说明
    /// </summary>
    public class ShowEventCategory : TemplatedWebControl
    {
        SecondLevelEventCategoryList secondLevelEventCategoryList;

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                ExternalSkinFileName = @"Events/Skin-ShowEventCategory.ascx";
            else
                ExternalSkinFileName = this.SkinName;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            this.EnsureChildControls();

        }

        
        /// <summary>
        /// The lookup result is only stored in a field; a skin lacking that control leaves it null.
        /// </summary>
        protected override void AttachChildControls()
        {
            //绑定表现页面内容
            secondLevelEventCategoryList = this.FindControl("ShowEventCategory") as SecondLevelEventCategoryList;
        }
    }
}
