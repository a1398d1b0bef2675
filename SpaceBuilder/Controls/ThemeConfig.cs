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
    }
}
