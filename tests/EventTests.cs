/*
 * Exercises the event component against stored data. Events are created with a helper that fills
 * in dates and a body to be cleaned, then edited, listed through EventQuery filters and paging,
 * replied to, approved, marked essential and deleted. A second test checks who may sign up or
 * edit, and how a member limit and a club binding change that. It also checks how unapproved
 * events and non-empty categories are treated. The helpers return the objects the component fills
 * in, and the tests read IDs from them, so each step depends on the earlier calls having stored
 * and numbered their data.
 */
using System;
using System.Linq;
using Xunit;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Events.Components;
using TunyNet.Data.Utils;

namespace SpaceBuilder.Tests
{
    /// <summary>The event jobs through Events and EventCategories.</summary>
    public class EventTests : ComponentTest
    {
        /// <summary>
        /// Creates and stores an event whose sign-up closes six days ahead, before its start at
        /// seven days and its end at eight, so sign-up is open when a test runs. The body carries
        /// an onclick attribute that the first test expects to be stripped on save. Callers read
        /// EventID from the returned object.
        /// </summary>
        private static EventThread NewEvent(User sponsor, int categoryID, int areaID, EventStatus status, SecrecyType secrecy = SecrecyType.Public)
        {
            EventThread eventThread = new EventThread
            {
                UserID = sponsor.UserID, Sponsor = sponsor.DisplayName, EventName = ClubTests.Unique("活动"),
                CategoryID = categoryID, AreaID = areaID, Status = status, SecrecyType = secrecy,
                StartTime = DateTime.Now.AddDays(7), EndTime = DateTime.Now.AddDays(8), SignEndTime = DateTime.Now.AddDays(6)
            };
            eventThread.ThreadPost.Body = "<p onclick=\"x()\">一起去爬山</p>";
            eventThread.ThreadPost.Address = "香山";
            return Events.Components.Events.CreateEventThread(eventThread);
        }

        /// <summary>
        /// Stores a reply of the given type and status and returns the same object. Later asserts
        /// read its PostID, so they rely on ReplyEvent having set it on this instance.
        /// </summary>
        private static EventPost Reply(EventThread eventThread, User replier, EventReplyType type, EventReplyStatus status, string body)
        {
            EventPost post = new EventPost { EventID = eventThread.EventID, ReplierUserID = replier.UserID, Replier = replier.DisplayName, ReplyType = type, ReplyStatus = status, Body = body };
            Events.Components.Events.ReplyEvent(post);
            return post;
        }

        /// <summary>
        /// Stores a new event category. Callers read CategoryID from the returned instance, so they
        /// rely on Create having filled it in. Each test makes its own category, so its counts and
        /// listings hold only that test's events.
        /// </summary>
        private static EventCategory NewCategory()
        {
            EventCategory category = new EventCategory { CategoryName = ClubTests.Unique("类别") };
            EventCategories.Create(category);
            return category;
        }

        [Fact]
        public void EventIsStartedEditedListedRepliedToAndDeleted()
        {
            User sponsor = ClubTests.NewUser(), member = ClubTests.NewUser();
            EventCategory category = NewCategory();
            // Relies on seeded area data with a root of this name. The second event is placed at
            // this root and the other two at its first child, so filtering by the child area can
            // be told apart from its parent.
            AreaStatistics beijing = Areas.GetRootAreas().First(a => a.Name == "北京市");
            int haidian = Areas.GetChildAreas(beijing.AreaID).First().AreaID;

            // Three events are created in this order, so that sorting by publish date has a known
            // result: two published ones (first in the child area, second at the root) and a
            // finished one in the child area.
            EventThread first = NewEvent(sponsor, category.CategoryID, haidian, EventStatus.Published);
            EventThread second = NewEvent(sponsor, category.CategoryID, beijing.AreaID, EventStatus.Published);
            EventThread finished = NewEvent(sponsor, category.CategoryID, haidian, EventStatus.Finished);
            // GetEvent with false reads the stored body, and the onclick attribute from NewEvent
            // must be gone.
            Assert.Equal("<p>一起去爬山</p>", Events.Components.Events.GetEvent(first.EventID, false).ThreadPost.Body);

            // Edits go through the copy that ConvertEventThreadForEdit returns. The event is then
            // read back, so the asserts see the stored values rather than the edited object.
            EventThread edit = Events.Components.Events.ConvertEventThreadForEdit(first);
            edit.EventName = "改过的活动";
            edit.ThreadPost.Address = "八达岭";
            Events.Components.Events.UpdateEventThread(edit);
            first = Events.Components.Events.GetEvent(first.EventID);
            Assert.Equal("改过的活动", first.EventName);
            Assert.Equal("八达岭", first.ThreadPost.Address);

            // This lists published events of this category, newest first, one per page. Only first
            // and second count, so TotalRecords is 2 and page 0 holds second, which was created
            // last.
            EventQuery query = new EventQuery { CategoryID = category.CategoryID, Status = EventStatus.Published, SortBy = SortEventsBy.PublishDate, SortOrder = SortOrder.Descending, PageSize = 1 };
            PagingDataSet<EventThread> page = Events.Components.Events.GetEvents(query);
            Assert.Equal(2, page.TotalRecords);
            Assert.Equal(second.EventID, page.Records.Single().EventID);
            // Page 1 then holds first, which must carry the address saved by the edit.
            query.PageIndex = 1;
            Assert.Equal("八达岭", Events.Components.Events.GetEvents(query).Records.Single().ThreadPost.Address);
            // With no status filter and the child area, the listing holds first and finished in
            // creation order. Second, stored at the parent area, is not included.
            Assert.Equal(new[] { first.EventID, finished.EventID }, Events.Components.Events.GetEvents(new EventQuery { AreaID = haidian, CategoryID = category.CategoryID, SortBy = SortEventsBy.PublishDate, SortOrder = SortOrder.Ascending }).Records.Select(e => e.EventID));
            Assert.Equal(finished.EventID, Events.Components.Events.GetEvents(new EventQuery { CategoryID = category.CategoryID, Status = EventStatus.Finished }).Records.Single().EventID);
            // The category counts all three events in CumulateCount, but only the two published
            // ones in the published count.
            Assert.Equal(3, EventCategories.GetCategory(category.CategoryID).CumulateCount);
            Assert.Equal(2, EventCategories.GetCategory(category.CategoryID).CumulatePublishedCount);

            // One sign-up waits for approval and one feedback message is approved. The pending
            // sign-up alone doesn't make the member an event member.
            EventPost signUp = Reply(first, member, EventReplyType.SignUp, EventReplyStatus.WaitingForApproval, "我报名");
            EventPost message = Reply(first, member, EventReplyType.Feedback, EventReplyStatus.Approved, "<b>好</b>\n同去");
            Assert.False(Events.Components.Events.GetEvent(first.EventID).IsEventMember(member.UserID));
            // Approving the sign-up brings MemberCount to 1, while ReplyCount is 2 because it
            // counts both replies, whatever their type.
            Events.Components.Events.SetEventPostStatus(first.EventID, signUp.PostID, EventReplyType.SignUp, EventReplyStatus.Approved);
            first = Events.Components.Events.GetEvent(first.EventID);
            Assert.True(first.IsEventMember(member.UserID));
            Assert.Equal(1, first.MemberCount);
            Assert.Equal(2, first.ReplyCount);
            // The feedback body is stored with its HTML encoded and its newline turned into a line
            // break.
            Assert.Equal("&lt;b&gt;好&lt;/b&gt;<br />同去", first.Replies.Single(p => p.PostID == message.PostID).Body);
            Assert.Equal(message.PostID, Events.Components.Events.GetEventPosts(new EventPostQuery { EventID = first.EventID, ReplyType = EventReplyType.Feedback }).Records.Single().PostID);

            Events.Components.Events.SetEssential(first.EventID, true);
            Assert.True(Events.Components.Events.GetEvent(first.EventID).IsEssential);

            // Deleting the sign-up needs only the event, post and reply type. It removes the
            // membership and takes ReplyCount back to 1.
            Events.Components.Events.DeleteEventPost(new EventPost { EventID = first.EventID, PostID = signUp.PostID, ReplyType = EventReplyType.SignUp });
            first = Events.Components.Events.GetEvent(first.EventID);
            Assert.False(first.IsEventMember(member.UserID));
            Assert.Equal(1, first.ReplyCount);

            // Deleting the event also removes its replies, so the feedback listing for its ID is
            // empty.
            Events.Components.Events.DeleteEventThread(first.EventID);
            Assert.Null(Events.Components.Events.GetEvent(first.EventID));
            Assert.Equal(0, Events.Components.Events.GetEventPosts(new EventPostQuery { EventID = first.EventID, ReplyType = EventReplyType.Feedback }).TotalRecords);
        }

        [Fact]
        public void SignUpEditingAndListingFollowTheEventsRules()
        {
            User sponsor = ClubTests.NewUser(), member = ClubTests.NewUser(), stranger = ClubTests.NewUser();
            EventCategory category = NewCategory();
            // Area 0 is passed because this test doesn't filter by area.
            EventThread open = NewEvent(sponsor, category.CategoryID, 0, EventStatus.Published);
            // The sponsor can't sign up for their own event, and neither can an unsaved User.
            // Editing is open to the sponsor and the seeded administrator but not to a plain
            // member.
            Assert.True(open.AllowSignUp(member));
            Assert.False(open.AllowSignUp(sponsor));
            Assert.False(open.AllowSignUp(new User()));
            Assert.True(open.AllowEdit(sponsor));
            Assert.False(open.AllowEdit(member));
            Assert.True(open.AllowEdit(Users.FindUserByUsername("admin")));

            // With a limit of one and one approved sign-up, the event is full. The member, already
            // signed up, and the stranger are both refused.
            open.MemberCountLimit = 1;
            Events.Components.Events.UpdateEventThread(open);
            Reply(open, member, EventReplyType.SignUp, EventReplyStatus.Approved, "");
            open = Events.Components.Events.GetEvent(open.EventID);
            Assert.False(open.AllowSignUp(member));
            Assert.False(open.AllowSignUp(stranger));

            Club club = ClubTests.NewClub(sponsor, ClubSecrecyType.Public);
            ClubMembers.CreateClubMember(club.ClubID, member);
            // The event is created as a club event and then bound to the club. The first update,
            // made with sign-up already closed, must add it to the club's EventCount.
            EventThread clubEvent = NewEvent(sponsor, category.CategoryID, 0, EventStatus.Published, SecrecyType.Club);
            clubEvent.ClubID = club.ClubID;
            clubEvent.SignEndTime = DateTime.Now.AddDays(-1);
            Events.Components.Events.UpdateEventThread(clubEvent);
            Assert.Equal(1, Clubs.Components.Clubs.GetClub(club.ClubID, false).EventCount);
            // Sign-up is reopened before the checks below, so the refusal can't come from a passed
            // deadline.
            clubEvent.SignEndTime = DateTime.Now.AddDays(1);
            Events.Components.Events.UpdateEventThread(clubEvent);
            // a club's event takes no sign-ups: its members are the club's
            Assert.False(Events.Components.Events.GetEvent(clubEvent.EventID).AllowSignUp(member));
            Assert.True(Events.Components.Events.GetEvent(clubEvent.EventID).IsEventMember(member.UserID));
            Assert.False(Events.Components.Events.GetEvent(clubEvent.EventID).IsEventMember(stranger.UserID));

            // An unapproved event is left out of the default listing and shown only to a query
            // flagged as administrator.
            EventThread waiting = NewEvent(sponsor, category.CategoryID, 0, EventStatus.Unapprove);
            Assert.DoesNotContain(waiting.EventID, Events.Components.Events.GetEvents(new EventQuery { CategoryID = category.CategoryID }).Records.Select(e => e.EventID));
            Assert.Contains(waiting.EventID, Events.Components.Events.GetEvents(new EventQuery { CategoryID = category.CategoryID, IsAdministrator = true }).Records.Select(e => e.EventID));
            // A category that still holds events can't be deleted, and Delete reports that they
            // must be taken away first.
            Assert.Equal(DeleteEventCategoryStatus.MustTakeAwayAllEvents, EventCategories.Delete(category.CategoryID));
        }
    }
}
