/*
 * Drives the clubs' pages on the running site through Site, a client that fetches pages, follows
 * links and posts forms back. Clubs, members, links, tags and posts are first set up directly
 * through the components. NewClub makes a club with a unique name, domain and brief under a seeded
 * category and area. Link finds an anchor by its exact text on the last page and turns its href
 * into the path to fetch next. Before checks that one text comes before another. Tests assert on
 * the returned HTML, the URL reached, and the records the pages wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Tests
{
    /// <summary>
    /// The clubs' jobs on the started site (005): the channel, search, creating a club, a club's
    /// sub-site and its administration, a user's clubs.
    /// </summary>
    public class ClubPageTests : PageTest
    {
        /// <summary>The seeded categories: 兴趣 with 摄影 under it, and 地方.</summary>
        private static int Category(string name)
        {
            // First throws InvalidOperationException when no category has that name, so a missing
            // seed fails the test at once.
            return ClubCategories.GetAllCategories().First(c => c.CategoryName == name).CategoryID;
        }

        private static Club NewClub(User owner, string category = "摄影", string area = "海淀区", ClubSecrecyType secrecy = ClubSecrecyType.Public)
        {
            // Unique keeps name, domain and brief distinct between runs. The defaults put the club
            // under 摄影 in 海淀区 as a public club.
            Club club = new Club { ClubName = "圈子" + TestData.Unique(), DomainName = TestData.Unique(), Brief = "口号" + TestData.Unique(),
                CategoryID = Category(category), AreaID = Area(area), Secrecy = secrecy };
            // CreateClub must return a positive value; callers then use club.ClubID, which is
            // filled in by the call.
            Assert.True(Clubs.Components.Clubs.CreateClub(owner, club) > 0);
            return club;
        }

        private static string Link(Site site, string text)
        {
            // Matches the first anchor whose whole inner text is the escaped text. An anchor with
            // extra markup or whitespace around the text is not found.
            Match m = Regex.Match(site.Html, "<a [^>]*href=\"([^\"]*)\"[^>]*>" + Regex.Escape(text) + "</a>");
            Assert.True(m.Success, "no link " + text);
            // The href is HTML-decoded and resolved against the current URL. For example, on
            // /Clubs/ClubHome.aspx an href of "ClubRanks.aspx?RankBy=1&amp;PageIndex=2" becomes
            // "/Clubs/ClubRanks.aspx?RankBy=1&PageIndex=2". Dropping scheme and host gives the
            // form Site.Get takes.
            return new Uri(site.Url, System.Net.WebUtility.HtmlDecode(m.Groups[1].Value)).PathAndQuery;
        }

        private static void Before(Site site, string first, string second)
        {
            // Fails if first is absent (index -1), if second is absent (upper bound -1), or if
            // first comes after second.
            Assert.InRange(site.Html.IndexOf(first), 0, site.Html.IndexOf(second));
        }

        [Fact]
        public void ClubsAreBrowsedByCategoryAndAreaSortedAndPaged()
        {
            User owner = NewUser();
            // first goes under 摄影 in 海淀区, second under 兴趣 in 北京市, and twenty more under 地方 in 深圳市,
            // so each listing below has a club it must show and one it must hide.
            Club first = NewClub(owner), second = NewClub(owner, "兴趣", "北京市");
            Club[] more = Enumerable.Range(0, 20).Select(i => NewClub(owner, "地方", "深圳市")).ToArray();
            // Commending first puts it on the channel page, where the next page's link to it is
            // checked.
            CommendedItems.CreateCommendedItem(new CommendedItem { CommendType = CommendType.Club, TypeID = 10101, ItemID = first.ClubID, ItemName = first.ClubName });

            Site site = new Site();
            site.Get("Default.aspx");
            site.Get(Link(site, "圈子"));
            // The closing quote makes sure the link is to exactly this ClubID and not to a longer
            // id starting with the same digits.
            Assert.Contains("Clubs/Default.aspx?ClubID=" + first.ClubID + "\"", site.Html);
            // The visitor is not signed in, so the channel asks them to log in before creating a
            // club.
            Assert.Contains("创建新圈子请先登录", site.Html);
            site.Get(Link(site, "圈子分类"));
            site.Get(Link(site, "兴趣"));
            Assert.EndsWith("/Clubs/ShowCategory.aspx", site.Url.AbsolutePath);
            // The 兴趣 listing must not show clubs from the unrelated 地方 category.
            Assert.DoesNotContain(more[0].ClubName, site.Html);
            site.Get("Clubs/ShowCategory.aspx?CategoryID=" + Category("兴趣") + "&SortBy=1");
            // With SortBy=1, second, created later, must come before first.
            Before(site, second.ClubName, first.ClubName);
            site.Get(Link(site, "摄影"));
            Assert.Contains(first.ClubName, site.Html);
            // The 摄影 sub-category shows first and not second, which sits directly under 兴趣.
            Assert.DoesNotContain(second.ClubName, site.Html);

            site.Get("Clubs/ClubAreas.aspx");
            site.Get(Link(site, "海淀区"));
            Assert.EndsWith("/Clubs/ShowArea.aspx", site.Url.AbsolutePath);
            Assert.Contains(first.ClubName, site.Html);
            Assert.DoesNotContain(second.ClubName, site.Html);

            site.Get("Clubs/ClubRanks.aspx?RankBy=1");
            // The first page with RankBy=1 lists the last of the twenty before the first of them
            // and does not reach first. Page 2 holds second above first.
            Before(site, more[19].ClubName, more[0].ClubName);
            Assert.DoesNotContain(first.ClubName, site.Html);
            site.Get("Clubs/ClubRanks.aspx?RankBy=1&PageIndex=2");
            Before(site, second.ClubName, first.ClubName);
            // Following the 成员数 tab must mark a tab as selected.
            site.Get(Link(site, "成员数"));
            Assert.Contains("class=\"selected\"", site.Html);
        }

        [Fact]
        public void TheMenusRanksAndItsTabSortByTheWeeksVisits()
        {
            Club visited = NewClub(NewUser());
            // A hundred page views for the club, so it leads the week's visits.
            for (int i = 0; i < 100; i++)
                Views.AddWebCount(ViewObject.Page, visited.ClubID);

            Site site = new Site();
            site.Get("Clubs/ClubHome.aspx");
            site.Get(Link(site, "圈子排行"));
            // The ranks page opens on the week-visits tab, whose li id ends in
            // RankByWeekHitTimesLi.
            Assert.Matches("<li id=\"[^\"]*RankByWeekHitTimesLi\" class=\"selected\">", site.Html);
            // The club's name must appear before the first "周访问 <n>" label, so it is the top
            // entry.
            Assert.InRange(site.Html.IndexOf(visited.ClubName), 0, Regex.Match(site.Html, "周访问 \\d+").Index);
            site.Get(Link(site, "积分"));
            // Switching to 积分 and back must select the week-visits tab again.
            site.Get(Link(site, "周访问量"));
            Assert.Matches("<li id=\"[^\"]*RankByWeekHitTimesLi\" class=\"selected\">", site.Html);
        }

        [Fact]
        public void AGroupOfSectionsOnlyIsNoClub()
        {
            string group = "版块组" + TestData.Unique();
            Site admin = ManageMemberTests.Admin();
            admin.Get("Manage/AddForumGroup.aspx");
            // Picks the section-group type in the dropdown by its postback event, sending the
            // enum's number as the value, before the group is saved.
            admin.PostBackEvent("GroupTypeDropDownList", "", "GroupTypeDropDownList", ((int)ForumGroupOption.ForumSectionGroup).ToString());
            admin.PostBack("SaveButton", "ForumGroupName", group, "SortOrder", "1");
            ManageMemberTests.AssertShows(admin, "创建版块组成功");

            Site site = new Site();
            site.Get("Clubs/ClubList.aspx");
            // A section group has no club of its own, so neither the club list nor the ranks may
            // show it.
            Assert.DoesNotContain(group, site.Html);
            site.Get("Clubs/ClubRanks.aspx?RankBy=1");
            Assert.DoesNotContain(group, site.Html);
        }

        [Fact]
        public void ClubsAreSearchedOnTheChannelAndPostsWithinAClub()
        {
            User owner = NewUser();
            Club club = NewClub(owner), other = NewClub(owner);
            string word = TestData.Unique();
            // the site's post index, written as the console's rebuild does (through reflection, so that the tests do not
            // reference Lucene.Net, whose references would give them a configuration of binding redirects)
            object server = Type.GetType("SpaceBuilder.LuceneSearch.PostSearch, SpaceBuilder").GetProperty("PostIndexServer").GetValue(null);
            // Each club's ID doubles as post and thread ID. The subject carries the shared word
            // plus "主题" and the ID, so each hit can be told apart. Items are written to the index
            // directory under Web/App_Data.
            server.GetType().GetMethod("Insert").Invoke(server, new object[] { new[] { club, other }.Select(c => new PostSearchItem { ApplicationType = ApplicationType.Forum,
                PostID = c.ClubID, ThreadID = c.ClubID, ClubID = c.ClubID, ClubName = c.ClubName, Subject = word + " 主题" + c.ClubID, Body = word }).ToList(),
                Path.Combine(Site.Root, "Web", "App_Data", "Index", "Post") });

            Site site = new Site();
            site.Get("Clubs/ClubHome.aspx");
            // The keyword drops the name's two-character "圈子" prefix, so only the unique part is
            // searched and exactly one club must match.
            site.PostBack("SearchButton", "PostKeyword", club.ClubName.Substring(2));
            Assert.EndsWith("/Search/ClubSearchResults.aspx", site.Url.AbsolutePath);
            Assert.Contains("有 <span class='stress'>1 </span>个圈子满足搜索条件", site.Html);
            Assert.Contains(club.ClubName, site.Html);

            site.Get("Clubs/Default.aspx?DomainName=" + club.DomainName);
            // Searching from inside a club's sub-site must return that club's post only, although
            // the other club's post has the same word.
            site.PostBack("SearchButton", "PostKeyword", word);
            Assert.EndsWith("/Search/ForumSearchResults.aspx", site.Url.AbsolutePath);
            Assert.Contains("主题" + club.ClubID, site.Html);
            Assert.DoesNotContain("主题" + other.ClubID, site.Html);

            // The placards page of the other club scopes the search to that club.
            site.Get("Clubs/Placards.aspx?DomainName=" + other.DomainName);
            site.PostBack("SearchButton", "PostKeyword", word);
            Assert.Contains("主题" + other.ClubID, site.Html);
            // With no keyword the results page asks for search conditions.
            site.Get("Search/ForumSearchResults.aspx");
            Assert.Contains("请填写您的搜索条件", site.Html);
        }

        [Fact]
        public void MemberCreatesAClubAndATakenDomainNameGetsTheControlsAnswer()
        {
            User member = NewUser();
            string domain = TestData.Unique(), name = "圈子" + TestData.Unique();
            Site site = SignedIn(member);
            site.Get("Clubs/ClubHome.aspx");
            site.Get(Link(site, "立即创建新的圈子"));
            // Alternating field names and values, sent with both buttons below.
            string[] fields = { "ClubName", name, "Brief", "我们的口号", "ClubCategory", Category("摄影").ToString(), "AjaxAreaList", Area("朝阳区").ToString(),
                "Secrecy", "1", "AboutUs", "<p>拍照</p>", "JoinNotice", "守规矩", "DomainName", domain };
            // The domain is checked first with the same fields, and the page must report it free.
            site.Click("CheckDomainNameButton", fields);
            Assert.Contains("恭喜，您填写的圈子个性网址可以注册", site.Html);
            site.Click("SaveButton", fields);
            Assert.Contains("圈子创建成功", site.Html);

            Club club = Clubs.Components.Clubs.GetClub(domain);
            Assert.Equal(name, club.ClubName);
            // The form's Secrecy value "1" is stored as HalfOpen.
            Assert.Equal(ClubSecrecyType.HalfOpen, club.Secrecy);
            // A member's club gets ForumGroupOption.None; only the admin's request below sets
            // ClubTypeSet.
            Assert.Equal(ForumGroupOption.None, club.ForumGroupOption);
            Assert.True(ClubMembers.IsClubOwner(member, club.ClubID));
            site.Get(Link(site, "管理圈子"));
            Assert.Contains(name, site.Html);

            site.Get("Clubs/CreateClub.aspx");
            // The domain in upper case still counts as taken, so domains are compared without
            // regard to case.
            site.Click("SaveButton", "ClubName", "另一个", "ClubCategory", Category("摄影").ToString(), "DomainName", domain.ToUpper());
            Assert.Contains("抱歉，您填写的圈子个性网址已经存在，请用其他名称", site.Html);
            // A one-letter domain and one with a space and Chinese characters both get the
            // length-and-letters message.
            site.Click("CheckDomainNameButton", "DomainName", "a");
            Assert.Contains("个性网址须是2到25个字母", site.Html);
            site.Click("CheckDomainNameButton", "DomainName", "坏 名字");
            Assert.Contains("个性网址须是2到25个字母", site.Html);
            // The refused attempts created nothing: the member sponsors exactly one club.
            Assert.Single(Clubs.Components.Clubs.GetClubs(new ClubQuery { SponsorUserID = member.UserID }).Records);
            Site admin = ManageMemberTests.Admin();
            admin.Get("Clubs/CreateClub.aspx");
            admin.Click("SaveButton", "ClubName", name + "组", "ClubCategory", Category("摄影").ToString(), "DomainName", domain + "g",
                "ClubTypeSet", ((int)ForumGroupOption.ClubForumSectionGroup).ToString());
            Assert.Equal(ForumGroupOption.ClubForumSectionGroup, Clubs.Components.Clubs.GetClub(domain + "g").ForumGroupOption);
            Site visitor = new Site();
            visitor.Get("Clubs/CreateClub.aspx");
            // An anonymous visitor is sent to the login page.
            Assert.EndsWith("/Manage/Login.aspx", visitor.Url.AbsolutePath);
        }

        [Fact]
        public void AClubsSubSiteShowsItsHomeMembersPlacardsTagsAndLinksInItsTheme()
        {
            User owner = NewUser(), member = NewUser();
            Club club = NewClub(owner);
            // A new membership is approved through a separate update.
            ClubMember joined = ClubMembers.CreateClubMember(club.ClubID, member);
            joined.Status = ClubMemberStatus.Approved;
            ClubMembers.UpdateClubMember(joined);
            ClubLinkCategory category = new ClubLinkCategory { ClubID = club.ClubID, CategoryName = "友站" };
            ClubLinkCategories.CreateClubLinkCategory(category);
            ClubLinks.CreateClubLink(new ClubLink { ClubID = club.ClubID, CategoryID = category.CategoryID, Title = "示例网站", LinkHref = "http://example.com/" });
            Tags.CreateClubTag(new ClubTag { ClubID = club.ClubID, TagName = "标签" + club.ClubID });
            // Create returns the new forum's id, which GetForum turns into the forum whose
            // SectionID the announcement is posted to.
            Forum placards = Forums.Components.Forums.GetForum(Forums.Components.Forums.Create(new Forum { ClubID = club.ClubID, SectionName = "公告", ForumType = ForumType.Announcement }), false);
            string subject = "公告" + TestData.Unique();
            ForumPosts.CreateThread(new ForumThread { SectionID = placards.SectionID, ClubID = club.ClubID, UserID = owner.UserID, Author = owner.DisplayName, Subject = subject, Body = "周六在公园聚会" }, owner);

            Site site = new Site();
            site.Get("Clubs/Default.aspx?ClubID=" + club.ClubID);
            Assert.Contains("Themes/Clubs/default/Appearances/default/style.css", site.Html);
            Assert.Contains(club.Brief, site.Html);
            Assert.Contains(member.DisplayName, site.Html);
            Assert.Contains("标签" + club.ClubID, site.Html);
            Assert.Contains("href=\"http://example.com/\"", site.Html);
            // "成员 2" counts the owner and the approved member.
            Assert.Contains("成员 2 帖子", site.Html);
            site.Get(Link(site, subject));
            // The announcement body is shown inside a plain div.
            Assert.Contains("<div>周六在公园聚会</div>", site.Html);
            site.Get(Link(site, "公告"));
            Assert.Contains(subject, site.Html);

            site.Get("Clubs/Default.aspx?DomainName=" + club.DomainName);
            site.Get(Link(site, "更多"));
            Assert.EndsWith("/Clubs/ListMembers.aspx", site.Url.AbsolutePath);
            // Sorts members by field 1, ascending then descending. The expected order is the two
            // display names sorted ordinal without regard to case.
            site.Click("SortButton", "SortByDropDownList", "1", "SortOrderDropDownList", "Ascending");
            string[] names = new[] { owner.DisplayName, member.DisplayName }.OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray();
            Before(site, names[0], names[1]);
            site.Click("SortButton", "SortByDropDownList", "1", "SortOrderDropDownList", "Descending");
            Before(site, names[1], names[0]);
        }

        [Fact]
        public void OwnerAdministersLinksAdvertisementsTagsAndCommendedPosts()
        {
            User owner = NewUser();
            Club club = NewClub(owner);
            // The placeholder takes the management page's name; every page is addressed by the
            // club's domain.
            string manage = "Clubs/Manage/{0}.aspx?DomainName=" + club.DomainName;
            Site site = SignedIn(owner);
            site.Get(string.Format(manage, "ClubLinks"));
            site.Click("CategoriesListButton");
            site.Click("CreateMessageButton");
            // Creates the 友站 link category, whose description must then be listed.
            site.PostBack("SaveButton", "categoryName", "友站", "Description", "朋友的网站");
            Assert.Contains("朋友的网站", site.Html);
            site.Get(string.Format(manage, "ClubLinks"));
            site.Click("CreateMessageButton");
            // After saving the link, the site returns to the link list, which shows the new link
            // as 启用.
            site.PostBack("SaveButton", "title", "示例网站", "LinkTitle", "例子", "LinkHref", "http://example.com/", "LinkType", "0", "IsEnabled", "on");
            Assert.EndsWith("/Clubs/Manage/ClubLinks.aspx", site.Url.AbsolutePath);
            Assert.Contains("示例网站", site.Html);
            Assert.Contains("启用", site.Html);
            // the pager's page is listed: twenty links a page
            int friends = ClubLinkCategories.GetClubLinkCategoriesByClubID(club.ClubID).Single().CategoryID;
            // Twenty more links make 21, so page 2 holds one link and one edit link.
            for (int i = 0; i < 20; i++)
                ClubLinks.CreateClubLink(new ClubLink { ClubID = club.ClubID, CategoryID = friends, Title = "链接" + i, LinkHref = "http://example.com/" + i });
            site.Get(string.Format(manage, "ClubLinks") + "&PageIndex=2");
            Assert.Single(Regex.Matches(site.Html, "EditClubLink.aspx").Cast<Match>());

            site.Get(Link(site, "广告"));
            site.Click("CreateMessageButton");
            // Checking "Selector" on the form gives the new advertisement a UsedNumber of 1.
            site.PostBack("SaveButton", "AdvertisingName", "夏季广告", "Description", "游泳", "Script", "<b>广告</b>", "Selector", "on");
            // The stored script is the raw HTML as entered, not encoded.
            Advertising advertising = AdvertisingsManager.GetAdvertisings(AdvertisingOwnerType.Club).GetAdvertisings(new AdvertisingQuery { OwnerID = club.ClubID }).Records.Single();
            Assert.Equal("<b>广告</b>", advertising.Script);
            Assert.Equal(1, advertising.UsedNumber);
            Assert.Contains("夏季广告", site.Html);
            site.Get(Link(site, "夏季广告"));
            Assert.Contains("修改广告", site.Html);

            ClubTag tag = new ClubTag { ClubID = club.ClubID, TagName = "精华" + club.ClubID };
            Tags.CreateClubTag(tag);
            // A commended article under the club's tag; the page below filters by that TagID.
            CommendedPosts.CreateCommendedPost(new CommendedPost { ClubID = club.ClubID, ApplicationType = ApplicationType.Article, PostID = 1, Subject = "好文章" + club.ClubID,
                Author = owner.DisplayName, AuthorUserID = owner.UserID, Commender = owner.DisplayName, CommenderUserID = owner.UserID }, new[] { tag.TagID });
            site.Get(string.Format(manage, "CommendedPosts") + "&ApplicationType=3&TagID=" + tag.TagID);
            Assert.Contains("管理推荐的文章", site.Html);
            Assert.Contains("好文章" + club.ClubID, site.Html);
            // Checks the selector box and deletes, so the post must disappear from the list.
            site.Click("CommendedPostsDeleteButton", "Selector", "on");
            Assert.DoesNotContain("好文章" + club.ClubID, site.Html);

            site.Get(Link(site, "管理圈子标签"));
            Assert.Contains(tag.TagName, site.Html);
            // Deletes the tag by its postback; GetClubTag must then find nothing.
            site.PostBack("Delete");
            Assert.DoesNotContain(tag.TagName, site.Html);
            Assert.Null(Tags.GetClubTag(tag.TagID, club.ClubID));
        }

        [Fact]
        public void StrangersAssistantsAndSecretClubsAreKeptToTheirRights()
        {
            User owner = NewUser(), assistant = NewUser(), stranger = NewUser();
            Club club = NewClub(owner);
            ClubMember member = ClubMembers.CreateClubMember(club.ClubID, assistant);
            member.Role = ClubRole.Assistant;
            member.Status = ClubMemberStatus.Approved;
            ClubMembers.UpdateClubMember(member);

            Site strangers = SignedIn(stranger);
            // A signed-in user with no role in the club is denied every management page.
            foreach (string page in new[] { "ClubTags", "ClubLinks", "Advertisings", "CommendedPosts" })
            {
                strangers.Get("Clubs/Manage/" + page + ".aspx?DomainName=" + club.DomainName);
                Assert.Contains("AccessDenied", strangers.Html);
            }
            Site assistants = SignedIn(assistant);
            // An assistant may manage tags; links answer NoPermission, and advertisements answer
            // with ClubManage.
            assistants.Get("Clubs/Manage/ClubTags.aspx?DomainName=" + club.DomainName);
            Assert.Contains("管理圈子标签", assistants.Html);
            assistants.Get("Clubs/Manage/ClubLinks.aspx?DomainName=" + club.DomainName);
            Assert.Contains("NoPermission", assistants.Html);
            assistants.Get("Clubs/Manage/Advertisings.aspx?DomainName=" + club.DomainName);
            Assert.Contains("ClubManage", assistants.Html);

            // A secret club in 深圳市, checked against the same stranger.
            Club secret = NewClub(owner, "地方", "深圳市", ClubSecrecyType.Secret);
            strangers.Get("Clubs/Default.aspx?DomainName=" + secret.DomainName);
            Assert.Contains("AccessDenied", strangers.Html);
            // The area listing hides the secret club's name but shows 私有圈子 in its place.
            strangers.Get("Clubs/ShowArea.aspx?AreaID=" + Area("深圳市") + "&SortBy=1");
            Assert.DoesNotContain(secret.ClubName, strangers.Html);
            Assert.Contains("私有圈子", strangers.Html);
            Site owners = SignedIn(owner);
            // The owner still reaches the secret club's home.
            owners.Get("Clubs/Default.aspx?DomainName=" + secret.DomainName);
            Assert.Contains(secret.ClubName, owners.Html);
        }

        [Fact]
        public void AUsersClubsAreListedAndAMemberQuitsAClub()
        {
            User owner = NewUser(), member = NewUser();
            Club created = NewClub(owner), joined = NewClub(member);
            // The owner joins the member's club, approved, so the owner has one created and one
            // joined club.
            ClubMember membership = ClubMembers.CreateClubMember(joined.ClubID, owner);
            membership.Status = ClubMemberStatus.Approved;
            ClubMembers.UpdateClubMember(membership);

            Site site = SignedIn(owner);
            site.Get("User/Default.aspx?UserDomainName=" + owner.UserName);
            Assert.Contains("我创建的圈子", site.Html);
            // Only the first ten characters of the name are checked on the user's page.
            Assert.Contains(created.ClubName.Substring(0, 10), site.Html);
            site.Get("Clubs/ClubHome.aspx");
            site.Get(Link(site, "我的圈子"));
            Assert.Contains(created.ClubName, site.Html);
            // "我的圈子" lists the clubs the user created, not the club joined, which is why the name
            // followed by </a> must be absent.
            Assert.DoesNotContain(joined.ClubName + "</a>", site.Html);
            // The created club's ID is a form value on the page.
            Assert.Contains("value=\"" + created.ClubID + "\"", site.Html);
            site.Get(Link(site, "我参与的圈子"));
            Assert.Contains(joined.ClubName, site.Html);
            Assert.Contains("已批准", site.Html);

            site.Get("Clubs/Default.aspx?DomainName=" + joined.DomainName);
            // Leaving the club removes the membership, and the page then offers to apply to join.
            site.Click("DeleteClubMemberButton");
            Assert.False(ClubMembers.IsClubMember(owner, joined.ClubID));
            Assert.Contains("申请加入圈子", site.Html);
        }
    }
}
