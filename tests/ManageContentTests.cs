/*
 * Drives the administration console over HTTP as the seeded administrator, covering news and news
 * categories, commendation types and commended items and members, forum groups and sections, and
 * club and event categories. Each test moves one Site through Get, PostBack and PostBackEvent
 * calls, so every step acts on the page the previous step left. Rows and Control turn the rendered
 * HTML into row text and postback names that later steps assert on or post back. Some records are
 * created or read directly through the component APIs so that the console's effect can be checked
 * against stored data as well as the HTML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Events.Components;

namespace SpaceBuilder.Tests
{
    /// <summary>The console's news, commendation, forum and category jobs (009 Manage controls, part 2) over HTTP, as the seeded administrator.</summary>
    public class ManageContentTests : ComponentTest
    {
        /// <summary>The numbers and names of the list's rows, "sort order name" each, indented by depth.</summary>
        internal static List<string> Rows(Site site)
        {
            return Regex.Matches(site.Html, "<p>((?:　)*)(?:(\\d+) )?(?:<a[^>]*>)?([^<\\n]+)").Cast<Match>()
                .Select(m => m.Groups[1].Value + (m.Groups[2].Success ? m.Groups[2].Value + " " : "") + m.Groups[3].Value.Trim()).ToList();
        }

        /// <summary>A new public event that the seeded member starts.</summary>
        internal static EventThread NewEvent(string name, int categoryID, EventStatus status)
        {
            // The sponsor is always the user named "member", whatever the caller is doing.
            User sponsor = Users.FindUserByUsername("member");
            // The times are relative to now: sign-up closes in six days, and the event starts in
            // seven and ends in eight.
            EventThread eventThread = new EventThread
            {
                UserID = sponsor.UserID, Sponsor = sponsor.DisplayName, EventName = name, CategoryID = categoryID, Status = status,
                StartTime = DateTime.Now.AddDays(7), EndTime = DateTime.Now.AddDays(8), SignEndTime = DateTime.Now.AddDays(6)
            };
            eventThread.ThreadPost.Body = "聚会";
            // The result of CreateEventThread is returned, not the local object, so callers get
            // whatever the component hands back.
            return Events.Components.Events.CreateEventThread(eventThread);
        }

        /// <summary>The postback name (after its first $) of the row's control, in the row that holds the text.</summary>
        internal static string Control(Site site, string text, string id)
        {
            // Splitting at "<p>" or "<div id=" gives one piece per row, and the first piece
            // holding the text wins. If no piece holds it, First throws.
            string row = Regex.Split(site.Html, "<p>|<div id=").First(r => r.Contains(text));
            // The quotes are HTML-encoded as &#39;. The capture runs from just after the first $
            // through the id. For example, __doPostBack(&#39;ctl00$Main$Rep$ctl03$EditButton&#39;)
            // with id EditButton gives "Main$Rep$ctl03$EditButton". If nothing matches, the result
            // is an empty string.
            return Regex.Match(row, "__doPostBack\\(&#39;[^$&]*\\$([^&]*\\$" + id + ")&#39;").Groups[1].Value;
        }

        [Fact]
        public void NewsCategoryIsAddedAndNewsPublishedInItEditedAndListed()
        {
            string category = ClubTests.Unique("类别"), subject = ClubTests.Unique("资讯");
            Site site = ManageMemberTests.Admin();
            site.Get("Manage/ManageNews.aspx");
            site.Get("Manage/EditNewsCategory.aspx?CategoryID=0");
            Assert.Contains("添加资讯类别", site.Html);
            site.PostBack("SaveButton", "SectionName", category, "SectionDescription", "站内动态", "SortOrder", "2");
            Assert.EndsWith("/Manage/ManageNewsCategory.aspx", site.Url.AbsolutePath);
            Assert.Contains(category + " 站内动态", site.Html);
            // The category's ID is read from the edit link that follows its name and description
            // in the list.
            string categoryID = Regex.Match(site.Html, category + " 站内动态\\s*<a href='/Manage/EditNewsCategory.aspx\\?CategoryID=(\\d+)'").Groups[1].Value;
            // a blank order keeps the stored one
            site.Get("Manage/EditNewsCategory.aspx?CategoryID=" + categoryID);
            site.PostBack("SaveButton", "SortOrder", "");
            Assert.EndsWith("/Manage/ManageNewsCategory.aspx", site.Url.AbsolutePath);
            // The category is read back through Forums.GetForum, so the stored sort order of 2 is
            // checked outside the page.
            Assert.Equal(2, Forums.Components.Forums.GetForum(int.Parse(categoryID), false).SortOrder);

            site.Get("Manage/EditNews.aspx?NewsID=0");
            Assert.Contains("发布站点资讯", site.Html);
            // A body of only spaces must be refused with the fill-in message, not saved.
            site.PostBack("SaveButton", "Subject", subject, "SiteNewsCategoryDropDownList", categoryID, "Body", "   ");
            ManageMemberTests.AssertShows(site, "请填写内容");
            site.PostBack("SaveButton", "Subject", subject, "SiteNewsCategoryDropDownList", categoryID, "Body", "<p>开放日</p>");
            Assert.EndsWith("/Manage/ManageNews.aspx", site.Url.AbsolutePath);
            Assert.Contains(subject, site.Html);

            // RowControl picks the edit button in the row that holds the new subject.
            site.PostBack(ManageMemberTests.RowControl(site, subject, "EditButton"));
            Assert.Contains("修改站点资讯", site.Html);
            Assert.Contains("value=\"" + subject + "\"", site.Html);
            // The stored HTML body comes back HTML-encoded inside the editor's textarea.
            Assert.Contains("&lt;p&gt;开放日&lt;/p&gt;</textarea>", site.Html);
            site.PostBack("SaveButton", "Subject", subject + "改");
            Assert.Contains(subject + "改", site.Html);
            // A fresh Site with no login sees the edited subject in the public list for that
            // category.
            Assert.Contains(subject + "改", new Site().Get("News/ListNews.aspx?CategoryID=" + categoryID));

            site.PostBack("SearchButton", "SiteNewsSubject", subject, "SiteNewsCategoryDropDownList", categoryID);
            Assert.Contains(subject + "改", site.Html);
            // Posting "on" for the row's checkbox selects it for the batch delete. Because the
            // edited subject starts with the original, the check also covers the edited title.
            site.PostBack("BatchDeleteButton", ManageMemberTests.RowControl(site, subject, "Selector"), "on");
            Assert.DoesNotContain(subject, site.Html);
        }

        [Fact]
        public void CommendationTypesAreCreatedAndAnItemAndAMemberCommendedOrderedAndWithdrawn()
        {
            // Next excludes its upper bound, so the item type ID is at most 999998 and the member
            // type ID, one higher, is at most 999999.
            int itemTypeID = new Random().Next(100000, 999999), userTypeID = itemTypeID + 1;
            string itemTypeName = ClubTests.Unique("推荐圈子"), userTypeName = ClubTests.Unique("推荐会员");
            Site site = ManageMemberTests.Admin();
            site.Get("Manage/ManageCommendedItemTypes.aspx");
            Assert.Contains("href=\"/Manage/CommendedItemTypeEditor.aspx\"", site.Html);
            site.Get("Manage/CommendedItemTypeEditor.aspx");
            site.PostBack("SaveButton", "TypeID", itemTypeID.ToString(), "TypeName", itemTypeName, "CommendType", ((int)CommendType.Club).ToString(), "TypeDescription", "首页");
            ManageMemberTests.AssertClosed(site);
            site.Get("Manage/CommendedItemTypeEditor.aspx");
            // Reusing the same TypeID must be refused, even with a different name and kind.
            site.PostBack("SaveButton", "TypeID", itemTypeID.ToString(), "TypeName", "重复", "CommendType", "1");
            ManageMemberTests.AssertShows(site, "此类别ID已经存在，请填写其他数字");
            site.Get("Manage/ManageCommendedUserTypes.aspx");
            site.Get("Manage/CommendedUserTypeEditor.aspx");
            site.PostBack("SaveButton", "TypeID", userTypeID.ToString(), "TypeName", userTypeName, "TypeDescription", "活跃");
            ManageMemberTests.AssertClosed(site);
            site.Get("Manage/ManageCommendedUserTypes.aspx");
            Assert.Contains(userTypeID + " " + userTypeName + " 活跃", site.Html);
            site.Get("Manage/ManageCommendedItemTypes.aspx");
            // An item type's row shows "ID name description", then its kind on the next line.
            Assert.Contains(itemTypeID + " " + itemTypeName + " 首页\n圈子", site.Html);

            User member = ClubTests.NewUser();
            Club club = ClubTests.NewClub(member, ClubSecrecyType.Public);
            // the club's page offers the site's commend dialog; a category taken is offered no more
            site.Get("Clubs/Default.aspx?DomainName=" + club.DomainName);
            // The dialog link is HTML-decoded because the href carries &amp; between query
            // parameters.
            string commend = WebUtility.HtmlDecode(Regex.Match(site.Html, "href=\"([^\"]*/Utility/CommendedItemEditor.aspx[^\"]*)\"").Groups[1].Value);
            site.Get(commend);
            site.PostBack("CommendButton", "CommendTypesDropDownList", itemTypeID.ToString());
            ManageMemberTests.AssertClosed(site);
            site.Get(commend);
            Assert.Contains(itemTypeName + "</span>", site.Html);
            // Once used, the type appears only as text and no longer as an option value in the
            // dropdown.
            Assert.DoesNotContain("value=\"" + itemTypeID + "\"", site.Html);
            // Single asserts that the club has exactly one commendation so far, the one made
            // through the dialog.
            CommendedItem item = CommendedItems.GetCommendedItems(new CommendedItemQuery { CommendType = CommendType.Club, ItemID = club.ClubID, IgnorePaging = true, PageSize = 99 }).Records.Single();
            // A second commendation of the same club is created directly with sort order 1, so the
            // list has two rows to order.
            CommendedItem second = new CommendedItem { CommendType = CommendType.Club, TypeID = itemTypeID, ItemID = club.ClubID, ItemName = club.ClubName + "二", SortOrder = 1 };
            CommendedItems.CreateCommendedItem(second);
            CommendedUser user = new CommendedUser { TypeID = userTypeID, UserID = member.UserID };
            CommendedUsers.CreateCommendedUser(user);

            site.Get("Manage/CommendedItemEditor.aspx?CommendID=" + item.CommendID);
            Assert.Contains(club.ClubName + " 类别 " + itemTypeName, site.Html);
            site.PostBack("SaveButton", "SortOrder", "5");
            ManageMemberTests.AssertClosed(site);
            site.Get("Manage/CommendedUserEditor.aspx?CommendID=" + user.CommendID);
            site.PostBack("SaveButton", "SortOrder", "7");
            site.Get("Manage/ManageCommendedItems.aspx");
            // Changing the type dropdown posts back and filters the list to this test's type.
            site.PostBackEvent("CommendedItemTypeDropDownList", "", "CommendedItemTypeDropDownList", itemTypeID.ToString());
            // The order 5 row comes before the order 1 row, so this list shows a higher order
            // first.
            Assert.Equal(new[] { "5 " + club.ClubName, "1 " + club.ClubName + "二" }, Rows(site).Where(r => r.Contains(club.ClubName)));
            Assert.Contains("href=\"" + ClubUrls.Instance().ClubDomainHome(club.ClubID) + "\" target=\"_blank\">" + club.ClubName + "<", site.Html);
            // The text "5 " finds the row of the commendation whose order was set to 5 above.
            site.PostBack(ManageMemberTests.RowControl(site, "5 ", "DeleteButton"));
            Assert.Equal(new[] { "1 " + club.ClubName + "二" }, Rows(site).Where(r => r.Contains(club.ClubName)));
            site.Get("Manage/ManageCommendedUsers.aspx");
            // The member row is found by the type name followed by a newline, and Single asserts
            // that there is only one such row.
            string row = Regex.Split(site.Html, "<p>").Single(r => r.Contains(userTypeName + "\n"));
            // The member row starts with the order of 7 saved above.
            Assert.StartsWith("7 ", row);
            Assert.Contains(">会员</a>", row);
            site.PostBack(ManageMemberTests.RowControl(site, userTypeName + "\n", "DeleteButton"));
            Assert.DoesNotContain(userTypeName + "\n", site.Html);
            Assert.Null(CommendedUsers.GetCommendedUser(user.CommendID));

            site.Get("Manage/ManageCommendedItemTypes.aspx");
            site.PostBack(ManageMemberTests.RowControl(site, itemTypeName, "DeleteButton"));
            Assert.DoesNotContain(itemTypeName, site.Html);
            // Deleting the item type also removes the commendation that was created directly under
            // it.
            Assert.Null(CommendedItems.GetCommendedItem(second.CommendID));
        }

        [Fact]
        public void ForumGroupIsCreatedForAClubAndItsSectionsAddedEditedOrderedAndDeleted()
        {
            string group = ClubTests.Unique("版块组"), domain = ClubTests.Unique("g"), first = ClubTests.Unique("版块"), second = ClubTests.Unique("版块");
            // An existing club supplies a domain name that is already taken.
            Club taken = ClubTests.NewClub(ClubTests.NewUser(), ClubSecrecyType.Public);
            Site site = ManageMemberTests.Admin();
            site.Get("Manage/ManageForumSections.aspx");
            site.Get("Manage/AddForumGroup.aspx");
            // The domain field only appears once the club group type is chosen through the
            // dropdown's postback.
            Assert.DoesNotContain("DomainName", site.Html);
            site.PostBackEvent("GroupTypeDropDownList", "", "GroupTypeDropDownList", ((int)ForumGroupOption.ClubForumSectionGroup).ToString());
            // The upper-cased domain must still be reported as taken.
            site.PostBack("CheckDomainNameButton", "DomainName", taken.DomainName.ToUpper());
            ManageMemberTests.AssertShows(site, "抱歉，您填写的圈子个性网址已经存在，请用其他名称");
            // A club group with a blank domain is refused with a script alert.
            site.PostBack("SaveButton", "ForumGroupName", group, "DomainName", "", "SortOrder", "3", "ClubStatusSet", "1");
            Assert.Contains("alert('缺少版块组域名(DomainName)", site.Html);
            site.PostBack("SaveButton", "ForumGroupName", group, "DomainName", domain, "Brief", "简介", "SortOrder", "3", "ClubStatusSet", "1");
            ManageMemberTests.AssertShows(site, "创建版块组成功");
            // The group is looked up as a club by its domain, and its ForumGroupOption must match
            // the chosen type.
            Club club = Clubs.Components.Clubs.GetClub(domain);
            Assert.Equal(ForumGroupOption.ClubForumSectionGroup, club.ForumGroupOption);

            site.Get("Manage/ManageForumSections.aspx");
            Assert.Contains("3 " + group, Rows(site));
            site.PostBack(Control(site, group, "AddButton"));
            // The group's add button leads to AddForumSection with the club's ID as ForumGroupID.
            Assert.EndsWith("/Manage/AddForumSection.aspx?ForumGroupID=" + club.ClubID, site.Url.PathAndQuery);
            site.PostBack("SaveButton", "ForumSectionName", first, "ForumSectionDiscription", "说明", "SortOrder", "5", "ForumSectionOwner", "admin");
            Assert.Contains("5 " + first, Rows(site));
            // The owner "admin" is shown by the display name 管理员, next to the description.
            Assert.Contains(first + "\n管理员 说明", site.Html);
            site.PostBack(Control(site, group, "AddButton"));
            site.PostBack("SaveButton", "ForumSectionName", second, "SortOrder", "8");
            // a blank order keeps the stored one; the RSS choice is kept
            site.PostBack(Control(site, second, "EditButton"));
            // The section's ID is read from the editor's query string so that stored data can be
            // checked.
            int secondID = int.Parse(Regex.Match(site.Url.Query, "ForumID=(\\d+)").Groups[1].Value);
            site.PostBack("SaveButton", "SortOrder", "", "IsAllowRss", "True");
            // A blank order is saved alongside the RSS choice, and the stored forum must have RSS
            // enabled.
            Assert.True(Forums.Components.Forums.GetForum(secondID, false).EnableRSS);
            site.PostBack(Control(site, first, "EditButton"));
            Assert.Contains("value=\"" + first + "\"", site.Html);
            site.PostBack("SaveButton", "ForumSectionName", first + "改", "SortOrder", "9");
            // An add button in a section's row goes to the child-section page with ParentID set.
            site.PostBack(Control(site, second, "AddButton"));
            Assert.Contains("/Manage/AddChildForumSection.aspx?ParentID=", site.Url.PathAndQuery);
            site.PostBack("SaveButton", "ForumSectionName", "子" + second, "SortOrder", "1");
            List<string> rows = Rows(site);
            int at = rows.IndexOf("3 " + group);
            // Under the group come the order 8 section, then its child indented by two ideographic
            // spaces, then the order 9 section.
            Assert.Equal(new[] { "8 " + second, "　　1 子" + second, "9 " + first + "改" }, rows.Skip(at + 1).Take(3));

            // The row text includes the order, so "9 " plus the name picks that section's delete
            // button.
            site.PostBack(Control(site, "9 " + first, "DeleteButton"));
            Assert.DoesNotContain(first, site.Html);
            site.PostBack(Control(site, group, "EditButton"));
            Assert.Contains("value=\"" + group + "\"", site.Html);
            site.PostBack("SaveButton", "ForumGroupName", group + "改");
            ManageMemberTests.AssertShows(site, "版块组修改成功");
            site.Get("Manage/ManageForumSections.aspx");
            site.PostBack(Control(site, group + "改", "DeleteButton"));
            Assert.DoesNotContain(group, site.Html);
            // Deleting the group also removes its club record.
            Assert.Null(Clubs.Components.Clubs.GetClub(club.ClubID, false));
        }

        [Theory]
        [InlineData("Club")]
        [InlineData("Event")]
        public void CategoriesAreAddedAsRootAndChildEditedAndDeletedUnlessInUse(string kind)
        {
            string root = ClubTests.Unique("根类别"), child = ClubTests.Unique("子类别");
            Site site = ManageMemberTests.Admin();
            // Page names are built from kind, so the same steps run against the Club and the Event
            // category pages.
            site.Get("Manage/Manage" + kind + "Categories.aspx");
            Assert.Contains("href=\"/Manage/Edit" + kind + "Category.aspx\"", site.Html);
            site.Get("Manage/Edit" + kind + "Category.aspx");
            // Without a ParentID, the editor has no parent label.
            Assert.DoesNotContain("上级类别", site.Html);
            site.PostBack("SaveButton", "CategoryName", root);
            ManageMemberTests.AssertClosed(site);
            site.Get("Manage/Manage" + kind + "Categories.aspx");
            // Singleline lets ".*?" cross lines, taking the first edit link after the root's name.
            string rootID = Regex.Match(site.Html, ">" + root + "</a>.*?Edit" + kind + "Category.aspx\\?CategoryID=(\\d+)", RegexOptions.Singleline).Groups[1].Value;
            site.Get("Manage/Edit" + kind + "Category.aspx?ParentID=" + rootID);
            Assert.Contains("上级类别 " + root, site.Html);
            site.PostBack("SaveButton", "CategoryName", child);
            site.Get("Manage/Edit" + kind + "Category.aspx?CategoryID=" + rootID);
            Assert.Contains("value=\"" + root + "\"", site.Html);
            site.PostBack("SaveButton", "CategoryName", root + "改");
            site.Get("Manage/Manage" + kind + "Categories.aspx");
            List<string> rows = Rows(site);
            // Category rows have no number: the child follows the root, indented by two
            // ideographic spaces.
            Assert.Equal(new[] { root + "改", "　　" + child }, rows.Skip(rows.IndexOf(root + "改")).Take(2));

            site.PostBack(Control(site, child, "DeleteButton"));
            Assert.DoesNotContain(child, site.Html);
            // A club or an event placed in the root puts the category in use.
            if (kind == "Club")
                ClubTests.NewClub(ClubTests.NewUser(), ClubSecrecyType.Public, int.Parse(rootID));
            else
                NewEvent(ClubTests.Unique("活动"), int.Parse(rootID), EventStatus.Published);
            site.PostBack(Control(site, root + "改", "DeleteButton"));
            // Deleting an in-use category is refused with an alert, and the row stays in the list.
            Assert.Contains("alert('您必须删除该类别下的所有" + (kind == "Club" ? "圈子" : "活动") + "才能删除此类别！')", site.Html);
            Assert.Contains(root + "改", Rows(site));
        }
    }
}
