/*
 * Drives the event pages of a running site through Site, which fetches pages and posts forms, and
 * checks the HTML each request returns. Events are created directly through
 * Events.Components.Events and named with TestData.Unique, so assertions can look for their names
 * in the page. Navigation mostly follows links that Link finds in the current page, so each Get
 * depends on what the previous page showed. The helpers build events, resolve link targets and
 * supply the editor's form fields. Only the browsing test deletes its events, in a finally block;
 * users and clubs are left in place.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Events.Components;

namespace SpaceBuilder.Tests
{
    /// <summary>
    /// The events' jobs on the started site (001): browsing, showing and replying, the editor, a
    /// club's and a user's events.
    /// </summary>
    public class EventPageTests : PageTest
    {
        /// <summary>
        /// Image bytes used for logo and photo uploads. The same bytes sent under a .txt name are
        /// refused further down, so the format check there depends on the file name and not on the
        /// content.
        /// </summary>
        private static readonly byte[] Gif = Convert.FromBase64String("R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7");

        /// <summary>The seeded categories: 户外 with 登山 under it, and 聚会.</summary>
        private static EventCategory Category(string name)
        {
            // First throws if no category has this name, so every name passed here must be one of
            // the seeded categories.
            return EventCategories.GetAllCategories().First(c => c.CategoryName == name);
        }

        /// <summary>
        /// Builds the event in the data layer rather than through the editor page. It starts a week
        /// ahead and sign-up closes the day before, so the event counts as upcoming. The tests use
        /// the EventID of the returned object, which is the stored event.
        /// </summary>
        private static EventThread NewEvent(User sponsor, string category, EventStatus status, SecrecyType secrecy = SecrecyType.Public)
        {
            EventThread eventThread = new EventThread
            {
                UserID = sponsor.UserID, Sponsor = sponsor.DisplayName, EventName = TestData.Unique(), CategoryID = Category(category).CategoryID,
                AreaID = Area("海淀区"), Status = status, SecrecyType = secrecy,
                StartTime = DateTime.Now.AddDays(7), EndTime = DateTime.Now.AddDays(8), SignEndTime = DateTime.Now.AddDays(6)
            };
            // The body is wrapped in a paragraph and the address is made unique, so the show page
            // can be checked for each of them verbatim.
            eventThread.ThreadPost.Body = "<p>" + TestData.Unique() + "</p>";
            eventThread.ThreadPost.Address = "香山" + TestData.Unique();
            return Events.Components.Events.CreateEventThread(eventThread);
        }

        /// <summary>
        /// The regex matches only an anchor whose href is in double quotes and whose inner text is
        /// exactly text, with no nested markup. The first such link on the page wins. The href is
        /// HTML-decoded and resolved against the current page URL, so relative links work. For
        /// example, on /Events/Default.aspx the href EventList.aspx?a=1&amp;amp;b=2 becomes
        /// /Events/EventList.aspx?a=1&amp;b=2.
        /// </summary>
        private static string Link(Site site, string text)
        {
            Match m = Regex.Match(site.Html, "<a [^>]*href=\"([^\"]*)\"[^>]*>" + Regex.Escape(text) + "</a>");
            Assert.True(m.Success, "no link " + text);
            return new Uri(site.Url, System.Net.WebUtility.HtmlDecode(m.Groups[1].Value)).PathAndQuery;
        }

        private static string[] EditorFields(string name, string secrecy)
        {
            // Alternating field names and values as the editor posts them. The dates lie in the
            // future. The tests pair secrecy "3" with a club and use "0" without one. When a
            // caller concatenates a second pair with the same name, the tests depend on the later
            // value taking effect, as the edit below shows with its address.
            return new[] { "EventName", name, "CategoryID", Category("登山").CategoryID.ToString(), "AjaxAreaList", Area("海淀区").ToString(),
                "SecrecyType", secrecy, "StartTime", "2031-05-01 08:00", "EndTime", "2031-05-02 18:00", "SignEndTime", "2031-04-28 12:00",
                "MeberCountLimit", "20", "AllowPartner", "False", "Address", "香山公园", "Charge", "AA制", "Email", "a@example.com",
                "LinkTel", "13800000000", "Body", "<p>一起去<b>爬山</b></p>" };
        }

        [Fact]
        public void EventsAreBrowsedByCategoryAreaAndStatusSortedAndPaged()
        {
            // The fan's reply is the only thing that sets older apart from newer in the
            // most-replied sort.
            User sponsor = NewUser(), fan = NewUser();
            EventThread older = NewEvent(sponsor, "登山", EventStatus.Published), newer = NewEvent(sponsor, "登山", EventStatus.Published);
            EventThread finished = NewEvent(sponsor, "登山", EventStatus.Finished);
            // There are 21 canceled events, so the list needs more than one page. Newest first,
            // party[20] is on the first page and party[0] on the next.
            EventThread[] party = Enumerable.Range(0, 21).Select(i => NewEvent(sponsor, "聚会", EventStatus.Canceled)).ToArray();
            Events.Components.Events.ReplyEvent(new EventPost { EventID = older.EventID, ReplierUserID = fan.UserID, Replier = fan.DisplayName, ReplyType = EventReplyType.Feedback, ReplyStatus = EventReplyStatus.Approved, Body = "好" });
            try
            {
                Site site = new Site();
                // The home page is fetched first so that each later page is reached through a real
                // link, which also checks that the link exists.
                site.Get("");
                site.Get(Link(site, "活动"));
                site.Get(Link(site, "活动类别"));
                // newer is in 登山 but is expected under its parent 户外, so a parent category lists
                // its children's events too.
                site.Get(Link(site, "户外"));
                Assert.Contains("“户外”类别下的活动", site.Html);
                Assert.Matches("活动</a> &gt; <a [^>]*>活动列表</a> &gt; <a [^>]*>户外</a>", site.Html);
                Assert.Contains(">登山</a>", site.Html);
                Assert.Contains(newer.EventName, site.Html);
                Assert.Contains(">北京市海淀区</a>", site.Html);
                // The default listing leaves out the finished event.
                Assert.DoesNotContain(finished.EventName, site.Html);
                // newer was created after older, so the default order puts it first.
                Assert.True(site.Html.IndexOf(newer.EventName) < site.Html.IndexOf(older.EventName), "newest first");

                // Posts the sort dropdown with value "3". The assertion message below names it as
                // most replied first.
                site.Click("SortbyDropDownList", "SortbyDropDownList", "3");
                Assert.True(site.Html.IndexOf(older.EventName) < site.Html.IndexOf(newer.EventName), "most replied first");

                // Following this link switches the list to finished events, so the published ones
                // drop out.
                site.Get(Link(site, "已结束"));
                Assert.Contains(finished.EventName, site.Html);
                Assert.DoesNotContain(newer.EventName, site.Html);

                site.Get(Link(site, "活动"));
                site.Get(Link(site, "活动地区"));
                // The area page lists the province followed by an opening parenthesis.
                Assert.Contains("北京市(", site.Html);
                site.Get(Link(site, "海淀区"));
                Assert.Contains("“北京市海淀区”地区的活动", site.Html);
                Assert.Matches("活动</a> &gt; <a [^>]*>北京市</a> &gt; <a [^>]*>海淀区</a>", site.Html);
                Assert.Contains(newer.EventName, site.Html);

                // The party events are canceled, and they appear when the URL asks for
                // EventStatus=5.
                site.Get("Events/EventList.aspx?CategoryID=" + Category("聚会").CategoryID + "&EventStatus=5");
                Assert.Contains(party[20].EventName, site.Html);
                Assert.DoesNotContain(party[0].EventName, site.Html);
                site.Click("Pager");
                Assert.Contains(party[0].EventName, site.Html);
                Assert.DoesNotContain(party[20].EventName, site.Html);

                // the order chosen holds on the next page
                Events.Components.Events.ReplyEvent(new EventPost { EventID = party[0].EventID, ReplierUserID = fan.UserID, Replier = fan.DisplayName, ReplyType = EventReplyType.Feedback, ReplyStatus = EventReplyStatus.Approved, Body = "好" });
                // Reloading returns the list to its default order, so the sort is chosen again
                // before paging.
                site.Get("Events/EventList.aspx?CategoryID=" + Category("聚会").CategoryID + "&EventStatus=5");
                // party[0] now has the only reply among the party events, so most-replied order
                // moves it from the last page to the first.
                site.Click("SortbyDropDownList", "SortbyDropDownList", "3");
                Assert.Contains(party[0].EventName, site.Html);
                site.Click("Pager");
                Assert.DoesNotContain(party[0].EventName, site.Html);

                // a category that is not there lists nothing
                site.Get("Events/EventList.aspx?CategoryID=" + int.MaxValue + "&EventStatus=1");
                // Only the status is checked: the page for a category id that does not exist still
                // answers OK.
                Assert.Equal(System.Net.HttpStatusCode.OK, site.Status);
            }
            finally
            {
                // Deletes the 24 events made here. Without this they would stay in later listings
                // of these categories.
                foreach (EventThread e in party.Concat(new[] { older, newer, finished }))
                    Events.Components.Events.DeleteEventThread(e.EventID);
            }
        }

        [Fact]
        public void AnEventShowsItsDetailsLogoPicturesAndRepliesAndIsRepliedTo()
        {
            User sponsor = NewUser(), fan = NewUser();
            EventThread eventThread = NewEvent(sponsor, "聚会", EventStatus.Published);
            // The visitor is signed in, so the reply form accepts a post.
            Site site = SignedIn(fan);
            site.Get("Events/EventList.aspx?CategoryID=" + Category("聚会").CategoryID + "&EventStatus=1");
            site.Get(Link(site, eventThread.EventName));
            Assert.Contains("<h2>" + eventThread.EventName + "</h2>", site.Html);
            Assert.Contains(eventThread.ThreadPost.Address, site.Html);
            Assert.Contains(eventThread.ThreadPost.Body, site.Html);
            // The event was made without a logo, so the page shows the placeholder image.
            Assert.Contains("event_nophoto.gif", site.Html);
            Assert.Contains(">" + sponsor.DisplayName + "</a>", site.Html);

            site.Click("SaveReplyEventButton", "ReplyBody", "同去 <b>好</b>");
            Assert.Contains("您的留言发布成功", site.Html);
            // The reply is checked after a fresh Get of the same address, not on the page the post
            // returned.
            site.Get(site.Url.PathAndQuery);
            // Reply markup comes back HTML-encoded, while the event body above is shown as raw
            // HTML.
            Assert.Contains("同去 &lt;b&gt;好&lt;/b&gt;", site.Html);
            Assert.Contains(">" + fan.DisplayName + "</a>", site.Html);
            Assert.Contains("avatar.gif?UserID=" + fan.UserID, site.Html);

            site = SignedIn(sponsor);
            // ShowMode=13 is the mode whose form takes UploadPhoto. A stranger gets the
            // members-only message on it.
            site.Get("Events/ShowEvent.aspx?EventID=" + eventThread.EventID + "&ShowMode=13");
            site.Click("SaveReplyEventButton", "UploadPhoto", "photo.gif", Gif, "ReplyBody", "合影");
            Assert.Contains("您的照片上传成功", site.Html);
            site.Get(Link(site, "活动照片"));
            // The photo is stored under the event's upload folder as a number followed by the
            // original file name.
            Assert.Matches("<img [^>]*src=\"/Uploads/Events/" + eventThread.EventID + "/\\d+\\.photo\\.gif\"", site.Html);
            Assert.Contains("合影", site.Html);
            site.Get("Events/EventPictureList.aspx");
            // The picture list cuts the event name to its first eight characters and adds "...".
            Assert.Contains(">" + eventThread.EventName.Substring(0, 8) + "...</a>", site.Html);
        }

        [Fact]
        public void SignedInUserStartsAndEditsAnEventWithItsLogoAndClub()
        {
            User sponsor = NewUser();
            Club club = new Club { ClubName = "圈子" + TestData.Unique(), DomainName = TestData.Unique(), Secrecy = ClubSecrecyType.Public };
            // The club is made before the editor opens, so the editor can offer it as an option.
            Clubs.Components.Clubs.CreateClub(sponsor, club);
            Site site = SignedIn(sponsor);
            site.Get("Events/Default.aspx");
            site.Get(Link(site, "发起活动"));
            Assert.Contains("<h2>发起活动</h2>", site.Html);
            Assert.Contains(">" + club.ClubName + "</option>", site.Html);

            string name = TestData.Unique();
            // Posts the logo with the fields and the club in one form. Secrecy "3" with a club
            // shows as 圈子活动 on the event page.
            site.Click("SaveButton", "LogoToUpload", "logo.gif", Gif, EditorFields(name, "3").Concat(new[] { "ClubID", club.ClubID.ToString() }).ToArray());
            Assert.EndsWith("/Events/ShowEvent.aspx", site.Url.AbsolutePath);
            // A successful save lands on ShowEvent, with the new id in the query string.
            int eventID = int.Parse(Regex.Match(site.Url.Query, "EventID=(\\d+)").Groups[1].Value);
            Assert.Contains("<h2>" + name + "</h2>", site.Html);
            // The logo is stored in the event's folder as Logo followed by its original name, and
            // is linked with a path relative to the page.
            Assert.Contains("src=\"../Uploads/Events/" + eventID + "/Logo.logo.gif\"", site.Html);
            foreach (string text in new[] { "2031-05-01 08:00 至 2031-05-02 18:00", "2031-04-28 12:00", ">登山</a>", ">海淀区</a>", "香山公园", "圈子活动", ">" + club.ClubName + "</a>", "不允许", "AA制", "联系电话：13800000000", "Email：a@example.com", "<p>一起去<b>爬山</b></p>" })
                Assert.Contains(text, site.Html);

            site.Get("Events/EventList.aspx?CategoryID=" + Category("登山").CategoryID + "&EventStatus=1");
            // Link takes the first 编辑 link. This sponsor has only this one event, so it opens the
            // right editor.
            site.Get(Link(site, "编辑"));
            Assert.Contains("<h2>更新活动</h2>", site.Html);
            Assert.Contains("value=\"" + name + "\"", site.Html);
            Assert.Contains("value=\"20\"", site.Html);
            // No logo is posted this time, so the assertion below shows that an edit keeps the
            // existing logo.
            site.Click("SaveButton", EditorFields(name + "改", "3").Concat(new[] { "Address", "八达岭", "MeberCountLimit", "0" }).ToArray());
            Assert.Contains("<h2>" + name + "改</h2>", site.Html);
            Assert.Contains("八达岭", site.Html);
            Assert.Contains("Logo.logo.gif", site.Html);
        }

        [Fact]
        public void TheEditorAnswersAWrongLogoAMissingClubAndStrangers()
        {
            User sponsor = NewUser(), stranger = NewUser();
            Club club = new Club { ClubName = "圈子" + TestData.Unique(), DomainName = TestData.Unique(), Secrecy = ClubSecrecyType.Public };
            Clubs.Components.Clubs.CreateClub(sponsor, club);
            Site site = SignedIn(sponsor);
            site.Get("Events/EventEditor.aspx");
            // Secrecy "3" with an empty ClubID is refused with the club prompt.
            site.Click("SaveButton", EditorFields(TestData.Unique(), "3").Concat(new[] { "ClubID", "" }).ToArray());
            Assert.Contains("请选择活动所在的圈子", site.Html);

            string name = TestData.Unique();
            site.Get("Events/EventEditor.aspx");
            // A logo with a .txt name does not stop the save: the event is published without a
            // logo and the page says so.
            site.Click("SaveButton", "LogoToUpload", "logo.txt", Gif, EditorFields(name, "0"));
            Assert.Contains("活动已经发布，但是由于上传的活动标志文件格式不正确，没有上传成功", site.Html);
            // Single also shows that the refused post above saved nothing, since two events would
            // make it throw.
            EventThread saved = Events.Components.Events.GetEvents(new EventQuery { SponsorUserID = sponsor.UserID }).Records.Single();
            Assert.Equal(name, saved.EventName);
            Assert.False(saved.HasLogo);

            Site other = SignedIn(stranger);
            other.Get("Events/EventEditor.aspx?EventID=" + saved.EventID);
            // Another signed-in user who opens the editor for this event gets the access-denied
            // page.
            Assert.Contains("AccessDenied", other.Html);
            Site anonymous = new Site();
            anonymous.Get("Events/EventEditor.aspx");
            // An anonymous visitor to the editor is redirected to the login page.
            Assert.EndsWith("/Manage/Login.aspx", anonymous.Url.AbsolutePath);
        }

        [Fact]
        public void RepliesSignUpsAndPrivateEventsFollowTheRules()
        {
            User sponsor = NewUser(), member = NewUser(), stranger = NewUser();
            EventThread open = NewEvent(sponsor, "聚会", EventStatus.Published);
            Site site = SignedIn(member);
            site.Get("Events/ShowEvent.aspx?EventID=" + open.EventID + "&ShowMode=1");
            // An empty reply gets the fill-in prompt.
            site.Click("SaveReplyEventButton", "ReplyBody", "");
            Assert.Contains("请填写内容", site.Html);
            // A 501-character reply is not shown, and the reply count below shows it was not saved
            // either.
            site.Click("SaveReplyEventButton", "ReplyBody", new string('长', 501));
            Assert.DoesNotContain(new string('长', 501), site.Html);
            Assert.Equal(0, Events.Components.Events.GetEvent(open.EventID, false).ReplyCount);

            site.Get(Link(site, "报名参加"));
            // Female shows as 女 and OtherActorCount 2 shows as 2人 in the participant list.
            site.Click("SaveReplyEventButton", "Gender", "Female", "OtherActorCount", "2", "ReplyAddress", "海淀", "ReplyBody", "报名");
            Assert.Contains("您的报名提交成功", site.Html);
            site.Get("Events/ShowEvent.aspx?EventID=" + open.EventID + "&ShowMode=2");
            Assert.Contains(">" + member.DisplayName + "</a> 女 2人", site.Html);
            // Once the member has signed up, the sign-up link is no longer offered.
            Assert.DoesNotContain("报名参加", site.Html);

            Site strangerSite = SignedIn(stranger);
            strangerSite.Get("Events/ShowEvent.aspx?EventID=" + open.EventID + "&ShowMode=13");
            Assert.Contains("上传图片仅限活动成员", strangerSite.Html);
            Site sponsorSite = SignedIn(sponsor);
            sponsorSite.Get("Events/ShowEvent.aspx?EventID=" + open.EventID + "&ShowMode=13");
            // The sponsor's photo with a .txt name is refused, and the same message comes when no
            // file is posted at all.
            sponsorSite.Click("SaveReplyEventButton", "UploadPhoto", "photo.txt", Gif, "ReplyBody", "合影");
            Assert.Contains("照片的格式不正确", sponsorSite.Html);
            sponsorSite.Click("SaveReplyEventButton", "ReplyBody", "合影");
            Assert.Contains("照片的格式不正确", sponsorSite.Html);

            // A private event is shown to its sponsor but refused to anyone else.
            EventThread secret = NewEvent(sponsor, "聚会", EventStatus.Published, SecrecyType.Private);
            strangerSite.Get("Events/ShowEvent.aspx?EventID=" + secret.EventID + "&ShowMode=1");
            Assert.Contains("这个活动是私有的，不允许其他人查看", strangerSite.Html);
            sponsorSite.Get("Events/ShowEvent.aspx?EventID=" + secret.EventID + "&ShowMode=1");
            Assert.Contains("<h2>" + secret.EventName + "</h2>", sponsorSite.Html);
        }

        [Fact]
        public void AClubsMembersTakePartInItsEventWithoutSigningUp()
        {
            User sponsor = NewUser(), member = NewUser(), stranger = NewUser();
            Club club = new Club { ClubName = "圈子" + TestData.Unique(), DomainName = TestData.Unique(), Secrecy = ClubSecrecyType.Public };
            Clubs.Components.Clubs.CreateClub(sponsor, club);
            ClubMembers.CreateClubMember(club.ClubID, member);
            // NewEvent sets no ClubID, so the club is attached afterwards and the event is
            // updated.
            EventThread clubEvent = NewEvent(sponsor, "聚会", EventStatus.Published, SecrecyType.Club);
            clubEvent.ClubID = club.ClubID;
            Events.Components.Events.UpdateEventThread(clubEvent);

            Site site = SignedIn(member);
            site.Get("Events/ShowEvent.aspx?EventID=" + clubEvent.EventID + "&ShowMode=1");
            // A club member is offered no sign-up link but may upload photos, so club membership
            // counts as taking part.
            Assert.DoesNotContain("报名参加", site.Html);
            site.Get(Link(site, "上传照片"));
            site.Click("SaveReplyEventButton", "UploadPhoto", "photo.gif", Gif, "ReplyBody", "圈子合影");
            Assert.Contains("您的照片上传成功", site.Html);
            // ShowMode=3 lists the event's photos with their text.
            site.Get("Events/ShowEvent.aspx?EventID=" + clubEvent.EventID + "&ShowMode=3");
            Assert.Contains("圈子合影", site.Html);

            site = SignedIn(stranger);
            site.Get("Events/ShowEvent.aspx?EventID=" + clubEvent.EventID + "&ShowMode=13");
            Assert.Contains("上传图片仅限活动成员", site.Html);
        }

        [Fact]
        public void AClubsEventsAndAUsersEventsAreListed()
        {
            User sponsor = NewUser(), member = NewUser();
            Club club = new Club { ClubName = "圈子" + TestData.Unique(), DomainName = TestData.Unique(), Secrecy = ClubSecrecyType.Public };
            Clubs.Components.Clubs.CreateClub(sponsor, club);
            EventThread clubEvent = NewEvent(sponsor, "聚会", EventStatus.Published, SecrecyType.Club);
            clubEvent.ClubID = club.ClubID;
            Events.Components.Events.UpdateEventThread(clubEvent);
            EventThread other = NewEvent(sponsor, "聚会", EventStatus.Published);
            // The member is signed up directly, with no body, so the event should appear among the
            // member's events.
            Events.Components.Events.ReplyEvent(new EventPost { EventID = other.EventID, ReplierUserID = member.UserID, Replier = member.DisplayName, ReplyType = EventReplyType.SignUp, ReplyStatus = EventReplyStatus.Approved });

            Site site = new Site();
            // The club's events page is fetched anonymously. It lists only the event tied to the
            // club.
            site.Get("Clubs/Events.aspx?DomainName=" + club.DomainName);
            Assert.Matches(">" + club.ClubName + "</a> &gt; <a [^>]*>活动</a>", site.Html);
            Assert.Contains(">" + clubEvent.EventName + "</a>", site.Html);
            Assert.DoesNotContain(other.EventName, site.Html);

            site = SignedIn(member);
            site.Get("Events/ShowEvent.aspx?EventID=" + other.EventID);
            // The sponsor's name on the event page links to the sponsor's space, which lists every
            // event they started.
            site.Get(Link(site, sponsor.DisplayName));
            Assert.Contains("他发起的活动", site.Html);
            Assert.Contains(">" + clubEvent.EventName + "</a>", site.Html);
            Assert.Contains(">" + other.EventName + "</a>", site.Html);
            // The member's own space lists the events they signed up for, and has a link to start
            // one.
            site.Get("User/Default.aspx?UserDomainName=" + member.UserName);
            Assert.Contains("我参与的活动", site.Html);
            Assert.Contains(">" + other.EventName + "</a>", site.Html);
            site.Get(Link(site, "发起活动"));
            Assert.Contains("<h2>发起活动</h2>", site.Html);
        }
    }
}
