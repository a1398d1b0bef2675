/*
 * Base page for club domain pages that adds the club's theme stylesheets to the page header. On
 * load it looks up the club for the context's club domain name, fetches that club theme's
 * configuration and passes both to SetStyleSheets. SetStyleSheets picks the screen, print and
 * secondary CSS files. CSSPath turns a theme directory and file name into a resolved URL under the
 * configured theme location. A derived page also keeps the scroll position across postbacks.
 */
using TunyNet.Utils;
using System;
using System.Web;

using SpaceBuilder.Configuration;
using SpaceBuilder.Controls;
using SpaceBuilder.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Clubs.Configuration;
using SpaceBuilder.Clubs.Components; 

namespace SpaceBuilder.Clubs.Controls
{
    public class ClubDomainPage : SBPage
    {
        /// <summary>
        /// Club domain configuration, read once in the constructor. Its theme settings (location,
        /// default theme and appearance, and whether themes are enabled) drive every CSS path.
        /// </summary>
        private ClubDomainConfiguration clubDomainConfiguration;

        public ClubDomainPage()
        {
            this.clubDomainConfiguration = ClubDomainConfiguration.Instance();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string clubDomainName = SpaceBuilder.Components.SBContext.Current.ClubDomainName;
            // When there is no club domain name, or no club matches it, no stylesheet is added.
            if (!ValueHelper.IsNullOrEmpty(clubDomainName))
            {
                Club currentClub = SpaceBuilder.Clubs.Components.Clubs.GetClub(clubDomainName);

                if (currentClub != null)
                {
                    string clubTheme = currentClub.Theme;
                    SpaceBuilder.Controls.ThemeConfig themeConfig = ClubDomainThemeManager.Instance().GetTheme(clubTheme);
                    SetStyleSheets(currentClub, themeConfig);
                }
            }

        }


        /// <summary>
        /// 设置当前圈子的CSS, 由于只能用JS或后端设置CSS, 不能使用themeName/css样式进行设置(ASP.NET2.0的限制), 只能重载此方法进行CSS设置。
        /// </summary>
        protected virtual void SetStyleSheets(Club currentClub, ThemeConfig tc)
        {
            // With no theme configuration, the default theme and appearance supply both the screen
            // and print stylesheets. With one, each stylesheet is added only if the theme enables
            // it, using the club's theme with the default appearance.
            if (tc == null)
            {
                SpaceBuilder.Controls.Header.AddStyle(CSSPath(((ThemedApplicationKeyApplicationConfiguration)clubDomainConfiguration).DefaultTheme + "/Appearances/" + ((ThemedApplicationKeyApplicationConfiguration)clubDomainConfiguration).DefaultAppearance, "style.css"), "screen", Context);
                SpaceBuilder.Controls.Header.AddStyle(CSSPath(((ThemedApplicationKeyApplicationConfiguration)clubDomainConfiguration).DefaultTheme + "/Appearances/" + ((ThemedApplicationKeyApplicationConfiguration)clubDomainConfiguration).DefaultAppearance, "print.css"), "print", Context);
            }
            else
            {
                if (tc.EnableCSS)
                {
                    SpaceBuilder.Controls.Header.AddStyle(CSSPath(currentClub.Theme + "/Appearances/" + ((ThemedApplicationKeyApplicationConfiguration)clubDomainConfiguration).DefaultAppearance, "style.css"), "screen", Context);
                }

                if (tc.EnablePrintCSS)
                {
                    SpaceBuilder.Controls.Header.AddStyle(CSSPath(currentClub.Theme + "/Appearances/" + ((ThemedApplicationKeyApplicationConfiguration)clubDomainConfiguration).DefaultAppearance, "print.css"), "print", Context);
                }
            }

            // The club's secondary stylesheet sits directly under the theme directory, not under
            // an appearance. It is added only for a theme that has screen CSS enabled.
            if (tc != null && tc.EnableCSS && currentClub.SecondaryCSS != null)
                SpaceBuilder.Controls.Header.AddStyle(CSSPath(currentClub.Theme, currentClub.SecondaryCSS), "screen", Context);
        }


        protected string CSSPath(string themeAndAppearanceDirectory, string fileName)
        {
            // A null directory, or themes disabled in configuration, replaces the directory with
            // the default theme and appearance joined by a single slash. Example: location
            // "~/Themes", directory "blue/Appearances/default" and "style.css" give
            // "~/Themes/blue/Appearances/default/style.css" before ResolveUrl.
            if (themeAndAppearanceDirectory == null || !((ThemedApplicationKeyApplicationConfiguration)clubDomainConfiguration).EnableThemes)
                themeAndAppearanceDirectory = ((ThemedApplicationKeyApplicationConfiguration)clubDomainConfiguration).DefaultTheme + "/" + ((ThemedApplicationKeyApplicationConfiguration)clubDomainConfiguration).DefaultAppearance;
            string css = string.Format("{0}/{1}/{2}", ((ThemedApplicationKeyApplicationConfiguration)clubDomainConfiguration).ThemeLocation, themeAndAppearanceDirectory, fileName);
            return base.ResolveUrl(css);
        }
    }

    public class ClubDomainPageMaintainScrollPositionOnPostBack : ClubDomainPage
    {
        public ClubDomainPageMaintainScrollPositionOnPostBack()
        {
            MaintainScrollPositionOnPostBack = true;
        }
    }
}
