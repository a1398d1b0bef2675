using System;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 一个主题的设置
    /// The settings of one theme.
    /// </summary>
    public class ThemeConfig
    {
        public ThemeConfig(string name)
        {
            this.name = name;
        }

        private string name;
        /// <summary>
        /// 主题名称（主题目录中的文件夹名）
        /// The theme's name: its folder in the themes' folder.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        private bool enableCSS = true;
        /// <summary>
        /// 是否使用主题外观的样式表 style.css
        /// Whether the appearance's style sheet, style.css, is used.
        /// </summary>
        public bool EnableCSS
        {
            get { return enableCSS; }
            set { enableCSS = value; }
        }

        private bool enablePrintCSS = true;
        /// <summary>
        /// 是否使用主题外观的打印样式表 print.css
        /// Whether the appearance's print style sheet, print.css, is used.
        /// </summary>
        public bool EnablePrintCSS
        {
            get { return enablePrintCSS; }
            set { enablePrintCSS = value; }
        }
    }
}
