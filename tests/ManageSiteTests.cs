/*
 * Exercises the console's site-administration pages over HTTP as the seeded administrator. It
 * covers advertisements, site links and their categories, emoticons, sensitive words, areas, site
 * settings, password formats, the menus and site map, the task and version reports, and refusal of
 * an ordinary member. Tests locate rows and checkboxes by regex in the returned HTML: Selector
 * finds a generated checkbox name, Row the "<p>"-delimited chunk holding a text, and IdInRow an ID
 * within that chunk's link. Side effects are then verified through component APIs, the file system
 * or the public home page. Tests that change global settings restore them in finally blocks, so a
 * failed assertion still puts them back.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;
using TunyNet.Common;

namespace SpaceBuilder.Tests
{
    /// <summary>The console's site pages (009 Manage controls, part 3) over HTTP, as the seeded administrator.</summary>
    public class ManageSiteTests : ComponentTest
    {
        /// <summary>
        /// Image bytes uploaded as advertisement and link pictures; the Flash refusal test also
        /// sends them to check that a wrong file type is rejected.
        /// </summary>
        private static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7");

        /// <summary>The end of the name of the box ticked with this value, as "ctl01$Selector".</summary>
        private static string Selector(Site site, object value)
        {
            // The optional checked attribute lets boxes that are already ticked, such as saved
            // positions, be found too; the value goes into the pattern as-is.
            Match m = Regex.Match(site.Html, "name=\"[^\"]*\\$(ctl\\d+\\$Selector)\"( checked=\"checked\")? value=\"" + value + "\"");
            // Fails naming the value when no box matches, instead of posting an empty field name.
            Assert.True(m.Success, "no box " + value);
            return m.Groups[1].Value;
        }

        /// <summary>The row (a paragraph) that holds the text.</summary>
        private static string Row(Site site, string text)
        {
            // Splitting on "<p>" yields chunks each beginning at a paragraph; the first one
            // containing the text is taken, and First throws if none does.
            return Regex.Split(site.Html, "<p>").First(r => r.Contains(text));
        }

        /// <summary>The ID in the link of the row that holds the text, as "SmileyID=(\d+)".</summary>
        private static int IdInRow(Site site, string text, string pattern)
        {
            // The pattern's first group must capture digits; int.Parse throws when the row has no
            // matching link.
            return int.Parse(Regex.Match(Row(site, text), pattern).Groups[1].Value);
        }

        private static Advertising Ad(string name)
        {
            // Looks up by exact name among the first 100 general ads; Single throws on a missing
            // or duplicated name.
            return AdvertisingsManager.GetAdvertisings(AdvertisingOwnerType.General).GetAdvertisings(new AdvertisingQuery { PageSize = 100 }).Records.Single(a => a.AdvertisingName == name);
        }

        [Fact]
        public void AdvertisementsOfEachTypeAreCreatedWithDatesAndPositionsEditedAndDeleted()
        {
            string name = ClubTests.Unique("广告");
            Site site = ManageMemberTests.Admin();
            site.Get("Manage/ManageAdvertisings.aspx");
            // Create leads to the edit page with ID 0, the same new-record form the later ads
            // reach by a direct GET.
            site.PostBack("CreateButton");
            Assert.EndsWith("EditAdvertising.aspx?AdvertisingID=0", site.Url.ToString());
            // The script ad gets a date range and two positions, each ticked by posting its box's
            // name with the position code.
            site.PostBack("SaveButton", "AdvertisingName", name + "s", "Description", "脚本广告", "ddlAdvertisingType", "Script", "Script", "<b>ad</b>",
                "EffectiveDateFrom", "2030-01-01 00:00", "EffectiveDateTo", "2030-02-01 00:00", Selector(site, 101), "101", Selector(site, 102), "102");
            site.Get("Manage/EditAdvertising.aspx?AdvertisingID=0");
            // Image and Flash ads need an upload: PostBackFile sends the file in the named upload
            // field alongside the other form values.
            site.PostBackFile("SaveButton", "FileUploadImage", "ad.gif", Gif, "AdvertisingName", name + "i", "ddlAdvertisingType", "Image",
                "tbxRedirectURLImage", "http://example.com/", Selector(site, 101), "101");
            site.Get("Manage/EditAdvertising.aspx?AdvertisingID=0");
            site.PostBackFile("SaveButton", "FileUploadFlash", "ad.swf", new byte[] { 70, 87, 83 }, "AdvertisingName", name + "f", "ddlAdvertisingType", "Flash");
            // After the last save the page returns to the ad list, which the row checks below
            // read.
            Assert.EndsWith("ManageAdvertisings.aspx", site.Url.ToString());

            Advertising script = Ad(name + "s"), image = Ad(name + "i"), flash = Ad(name + "f");
            Assert.Equal(new DateTime(2030, 1, 1), script.EffectiveDateFrom);
            Assert.Equal(new DateTime(2030, 2, 1), script.EffectiveDateTo);
            Assert.Equal("<b>ad</b>", script.Script);
            // Positions are read back from the component and sorted, so the order they were stored
            // in does not matter.
            Assert.Equal(new[] { 101, 102 }, AdvertisingPositions.GetAdvertisingPositionsByAdvertisingID(script.AdvertisingID).Cast<AdvertisingPosition>().Select(p => p.PositionCode).OrderBy(c => c));
            // The stored resource name is built from the new ID: ID 57 would give
            // "AD_site_57.gif".
            Assert.Equal("AD_site_" + image.AdvertisingID + ".gif", image.ResourceURL);
            Assert.Equal("http://example.com/", image.ResourceRedirectURL);
            // Uploaded files land under Web/Uploads/Advertisings in the site root, named by
            // ResourceURL.
            Assert.True(File.Exists(Path.Combine(Site.Root, "Web", "Uploads", "Advertisings", flash.ResourceURL)));
            // The list row shows each ad's type and position count: one for the image ad, none for
            // Flash, two for the script.
            Assert.Contains("图片 1", Row(site, name + "i"));
            Assert.Contains("Flash 0", Row(site, name + "f"));
            Assert.Contains("脚本 2", Row(site, name + "s"));

            site.Get("Manage/EditAdvertising.aspx?AdvertisingID=" + image.AdvertisingID);
            Assert.Contains("src=\"/Uploads/Advertisings/" + image.ResourceURL + "\"", site.Html);
            // Saving an image ad without a new file keeps its existing resource URL.
            site.PostBack("SaveButton", "AdvertisingName", name + "i2");
            Assert.Equal(image.ResourceURL, Ad(name + "i2").ResourceURL);
            site.Get("Manage/EditAdvertising.aspx?AdvertisingID=" + script.AdvertisingID);
            Assert.Contains("value=\"2030-02-01 00:00\"", site.Html);
            // The script appears HTML-encoded inside its textarea.
            Assert.Contains("&lt;b&gt;ad&lt;/b&gt;</textarea>", site.Html);
            // Passing null for the 102 box's name leaves it unticked, so the used count drops from
            // 2 to 1.
            site.PostBack("SaveButton", "AdvertisingName", name + "s2", Selector(site, 102), null);
            Assert.Equal(1, Ad(name + "s2").UsedNumber);

            // Batch delete ticks boxes found by ad ID, posting "on" as the checkbox value.
            site.PostBack("DeleteButton", Selector(site, image.AdvertisingID), "on", Selector(site, flash.AdvertisingID), "on");
            Assert.DoesNotContain(name + "i", site.Html);
            Assert.DoesNotContain(name + "f", site.Html);
            Assert.Contains(name + "s2", site.Html);
        }

        [Fact]
        public void AnImageOrFlashAdvertisementWithoutItsFileIsRefused()
        {
            Site site = ManageMemberTests.Admin();
            site.Get("Manage/EditAdvertising.aspx?AdvertisingID=0");
            string name = ClubTests.Unique("广告");
            // Choosing Image with no upload is refused with the file-format message; sending image
            // bytes to the Flash field is refused the same way, and no ad with the name is stored.
            site.PostBack("SaveButton", "AdvertisingName", name, "ddlAdvertisingType", "Image");
            ManageMemberTests.AssertShows(site, "请选择正确的文件格式，进行上传。");
            site.PostBackFile("SaveButton", "FileUploadFlash", "ad.gif", Gif, "AdvertisingName", name, "ddlAdvertisingType", "Flash");
            ManageMemberTests.AssertShows(site, "请选择正确的文件格式，进行上传。");
            Assert.DoesNotContain(AdvertisingsManager.GetAdvertisings(AdvertisingOwnerType.General).GetAdvertisings(new AdvertisingQuery { PageSize = 100 }).Records, a => a.AdvertisingName == name);
        }

        [Fact]
        public void SiteLinksAndCategoriesAreAddedEditedOrderedShownOnTheHomeAndDeleted()
        {
            string name = ClubTests.Unique("链接");
            Site site = ManageMemberTests.Admin();
            // Each category is made by opening the list, pressing create and saving the form that
            // follows.
            foreach (string category in new[] { name + "A", name + "B" })
            {
                site.Get("Manage/SiteLinkCategoryList.aspx");
                site.PostBack("CreateButton");
                site.PostBack("SaveButton", "categoryName", category, "Description", "说明");
            }
            // Category IDs come from the keyID in each row's edit link.
            int a = IdInRow(site, name + "A", "keyID=(\\d+)"), b = IdInRow(site, name + "B", "keyID=(\\d+)");
            site.Get("Manage/SiteLinkCategory.aspx?keyID=" + b);
            // Sort order -1 moves the renamed B2 ahead of A in the list.
            site.PostBack("SaveButton", "categoryName", name + "B2", "SortOrder", "-1");
            Assert.True(site.Html.IndexOf(name + "B2") < site.Html.IndexOf(name + "A"));

            foreach (string link in new[] { "1", "2" })
            {
                site.Get("Manage/SiteLinkList.aspx");
                site.PostBack("CreateButton");
                // Text links go into category A; the third, with LinkType 1 and an uploaded
                // picture, goes into B.
                site.PostBack("SaveButton", "Title", name + link, "LinkHref", "http://example.com/" + link, "LinkTitle", "提示" + link, "DDLCategories", a.ToString());
            }
            site.Get("Manage/SiteLink.aspx?keyID=0");
            site.PostBackFile("SaveButton", "LinkImage", "logo.gif", Gif, "Title", name + "3", "LinkHref", "http://example.com/3", "LinkType", "1", "DDLCategories", b.ToString());
            int first = IdInRow(site, name + "1", "keyID=(\\d+)"), second = IdInRow(site, name + "2", "keyID=(\\d+)"), picture = IdInRow(site, name + "3", "keyID=(\\d+)");
            Assert.Contains(name + "B2", Row(site, name + "3"));
            Assert.Contains("图像链接 0 启用", Row(site, name + "3"));
            site.Get("Manage/SiteLink.aspx?keyID=" + second);
            // Giving link 2 sort order -1 puts it before link 1 on the home page.
            site.PostBack("SaveButton", "SortOrder", "-1");

            site.Get("Default.aspx");
            Assert.Contains("<a href='http://example.com/2' target='_blank' title='提示2'>" + name + "2</a>", site.Html);
            Assert.True(site.Html.IndexOf(name + "2<") < site.Html.IndexOf(name + "1<"));
            // The home page serves the picture as SiteLink_{id}.png, though a .gif was uploaded.
            Assert.Contains("src='/Uploads/Links/SiteLink_" + picture + ".png'", site.Html);

            site.Get("Manage/SiteLink.aspx?keyID=" + first);
            Assert.Contains("value=\"http://example.com/1\"", site.Html);
            // Posting null for IsEnabled unticks it, and the disabled link drops from the home
            // page.
            site.PostBack("SaveButton", "IsEnabled", null);
            site.Get("Default.aspx");
            Assert.DoesNotContain(name + "1<", site.Html);

            site.Get("Manage/SiteLinkList.aspx");
            site.PostBack("DeleteButton", Selector(site, first), "on", Selector(site, second), "on");
            Assert.DoesNotContain(name + "1", site.Html);
            Assert.Contains(name + "3", site.Html);
            site.Get("Manage/SiteLinkCategoryList.aspx");
            // Deleting both categories also removes the image link still in B, which the component
            // lookup confirms by returning null.
            site.PostBack("DeleteButton", Selector(site, a), "on", Selector(site, b), "on");
            Assert.DoesNotContain(name, site.Html);
            Assert.Null(SiteLinks.GetSiteLink(picture));
        }

        [Fact]
        public void AnImageLinkWithoutAPictureIsRefused()
        {
            Site site = ManageMemberTests.Admin();
            site.Get("Manage/SiteLinkCategory.aspx?keyID=0");
            string name = ClubTests.Unique("类别");
            site.PostBack("SaveButton", "categoryName", name);
            int category = IdInRow(site, name, "keyID=(\\d+)");
            site.Get("Manage/SiteLink.aspx?keyID=0");
            // LinkType 1 without a LinkImage upload is refused; the category made for this test is
            // then deleted through the component.
            site.PostBack("SaveButton", "Title", name, "LinkType", "1", "DDLCategories", category.ToString());
            ManageMemberTests.AssertShows(site, "您选择了图像链接，请上传正确的链接图片");
            SiteLinkCategories.DeleteSiteLinkCategories(new[] { category });
        }

        [Fact]
        public void AnEmoticonIsAddedEditedAndDeleted()
        {
            string text = ClubTests.Unique("表情");
            Site site = ManageMemberTests.Admin();
            site.Get("Manage/ManageEmoticons.aspx");
            Assert.Contains("src=\"../Utility/Emoticons/smile.gif\"", site.Html);
            site.Get("Manage/EditEmoticon.aspx");
            // The code is ":" plus the unique text and the picture a file name in the Emoticons
            // folder; a successful save closes the dialog.
            site.PostBack("SaveButton", "SmileyCodeText", ":" + text, "SmileyUrlText", "sad.gif", "SmileyTextText", text);
            ManageMemberTests.AssertClosed(site);
            site.Get("Manage/ManageEmoticons.aspx");
            // The new emoticon's ID is read from the SmileyID in its row's edit link.
            int id = IdInRow(site, text, "SmileyID=(\\d+)");
            site.Get("Manage/EditEmoticon.aspx?SmileyID=" + id);
            Assert.Contains("value=\"sad.gif\"", site.Html);
            site.PostBack("SaveButton", "SmileyUrlText", "laugh.gif", "SmileyTextText", text + "改");
            ManageMemberTests.AssertClosed(site);
            site.Get("Manage/ManageEmoticons.aspx");
            Assert.Contains("src=\"../Utility/Emoticons/laugh.gif\"", Row(site, text + "改"));
            // RowControl finds the delete button in the row holding the text, which the renamed
            // row still contains.
            site.PostBack(ManageMemberTests.RowControl(site, text, "DeleteButton"));
            Assert.DoesNotContain(text, site.Html);
        }

        [Fact]
        public void SensitiveWordsAreAddedEditedAndDeletedAndForumPostsAreCensored()
        {
            string word = ClubTests.Unique("敏感"), other = ClubTests.Unique("敏感");
            Site site = ManageMemberTests.Admin();
            foreach (string w in new[] { word, other })
            {
                site.Get("Manage/EditSensitiveWord.aspx");
                site.PostBack("SaveButton", "CensorWordT", w, "ReplaceWord", "***");
                ManageMemberTests.AssertClosed(site);
            }
            site.Get("Manage/EditSensitiveWord.aspx");
            // Adding an existing word again is refused with the already-exists message rather than
            // overwriting it.
            site.PostBack("SaveButton", "CensorWordT", word, "ReplaceWord", "?");
            Assert.Contains("改敏感词已经存在！", site.Html);
            site.Get("Manage/ManageSensitiveWord.aspx");
            Assert.Contains(word + " 替换为 ***", site.Html);
            // The word itself is the edit key, escaped in the query string; only its replacement
            // changes.
            site.Get("Manage/EditSensitiveWord.aspx?word=" + Uri.EscapeDataString(word));
            site.PostBack("SaveButton", "ReplaceWord", "##");
            ManageMemberTests.AssertClosed(site);
            site.Get("Manage/ManageSensitiveWord.aspx");
            Assert.Contains(word + " 替换为 ##", site.Html);

            // the words this test process holds are read anew
            TunyNet.Caching.WebCache.Remove("Censors");
            User user = ClubTests.NewUser();
            Club club = ClubTests.NewClub(user, ClubSecrecyType.Public);
            int forumID = Forums.Components.Forums.Create(new Forum { ClubID = club.ClubID, SectionName = ClubTests.Unique("版块") });
            // The thread is posted through the component, and its body is filtered on create, so
            // the word becomes the replacement "##".
            ForumThread thread = ForumPosts.CreateThread(new ForumThread { SectionID = forumID, ClubID = club.ClubID, UserID = user.UserID, Author = user.DisplayName, Subject = "s", Body = "说 " + word + " 了" }, user);
            Assert.Equal("说 ## 了", ForumPosts.GetPost(thread.PostID, false).Body);

            // The word list page loaded last is still current; its boxes are keyed by the words
            // themselves.
            site.PostBack("DeleteButton", Selector(site, word), "on", Selector(site, other), "on");
            Assert.DoesNotContain(word, site.Html);
            Assert.DoesNotContain(other, site.Html);
        }

        [Fact]
        public void AreasAreAddedUnderOneAnotherEditedAndDeletedChildFirst()
        {
            // Area IDs are typed in by the administrator, so a random large number gives a fresh
            // pair, with the child one above the root.
            int root = new Random().Next(100000000, 2000000000), child = root + 1;
            string name = ClubTests.Unique("地区");
            Site site = ManageMemberTests.Admin();
            site.Get("Manage/ManageArea.aspx");
            Assert.Contains("href=\"System/EditArea.aspx\"", site.Html);
            site.Get("Manage/System/EditArea.aspx");
            Assert.Contains("上级地区 顶级地区", site.Html);
            site.PostBack("SaveButton", "AreaID", root.ToString(), "AreaName", name, "DisplayOrder", "1");
            ManageMemberTests.AssertClosed(site);
            site.Get("Manage/ManageArea.aspx");
            // Follows the row's add-child link, which carries ParentID, and the form then shows
            // the new area as parent.
            site.Get(Regex.Match(Row(site, name), "href=\"/(Manage/System/EditArea.aspx\\?ParentID=" + root + ")\"").Groups[1].Value);
            Assert.Contains("上级地区 " + name, site.Html);
            // Reusing the root's ID is refused; the next post with the child's ID succeeds.
            site.PostBack("SaveButton", "AreaID", root.ToString(), "AreaName", name + "子", "DisplayOrder", "1");
            ManageMemberTests.AssertShows(site, "这个编号已经有地区了");
            site.PostBack("SaveButton", "AreaID", child.ToString(), "AreaName", name + "子");
            ManageMemberTests.AssertClosed(site);
            site.Get("Manage/System/EditArea.aspx?AreaID=" + child);
            Assert.Contains("value=\"" + name + "子\"", site.Html);
            site.PostBack("SaveButton", "AreaName", name + "区", "DisplayOrder", "2");
            ManageMemberTests.AssertClosed(site);

            site.Get("Manage/ManageArea.aspx");
            // Child rows are indented with two full-width spaces and show ID, name and display
            // order.
            Assert.Contains("　　" + child + " " + name + "区 2", site.Html);
            Assert.True(site.Html.IndexOf(root + " " + name) < site.Html.IndexOf(child + " " + name));
            // Deleting the root while it still has a child leaves it listed; only after the child
            // goes can the root be deleted.
            site.PostBack(ManageMemberTests.RowControl(site, root + " " + name, "DeleteButton"));
            Assert.Contains(root + " " + name, site.Html);
            site.PostBack(ManageMemberTests.RowControl(site, name + "区", "DeleteButton"));
            site.PostBack(ManageMemberTests.RowControl(site, name, "DeleteButton"));
            Assert.DoesNotContain(name, site.Html);
        }

        /// <summary>Saves the settings form with these values; the page shows whether it saved.</summary>
        private static void SaveSettings(Site site, params string[] values)
        {
            // Reloads the form before every save, so each post is made against a fresh settings
            // page.
            site.Get("Manage/SiteSettings.aspx");
            site.PostBack("Save", values);
        }

        [Fact]
        public void SiteSettingsAreSavedShownAndUsedByTheSite()
        {
            string name = ClubTests.Unique("站点");
            Site site = ManageMemberTests.Admin();
            site.Get("Manage/SiteSettings.aspx");
            // Reads the current site name and watermark quality from their inputs so they can be
            // put back.
            string oldName = Regex.Match(site.Html, "value=\"([^\"]*)\" name=\"[^\"]*\\$siteName\"").Groups[1].Value;
            string quality = Regex.Match(site.Html, "value=\"([^\"]*)\" name=\"[^\"]*\\$WatermarkQuality\"").Groups[1].Value;
            try
            {
                SaveSettings(site, "siteName", name, "VerifyCodeOptionSettings", "Anonymous", "emailThrottle", "5");
                ManageMemberTests.AssertShows(site, "设置保存成功");
                site.Get("Manage/SiteSettings.aspx");
                Assert.Contains("value=\"" + name + "\"", site.Html);
                Assert.Contains("<option selected=\"selected\" value=\"Anonymous\">", site.Html);
                Assert.Matches("value=\"5\" name=\"[^\"]*\\$emailThrottle\"", site.Html);
                site.Get("Default.aspx");
                // The new name appears in the home page heading and in the console's page titles.
                Assert.Contains("<h1>" + name + "</h1>", site.Html);
                site.Get("Manage/ManageArea.aspx");
                Assert.Contains("<title>地区管理 - " + name + "后台管理</title>", site.Html);

                foreach (string wrong in new[] { "UserNameMaxLength", "SmtpServerPort" })
                {
                    // Zero for the user-name length or SMTP port, like the non-numeric watermark
                    // quality after it, is rejected with the required-fields error.
                    SaveSettings(site, "siteName", name + "x", wrong, "0");
                    ManageMemberTests.AssertShows(site, "发生错误，请检查是否所有必填项目（文本框旁边带有*的）都已经正确填写");
                }
                SaveSettings(site, "siteName", name + "x", "WatermarkQuality", "x");
                ManageMemberTests.AssertShows(site, "发生错误，请检查是否所有必填项目（文本框旁边带有*的）都已经正确填写");
                // Posts again from the error page without reloading, restoring the quality so that
                // this save succeeds.
                site.PostBack("Save", "siteName", name, "WatermarkQuality", quality);
                ManageMemberTests.AssertShows(site, "设置保存成功");
                // Requiring SMTP login with an empty user name is refused, and the home page keeps
                // the last saved name.
                SaveSettings(site, "siteName", name + "x", "smtpServerRequiredLogin", "True", "smtpServerUserName", "");
                ManageMemberTests.AssertShows(site, "请填写 SMTP 用户名");
                site.Get("Default.aspx");
                Assert.Contains("<h1>" + name + "</h1>", site.Html);
            }
            finally
            {
                // Restores the old name, while verification and throttle go back to fixed values
                // rather than values read before.
                SaveSettings(site, "siteName", oldName, "VerifyCodeOptionSettings", "Enabled", "emailThrottle", "-1");
            }
        }

        [Fact]
        public void PasswordsAreStoredEncryptedInEitherEncryptedFormatAndMembersSignInWithThem()
        {
            // the users are made first: this process reads the settings (and holds them) as it makes them
            User[] users = { ClubTests.NewUser(), ClubTests.NewUser() };
            Site site = ManageMemberTests.Admin();
            try
            {
                foreach (UserPasswordFormat format in new[] { UserPasswordFormat.EncryptedFromMembership, UserPasswordFormat.EncryptedFromSpaceBuilder })
                {
                    SaveSettings(site, "UserPasswordFormat", format.ToString());
                    // The two encrypted formats' enum values must be 2 and 3 for this index to
                    // stay within the two users.
                    User user = users[(int)format - 2];
                    site.Get("Manage/ResetPassword.aspx?UserID=" + user.UserID);
                    site.PostBack("ChangePasswordButton", "NewPassword1", "newsecret", "NewPassword2", "newsecret");
                    ManageMemberTests.AssertClosed(site);

                    User stored = Users.GetUser(user.UserID, false);
                    Assert.Equal(format, stored.PasswordFormat);
                    // The stored password differs from the plain text; signing in with the new one
                    // sets the .SpaceBuilder cookie, while the earlier one no longer does.
                    Assert.DoesNotContain("newsecret", stored.Password);
                    Site member = new Site();
                    member.SignIn(user.UserName, "newsecret");
                    Assert.NotNull(member.Cookie(".SpaceBuilder"));
                    member = new Site();
                    member.SignIn(user.UserName, "secret");
                    Assert.Null(member.Cookie(".SpaceBuilder"));
                }
            }
            finally
            {
                // Puts the password format back to the hashed one whatever happened above.
                SaveSettings(site, "UserPasswordFormat", "HashedFromMembership");
            }
        }

        [Fact]
        public void PagesOpenFromTheMenusAndTheSiteMapLinksEveryConsolePage()
        {
            Site site = ManageMemberTests.Admin();
            site.Get("Manage/Default.aspx");
            Assert.Contains("href=\"/Manage/ManageAdvertisings.aspx\"", site.Html);
            Assert.Contains("href=\"/Manage/SiteSettings.aspx\"", site.Html);
            site.Get("Manage/ManageAdvertisings.aspx");
            // navSubCurrent marks the open page in the submenu, whose links to the site-link pages
            // are checked next.
            Assert.Contains("class=\"navSubCurrent\" href=\"/Manage/ManageAdvertisings.aspx\"", site.Html);
            foreach (string page in new[] { "SiteLinkList", "SiteLinkCategoryList" })
                Assert.Contains("href=\"/Manage/" + page + ".aspx\"", site.Html);
            site.Get("Manage/SiteSettings.aspx");
            foreach (string page in new[] { "ManageArea", "ManageEmoticons", "ManageSensitiveWord", "RebuildIndex", "TasksReport", "VersionReport", "SiteMap" })
                Assert.Contains("href=\"/Manage/" + page + ".aspx\"", site.Html);

            site.Get("Manage/SiteMap.aspx");
            // Only links after the section label are counted: 39 console links, each a plain aspx
            // path with at most one numeric query parameter.
            string map = site.Html.Substring(site.Html.IndexOf("消息："));
            Assert.Equal(39, Regex.Matches(map, "<a id=\"[^\"]*\" href=\"/Manage/[A-Za-z/]+\\.aspx(\\?[A-Za-z]+=[0-9]+)?\">").Count);
            Assert.Contains("href=\"/Manage/ManagePointItems.aspx?PointCategory=1\">积分规则", map);
            Assert.Contains("href=\"/Manage/ManageSensitiveWord.aspx\">敏感词", map);
        }

        [Fact]
        public void TheTasksReportListsTheScheduledTasksWithTheirLastRunAndTheVersionReportTheLicenceError()
        {
            Site site = ManageMemberTests.Admin();
            // Polls up to 40 times, a second apart, until the SiteMap task row no longer contains
            // "0001"; the checks below then require a start date in the current year.
            for (int i = 0; i < 40; i++)
            {
                site.Get("Manage/TasksReport.aspx");
                if (!Row(site, "任务 SiteMap").Contains("0001"))
                    break;
                Thread.Sleep(1000);
            }
            Assert.Contains("Thread #1 任务列表", site.Html);
            // Tags are stripped so a label and its value, in separate cells, read as one string.
            Assert.Contains("间隔（分钟） 0", Regex.Replace(site.Html, "<[^>]*>", ""));
            string task = Row(site, "任务 SiteMap");
            Assert.Matches("类型 SpaceBuilder.Components.SiteMapTask, SpaceBuilder 启用 True 最近开始 \\d+/\\d+/" + DateTime.Now.Year, task);

            site.Get("Manage/VersionReport.aspx");
            // The version page shows an SBException that mentions the license.
            Assert.Contains("SpaceBuilder.Components.SBException", site.Html);
            Assert.Contains("License", site.Html);
        }

        [Fact]
        public void AMemberWithoutTheAdministratorsRightsIsRefusedEverySitePage()
        {
            Site member = new Site();
            // The ordinary "member" account is refused each listed page with the SBException text.
            member.SignIn("member", "member888");
            foreach (string page in new[] { "ManageAdvertisings.aspx", "EditAdvertising.aspx?AdvertisingID=0", "SiteLinkList.aspx", "SiteLink.aspx?keyID=0",
                "SiteLinkCategoryList.aspx", "SiteLinkCategory.aspx?keyID=0", "ManageEmoticons.aspx", "EditEmoticon.aspx", "ManageSensitiveWord.aspx",
                "EditSensitiveWord.aspx", "ManageArea.aspx", "System/EditArea.aspx", "SiteSettings.aspx", "SiteMap.aspx", "TasksReport.aspx", "VersionReport.aspx" })
            {
                member.Get("Manage/" + page);
                Assert.Contains("SpaceBuilder.Components.SBException", member.Html);
            }
        }
    }
}
