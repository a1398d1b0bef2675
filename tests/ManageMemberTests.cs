/*
 * Tests the console's member pages over HTTP through a Site session, mostly signed in as the
 * seeded administrator. Pages are requested, form fields are posted back, and the resulting HTML,
 * status and cookies are checked alongside the stored users. The tests cover searches, paging,
 * bans, password resets, roles, points, user deletion with reassignment, ranks, rank types and
 * point items. They end with refusals for a plain member and redirects for a visitor. The helpers
 * read pages with regular expressions, so they depend on the markup the pages render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;
using SpaceBuilder.Components;
using SpaceBuilder.PrivateMessages.Components;

namespace SpaceBuilder.Tests
{
    /// <summary>The console's member jobs (009 Manage controls) over HTTP, as the seeded administrator.</summary>
    public class ManageMemberTests : ComponentTest
    {
        /// <summary>
        /// Returns a session already signed in as the seeded administrator account; other test
        /// classes use it too.
        /// </summary>
        internal static Site Admin()
        {
            Site site = new Site();
            site.SignIn("admin", "admin888");
            return site;
        }

        /// <summary>A dialog page that saved closes its window.</summary>
        internal static void AssertClosed(Site site)
        {
            Assert.Contains("window.close()", site.Html);
        }

        /// <summary>The status message or validator text shown (not hidden) on the page.</summary>
        internal static void AssertShows(Site site, string message)
        {
            // The message must follow either a StatusMessage element's opening tag, with optional
            // whitespace, or a red inline style as validators render it. The message is escaped so
            // it matches literally.
            Assert.Matches("(StatusMessage [A-Za-z]+\">\\s*|style=\"color:Red;\">)" + Regex.Escape(message), site.Html);
        }

        /// <summary>The end of the name of the row's control, in the row that holds the text.</summary>
        internal static string RowControl(Site site, string text, string id)
        {
            // Cuts the page at each <p> or <div id= and takes the first piece that contains the
            // text. In that piece, the control name (for example ctl03$DeleteButton) is the part
            // followed by an encoded or plain quote.
            string row = Regex.Split(site.Html, "<p>|<div id=").First(r => r.Contains(text));
            return Regex.Match(row, "(ctl\\d+\\$" + id + ")(&#39;|\")").Groups[1].Value;
        }

        private static List<string> Names(Site site)
        {
            // Collects, in page order, the text of each element whose id contains _UserName_
            // followed by a number, which gives the user names shown in the member list.
            return Regex.Matches(site.Html, "_UserName_\\d+\"[^>]*>([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        [Fact]
        public void MembersAreFoundByNameEmailAndStatusSortedAndPaged()
        {
            // Creates twenty-six users sharing a prefix, with two-digit indexes 00 to 25, so the
            // results fill one page of 25 and a second page of one. The eighth user, index 07, is
            // then banned.
            string prefix = ClubTests.Unique("s");
            List<User> users = Enumerable.Range(0, 26).Select(i => Users.Create(new User { UserName = prefix + i.ToString("00"), Password = "secret", Email = prefix + i.ToString("00") + "@test" })).ToList();
            PersonUser banned = (PersonUser)Users.GetUser(users[7].UserID, false);
            banned.AccountStatus = UserAccountStatus.Banned;
            Users.UpdateUser(banned);

            Site site = Admin();
            site.Get("Manage/ManagePersonUsers.aspx");
            // Searching by the prefix with SortBy 2 ascending lists 00 to 24 on the first page,
            // and the pager's page 1 holds only 25.
            site.PostBack("SearchButton", "UserName", prefix, "SortBy", "2", "SortOrder", "Ascending");
            Assert.Equal(Enumerable.Range(0, 25).Select(i => prefix + i.ToString("00")), Names(site));
            site.PostBackEvent("Pager", "1");
            Assert.Equal(new[] { prefix + "25" }, Names(site));

            // The same search through the query string with SortOrder=1 starts with 25, which is
            // the reverse order.
            site.Get("Manage/ManagePersonUsers.aspx?UserName=" + prefix + "&SortBy=2&SortOrder=1");
            Assert.Equal(prefix + "25", Names(site).First());
            site.Get("Manage/ManagePersonUsers.aspx");
            // The e-mail search matches an upper-cased part of an address, so it is neither
            // case-sensitive nor limited to whole addresses.
            site.PostBack("SearchButton", "Email", prefix.ToUpper() + "03@");
            Assert.Equal(new[] { prefix + "03" }, Names(site));
            // Email is sent empty, so only the prefix and AccountStatus 4 filter. That leaves the
            // banned user 07, whose status text is shown.
            site.PostBack("SearchButton", "UserName", prefix, "Email", "", "AccountStatus", "4");
            Assert.Equal(new[] { prefix + "07" }, Names(site));
            Assert.Contains("封禁", site.Html);
        }

        [Fact]
        public void MemberIsBannedAndHiddenThroughTheEditForm()
        {
            User user = ClubTests.NewUser();
            Site site = Admin();
            site.Get("Manage/EditPersonUser.aspx?UserID=" + user.UserID);
            Assert.Contains(user.UserName, site.Html);
            // The ban fields appear only after AccountStatus is changed to 4 through its postback
            // event. Save then sends a ban period of 7, reason 1 and hiding from the member list.
            Assert.DoesNotContain("UserBanPeriod", site.Html);
            site.PostBackEvent("AccountStatus", "", "AccountStatus", "4");
            site.PostBack("Save", "UserBanPeriod", "7", "userBanReason", "1", "YesNoRadioButtonForHide", "False");
            AssertClosed(site);

            PersonUser edited = (PersonUser)Users.GetUser(user.UserID, false);
            Assert.Equal(UserAccountStatus.Banned, edited.AccountStatus);
            Assert.Equal(UserBanReason.Spam, edited.BanReason);
            // Reason 1 is stored as Spam, and the ban ends about seven days from now, within a
            // tenth of a day either way.
            Assert.InRange(edited.BannedUntil, DateTime.Now.AddDays(6.9), DateTime.Now.AddDays(7.1));
            Assert.False(edited.EnableDisplayInMemberList);
            site.Get("Manage/EditPersonUser.aspx?UserID=" + user.UserID);
            Assert.Contains("<option selected=\"selected\" value=\"4\">封禁</option>", site.Html);
            Assert.Contains("<option selected=\"selected\" value=\"7\">1周</option>", site.Html);
            Assert.Contains("<option selected=\"selected\" value=\"1\">发布垃圾广告</option>", site.Html);

            // A banned member who signs in gets no .SpaceBuilder cookie.
            Site member = new Site();
            member.SignIn(user.UserName, "secret");
            Assert.Null(member.Cookie(".SpaceBuilder"));
        }

        [Fact]
        public void PasswordIsResetAndTheMemberSignsInWithTheNewOne()
        {
            User user = ClubTests.NewUser();
            Site site = Admin();
            site.Get("Manage/ResetPassword.aspx?UserID=" + user.UserID);
            Assert.Contains(user.UserName, site.Html);
            // Each invalid pair is rejected with its own message: fewer than six characters, two
            // entries that differ, and a space in the password. Only the valid pair closes the
            // dialog.
            site.PostBack("ChangePasswordButton", "NewPassword1", "abc", "NewPassword2", "abc");
            AssertShows(site, "密码不能少于6个字符");
            site.PostBack("ChangePasswordButton", "NewPassword1", "newsecret", "NewPassword2", "other1");
            AssertShows(site, "密码两次输入不匹配!");
            site.PostBack("ChangePasswordButton", "NewPassword1", "new secret", "NewPassword2", "new secret");
            AssertShows(site, "密码包含非法字符");
            site.PostBack("ChangePasswordButton", "NewPassword1", "newsecret", "NewPassword2", "newsecret");
            AssertClosed(site);

            // The new password yields the sign-in cookie, and the old one no longer does.
            Site member = new Site();
            member.SignIn(user.UserName, "newsecret");
            Assert.NotNull(member.Cookie(".SpaceBuilder"));
            Site old = new Site();
            old.SignIn(user.UserName, "secret");
            Assert.Null(old.Cookie(".SpaceBuilder"));
        }

        [Fact]
        public void RolesAreSetThroughTheDualListAndOpenTheirPagesOnly()
        {
            User user = ClubTests.NewUser();
            Site site = Admin();
            site.Get("Manage/UserRolesEditor.aspx?UserID=" + user.UserID);
            // AddButton moves the role from the dual list's left side to its right, but only
            // SaveButton stores it. The reloaded editor must list the role on the right.
            site.PostBack("AddButton", "UserRolesDualList$Left", "MemberAdministrator");
            site.PostBack("SaveButton");
            AssertClosed(site);
            site.Get("Manage/UserRolesEditor.aspx?UserID=" + user.UserID);
            Assert.Matches("UserRolesDualList\\$Right\"[^>]*>\\s*<option value=\"MemberAdministrator\">会员管理员", site.Html);
            int roleID = Roles.GetRoles().Single(r => r.RoleName == "MemberAdministrator").RoleID;
            // The member list filtered by the role's ID shows this user.
            site.Get("Manage/ManagePersonUsers.aspx?UserName=" + user.UserName + "&RoleID=" + roleID);
            Assert.Equal(new[] { user.UserName }, Names(site));

            Site staff = new Site();
            staff.SignIn(user.UserName, "secret");
            // A member administrator can open the member and trade pages but is refused the
            // message and point-item pages.
            foreach (string page in new[] { "ManagePersonUsers.aspx", "EditPersonUser.aspx?UserID=2", "ManageTradeRecords.aspx" })
            {
                staff.Get("Manage/" + page);
                Assert.Equal(HttpStatusCode.OK, staff.Status);
            }
            foreach (string page in new[] { "MessageInbox.aspx", "SendMessage.aspx?ToUserName=member", "ManagePointItems.aspx" })
            {
                staff.Get("Manage/" + page);
                Assert.Contains("SBException", staff.Html);
            }

            // A blog administrator gets the reverse for these two pages: point items open, and the
            // member list is refused.
            User blogger = ClubTests.NewUser();
            Roles.AddUserToRoles(blogger.UserID, new[] { Roles.BlogAdministrator });
            Site blogs = new Site();
            blogs.SignIn(blogger.UserName, "secret");
            blogs.Get("Manage/ManagePointItems.aspx");
            Assert.Equal(HttpStatusCode.OK, blogs.Status);
            blogs.Get("Manage/ManagePersonUsers.aspx");
            Assert.Contains("SBException", blogs.Html);
        }

        [Fact]
        public void PointsAreAwardedAndDeductedAndTheRankFollows()
        {
            User user = ClubTests.NewUser();
            Site site = Admin();
            site.Get("Manage/AwardOrPunishPoint.aspx?UserID=" + user.UserID);
            // Awarding 150 basic and 3 credit points puts the member at rank 2, which the member
            // list shows.
            site.PostBack("SaveButton", "BasicPoint", "150", "CreditPoint", "3");
            AssertClosed(site);
            UserStatistics statistics = Users.GetUser(user.UserID, false).Statistics;
            Assert.Equal(150f, statistics.BasicPoints);
            Assert.Equal(3f, statistics.CreditPoints);
            Assert.Equal(2, statistics.Rank);
            site.Get("Manage/ManagePersonUsers.aspx?UserName=" + user.UserName);
            Assert.Contains("2级", site.Html);
            // the dialogs open with window.opener, to reload this list when they close
            Assert.Contains("rel=\"opener\"", site.Html);

            site.Get("Manage/AwardOrPunishPoint.aspx?UserID=" + user.UserID);
            // Punishing by 120 basic points leaves 150 - 120 = 30 and drops the rank to 1, while
            // the credit points stay at 3.
            site.PostBack("SaveButton", "AwardOrPunish", "Punish", "BasicPoint", "120");
            statistics = Users.GetUser(user.UserID, false).Statistics;
            Assert.Equal(30f, statistics.BasicPoints);
            Assert.Equal(3f, statistics.CreditPoints);
            Assert.Equal(1, statistics.Rank);
        }

        [Fact]
        public void MemberIsDeletedAndTheContentGoesOnOrWithIt()
        {
            User kept = ClubTests.NewUser(), deleted = ClubTests.NewUser(), heir = ClubTests.NewUser(), dropped = ClubTests.NewUser();
            // Each of two users receives a message. The one sent to the user who is deleted with
            // reassignment must reach the heir's inbox.
            int sent = PrivateMessages.Components.PrivateMessages.SendMessage(new PrivateMessage { SenderUserID = -102, ReceiverUserID = deleted.UserID, Subject = "to be handed on" }).ThreadID;
            PrivateMessages.Components.PrivateMessages.SendMessage(new PrivateMessage { SenderUserID = -102, ReceiverUserID = dropped.UserID, Subject = "to go" });

            Site site = Admin();
            site.Get("Manage/DeleteUser.aspx?UserID=" + deleted.UserID);
            Assert.Contains(deleted.UserName, site.Html);
            // The delete form refuses three cases, each with its own message: a bare delete,
            // reassignment with no name, and reassignment to an unknown name. Naming a real heir
            // closes the dialog.
            site.PostBack("DeleteButton");
            AssertShows(site, "请填写待删除用户不能删除的内容要转给哪个用户");
            site.PostBack("DeleteButton", "DeleteMode", "DeleteAndReassignContentOption", "ReassignUserName", "");
            AssertShows(site, "请填写待删除用户的内容要转给哪个用户");
            site.PostBack("DeleteButton", "DeleteMode", "DeleteAndReassignContentOption", "ReassignUserName", ClubTests.Unique("nobody"));
            AssertShows(site, "指定接管待删除用户内容的用户不存在");
            site.PostBack("DeleteButton", "DeleteMode", "DeleteAndReassignContentOption", "ReassignUserName", heir.UserName);
            AssertClosed(site);
            // Afterwards the user is gone from storage and from the list, and opening the delete
            // page again reports that the user doesn't exist.
            Assert.Null(Users.GetUser(deleted.UserID, false));
            Assert.Equal(sent, Inbox(heir).Single().ThreadID);
            site.Get("Manage/ManagePersonUsers.aspx?UserName=" + deleted.UserName);
            Assert.Empty(Names(site));
            site.Get("Manage/DeleteUser.aspx?UserID=" + deleted.UserID);
            AssertShows(site, "待删除的用户不存在！");

            // Deleting in the default mode, with an AdminUserName given, hands no messages on, so
            // that user's inbox stays empty.
            site.Get("Manage/DeleteUser.aspx?UserID=" + dropped.UserID);
            site.PostBack("DeleteButton", "AdminUserName", kept.UserName);
            AssertClosed(site);
            Assert.Null(Users.GetUser(dropped.UserID, false));
            Assert.Empty(Inbox(kept));
        }

        private static List<PrivateMessageInboxItem> Inbox(User user)
        {
            // Returns the records of the first page of the user's inbox.
            return PrivateMessages.Components.PrivateMessages.GetPrivateMessagesFromInbox(new PrivateMessageInboxItemQuery { UserID = user.UserID }).Records;
        }

        [Fact]
        public void RanksAreAddedEditedListedAndDeleted()
        {
            // The rank number is random from 1000 up, so reruns seldom collide with ranks already
            // stored. The point bounds stay below int.MaxValue.
            string rank = new Random().Next(1000, 1000000000).ToString(), title = ClubTests.Unique("称号");
            Site site = Admin();
            site.Get("Manage/EditUserRank.aspx?Rank=-1");
            site.PostBack("SaveButton", "Rank", rank, "PointLower", "2000000000", "PointUpper", "2000000001", "TitleOfUserRankType1", title);
            AssertClosed(site);
            site.Get("Manage/EditUserRank.aspx?Rank=-1");
            // Adding the same rank number again is refused.
            site.PostBack("SaveButton", "Rank", rank, "PointLower", "1", "PointUpper", "2");
            AssertShows(site, "不能重复添加等级");

            site.Get("Manage/EditUserRank.aspx?Rank=" + rank);
            Assert.Contains("value=\"" + title + "\"", site.Html);
            // Editing changes the upper bound and adds a title for the second rank type. The list
            // then shows the rank, the upper bound and the lower bound, followed by the titles.
            site.PostBack("SaveButton", "PointUpper", "2000000002", "TitleOfUserRankType2", "二" + title);
            AssertClosed(site);
            site.Get("Manage/ManageUserRanks.aspx");
            Assert.Contains(rank + "级 2000000002 2000000000\n" + title + " 二" + title, site.Html);

            // Deleting through the row's delete button keeps the session on the rank list, which
            // no longer shows the title.
            site.PostBackEvent(RowControl(site, title, "DeleteButton"), "");
            Assert.EndsWith("/Manage/ManageUserRanks.aspx", site.Url.AbsolutePath);
            Assert.DoesNotContain(title, site.Html);
        }

        [Fact]
        public void RankTypesAndPointItemsAreEditedAndSaved()
        {
            string name = ClubTests.Unique("类别"), description = ClubTests.Unique("说明");
            Site site = Admin();
            site.Get("Manage/ManageUserRankTypes.aspx");
            // Reads the value of the second radio button so the postback selects it. After saving,
            // that button is checked and the new type name shows on the rank list.
            string second = Regex.Match(site.Html, "UserRankTypes_rad_1\" type=\"radio\" name=\"[^\"]*\" value=\"([^\"]*)\"").Groups[1].Value;
            site.PostBack("SaveButton", "TypeName10", name, "UserRankTypes_rad", second);
            AssertShows(site, "用户等级设置保存成功！");
            site.Get("Manage/ManageUserRankTypes.aspx");
            Assert.Contains("value=\"" + name + "\"", site.Html);
            Assert.Matches("UserRankTypes_rad_1\" type=\"radio\" name=\"[^\"]*\" value=\"[^\"]*\" checked=\"checked\"", site.Html);
            site.Get("Manage/ManageUserRanks.aspx");
            Assert.Contains(name, site.Html);

            site.Get("Manage/ManagePointItems.aspx?PointCategory=1");
            Assert.Contains("管理员奖励", site.Html);
            site.Get("Manage/EditPointItem.aspx?ItemID=1");
            // A non-numeric point value is rejected. A valid value with a description is saved to
            // item 1 and listed under point category 1.
            site.PostBack("SaveButton", "BasicPoint", "many");
            AssertShows(site, "积分必须是数字");
            site.PostBack("SaveButton", "BasicPoint", "5", "Description", description);
            AssertClosed(site);
            site.Get("Manage/ManagePointItems.aspx?PointCategory=1");
            Assert.Contains("管理员奖励 5 0\n0 0 " + description, site.Html);
        }

        /// <summary>
        /// Lists the console pages checked for refusal; pages that need an ID are given fixed ones.
        /// </summary>
        public static readonly string[] Pages =
        {
            "ManagePersonUsers.aspx", "EditPersonUser.aspx?UserID=2", "DeleteUser.aspx?UserID=2", "ResetPassword.aspx?UserID=2",
            "UserRolesEditor.aspx?UserID=2", "AwardOrPunishPoint.aspx?UserID=2", "ManagePointItems.aspx", "EditPointItem.aspx?ItemID=1",
            "ManageUserRanks.aspx", "EditUserRank.aspx?Rank=1", "ManageUserRankTypes.aspx", "MessageInbox.aspx", "MessageOutbox.aspx",
            "ShowMessage.aspx?ThreadID=1", "SendMessage.aspx?ToUserName=admin", "ManageTradeRecords.aspx", "ShowTradeRecord.aspx?OrderNumber=1"
        };

        [Fact]
        public void MemberIsRefusedEveryPageAndVisitorsAreSentToSignIn()
        {
            // A plain seeded member gets a server error carrying SBException on every page, while
            // an anonymous visitor is redirected to the console sign-in page. The page name is
            // passed as the assertion message, so a failure shows which page it was.
            Site member = new Site();
            member.SignIn("member", "member888");
            Site visitor = new Site();
            foreach (string page in Pages)
            {
                member.Get("Manage/" + page);
                Assert.Equal(HttpStatusCode.InternalServerError, member.Status);
                Assert.Contains("SBException", member.Html);
                visitor.Get("Manage/" + page);
                Assert.True(visitor.Url.AbsolutePath.EndsWith("/Manage/Login.aspx"), page);
            }
        }
    }
}
