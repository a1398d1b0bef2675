using System;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 主题的一种外观：主题目录中 Appearances 下的一个文件夹（样式表和图片）
    /// One appearance of a theme: a folder in the theme's Appearances, with its style sheets and
    /// pictures.
    /// </summary>
    public class ThemeAppearance
    {
        public ThemeAppearance(string themeName, string name)
        {
            this.themeName = themeName;
            this.name = name;
        }

        private string themeName;
        public string ThemeName
        {
            get { return themeName; }
        }

        private string name;
        public string Name
        {
            get { return name; }
        }
    }
}
