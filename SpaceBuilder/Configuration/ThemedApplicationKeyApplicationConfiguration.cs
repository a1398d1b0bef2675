using System;
using System.Xml;

namespace SpaceBuilder.Configuration
{
    /// <summary>
    /// 带主题的应用的设置：主题目录、默认主题和外观，读取配置节的 themeLocation、defaultTheme、defaultAppearance、enableThemes 属性
    /// Settings of an application with themes: the themes' folder, the default theme and
    /// appearance, read from the themeLocation, defaultTheme, defaultAppearance and enableThemes
    /// attributes of its section.
    /// </summary>
    [Serializable]
    public abstract class ThemedApplicationKeyApplicationConfiguration : ApplicationKeyApplicationConfiguration
    {
        #region 设置 Settings

        private string themeLocation = null;
        /// <summary>
        /// 主题所在的目录，没有设置时为 ThemeLocationDefault()
        /// The folder of the themes; ThemeLocationDefault() when none is set.
        /// </summary>
        public string ThemeLocation
        {
            get { return themeLocation ?? ThemeLocationDefault(); }
        }

        private string defaultTheme = "default";
        public string DefaultTheme
        {
            get { return defaultTheme; }
        }

        private string defaultAppearance = "default";
        public string DefaultAppearance
        {
            get { return defaultAppearance; }
        }

        private bool enableThemes = true;
        /// <summary>
        /// 是否允许选择主题
        /// Whether themes may be chosen.
        /// </summary>
        public bool EnableThemes
        {
            get { return enableThemes; }
        }

        #endregion

        /// <summary>
        /// 默认的主题目录
        /// The themes' folder when the section sets none.
        /// </summary>
        protected abstract string ThemeLocationDefault();

        protected override void Initialize(XmlNode node)
        {
            base.Initialize(node);
            if (node == null)
                return;
            XmlAttribute attr = node.Attributes["themeLocation"];
            if (attr != null)
                themeLocation = attr.Value;
            attr = node.Attributes["defaultTheme"];
            if (attr != null)
                defaultTheme = attr.Value;
            attr = node.Attributes["defaultAppearance"];
            if (attr != null)
                defaultAppearance = attr.Value;
            attr = node.Attributes["enableThemes"];
            if (attr != null)
                enableThemes = bool.Parse(attr.Value);
        }
    }
}
