using System;
using System.IO;
using System.Web;
using TunyNet.Utils;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 主题管理器的基类：主题是 Config.ThemeLocation 下的文件夹，没有指定或不存在的主题用 Config.DefaultTheme
    /// Base of the theme managers: a theme is a folder in Config.ThemeLocation; a theme not given,
    /// or without the file asked for, gives way to Config.DefaultTheme.
    /// </summary>
    public abstract class BaseThemeManager
    {
        /// <summary>
        /// 带主题的应用的设置
        /// The settings of the application with themes.
        /// </summary>
        protected abstract ThemedApplicationKeyApplicationConfiguration Config { get; }

        /// <summary>
        /// 主题的设置；没有指定主题时为默认主题
        /// The theme's settings; the default theme's when none is given.
        /// </summary>
        public ThemeConfig GetTheme(string themeName)
        {
            return new ThemeConfig(ValueHelper.IsNullOrEmpty(themeName) ? Config.DefaultTheme : themeName);
        }

        /// <summary>
        /// 主题中文件的虚拟路径，例如 "~/Themes/Clubs/default/Skins/Skin-Footer.ascx"；
        /// 主题中没有这个文件时为默认主题中的
        /// The virtual path of a file of the theme, such as
        /// "~/Themes/Clubs/default/Skins/Skin-Footer.ascx"; the default theme's file when the theme
        /// lacks it.
        /// </summary>
        public string SkinPath(string themeName, string fileName)
        {
            string path = ThemePath(GetTheme(themeName).Name, fileName);
            if (HttpContext.Current == null || File.Exists(HttpContext.Current.Server.MapPath(path)))
                return path;
            return ThemePath(Config.DefaultTheme, fileName);
        }

        private string ThemePath(string themeName, string fileName)
        {
            return Config.ThemeLocation.TrimEnd('/') + "/" + themeName + "/" + fileName;
        }

        /// <summary>
        /// 所有主题的所有外观，键为 “主题/外观”
        /// Every appearance of every theme, keyed "theme/appearance".
        /// </summary>
        protected System.Collections.Generic.SortedList<string, ThemeAppearance> GetAllAppearances()
        {
            System.Collections.Generic.SortedList<string, ThemeAppearance> appearances = new System.Collections.Generic.SortedList<string, ThemeAppearance>();
            if (HttpContext.Current == null)
                return appearances;
            string themes = HttpContext.Current.Server.MapPath(Config.ThemeLocation);
            if (!Directory.Exists(themes))
                return appearances;
            foreach (string theme in Directory.GetDirectories(themes))
            {
                string folder = Path.Combine(theme, "Appearances");
                if (!Directory.Exists(folder))
                    continue;
                foreach (string appearance in Directory.GetDirectories(folder))
                {
                    ThemeAppearance item = new ThemeAppearance(Path.GetFileName(theme), Path.GetFileName(appearance));
                    appearances[item.ThemeName + "/" + item.Name] = item;
                }
            }
            return appearances;
        }
    }
}
