using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using TunyNet.Utils;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Controls.BaseClasses
{
    /// <summary>
    /// 模板化控件的基类：控件的界面是一个皮肤文件(.ascx)，按名称从主题目录加载，
    /// 子类在 AttachChildControls 中用 FindControl 取得皮肤中的控件
    /// Base of the templated controls: a control's markup is a skin file (.ascx) loaded by name
    /// from the theme's folder, and the control looks up the skin's controls with FindControl in
    /// AttachChildControls.
    /// </summary>
    public abstract class TemplatedWebControl : WebControl, INamingContainer
    {
        #region 皮肤 Skin

        private string skinName = null;
        /// <summary>
        /// 皮肤文件名，为空时使用 "Skin-类名.ascx"
        /// The skin's file name; when empty, "Skin-" + the class name + ".ascx".
        /// </summary>
        public virtual string SkinName
        {
            get { return skinName; }
            set { skinName = value; }
        }

        /// <summary>
        /// 主题名称
        /// The theme's name.
        /// </summary>
        protected virtual string ThemeName
        {
            get { return SiteSettingsManager.GetSiteSettings().SiteTheme; }
        }

        private string externalSkinFileName = null;
        /// <summary>
        /// 皮肤文件在主题的 Skins 目录中的路径，例如 "News/Skin-NewsShow.ascx"；
        /// 没有设置时为 SkinName，再没有时为 "Skin-类名.ascx"
        /// The skin's path in the theme's Skins folder, such as "News/Skin-NewsShow.ascx"; when
        /// not set, SkinName, else "Skin-" + the class name + ".ascx".
        /// </summary>
        protected virtual string ExternalSkinFileName
        {
            get
            {
                if (externalSkinFileName != null)
                    return externalSkinFileName;
                return ValueHelper.IsNullOrEmpty(SkinName) ? "Skin-" + this.GetType().Name + ".ascx" : SkinName;
            }
            set { externalSkinFileName = value; }
        }

        /// <summary>
        /// 从当前主题加载皮肤，成功返回true
        /// Loads the skin from the current theme; true when it was found.
        /// </summary>
        protected virtual bool LoadThemedControl()
        {
            return LoadSkin(string.Format("~/Themes/{0}/Skins/{1}", ThemeName, ExternalSkinFileName));
        }

        /// <summary>
        /// 从默认主题加载皮肤，成功返回true
        /// Loads the skin from the Default theme; true when it was found.
        /// </summary>
        protected virtual bool LoadDefaultThemedControl()
        {
            return LoadSkin(string.Format("~/Themes/Default/Skins/{0}", ExternalSkinFileName));
        }

        private bool LoadSkin(string path)
        {
            if (this.Page == null || !File.Exists(HttpContext.Current.Server.MapPath(path)))
                return false;
            Control skin = this.Page.LoadControl(path);
            skin.ID = "_";
            this.Controls.Add(skin);
            return true;
        }

        /// <summary>
        /// 取得皮肤中的控件
        /// Looks up the skin's controls.
        /// </summary>
        protected abstract void AttachChildControls();

        #endregion

        #region 控件生命周期 Control life cycle

        public override ControlCollection Controls
        {
            get
            {
                this.EnsureChildControls();
                return base.Controls;
            }
        }

        protected override void CreateChildControls()
        {
            base.Controls.Clear();
            if (!LoadThemedControl() && !LoadDefaultThemedControl())
                throw new HttpException(404, "Skin not found: " + ExternalSkinFileName);
            AttachChildControls();
        }

        private bool findingControl = false;

        /// <summary>
        /// 皮肤中的控件位于皮肤这个命名容器之内，所以先在皮肤中查找。Mono 在命名容器中找不到时
        /// 会转到外层的命名容器查找，皮肤的外层就是本控件，所以查找期间再次进入时返回null
        /// The skin's controls sit inside the skin's own naming container, so the skin is searched
        /// first. Mono goes on to the outer naming container when a search fails, and the skin's
        /// outer one is this control, so a search that comes back here meanwhile returns null.
        /// </summary>
        public override Control FindControl(string id)
        {
            if (findingControl)
                return null;
            findingControl = true;
            try
            {
                Control control = base.Controls.Count == 1 ? base.Controls[0].FindControl(id) : null;
                if (control == null)
                    control = base.FindControl(id);
                return control;
            }
            finally
            {
                findingControl = false;
            }
        }

        /// <summary>
        /// 只输出皮肤的内容，不加外层标签
        /// Renders the skin alone, with no wrapping tag.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (EnableSourceMark)
                writer.Write("<!-- " + ExternalSkinFileName + " -->");
            this.RenderContents(writer);
        }

        #endregion

        #region 来源标记 Source marking

        /// <summary>
        /// 是否在输出中标出皮肤的来源（皮肤文件），默认不标出
        /// Whether the output marks where the skin came from, its file; off by default.
        /// </summary>
        protected virtual bool EnableSourceMark
        {
            get { return false; }
        }

        #endregion

        #region 数据绑定 Data binding

        /// <summary>
        /// 先取得皮肤中的控件再绑定，子类在 DataBind 中可以直接使用它们
        /// Attaches the skin's controls before binding, so that a subclass's DataBind can use them.
        /// </summary>
        public override void DataBind()
        {
            this.EnsureChildControls();
            base.DataBind();
        }

        #endregion
    }
}
