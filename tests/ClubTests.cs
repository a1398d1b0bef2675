/*
 * Exercises the club components end to end against the site's configured providers: creating
 * clubs, joining them, assigning roles, listing them and refusing conflicting changes. The static
 * helpers build a fresh user, a club owned by that user, and an in-memory PNG. Each test builds on
 * these helpers. Every name and domain gets a GUID-based suffix, so repeated runs against the same
 * store do not collide. Each test asserts the stored results through the components' own read and
 * query methods.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Xunit;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Clubs.Configuration;
using SpaceBuilder.Components;
using TunyNet.Data.Utils;

namespace SpaceBuilder.Tests
{
    /// <summary>The club jobs through Clubs, ClubMembers, ClubCategories and Areas.</summary>
    public class ClubTests : ComponentTest
    {
        /// <summary>
        /// Appends the first 10 hex digits of a hyphen-free GUID, so Unique("u") gives an
        /// 11-character name such as "u" followed by 10 hex characters.
        /// </summary>
        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        public static User NewUser()
        {
            return Users.Create(new User { UserName = Unique("u"), Password = "secret", NickName = "会员" });
        }

        /// <summary>A new club that the user owns.</summary>
        public static Club NewClub(User owner, ClubSecrecyType secrecy, int categoryID = 0, int areaID = 0)
        {
            // The club's ClubID is read back from this same object after CreateClub, so callers
            // rely on the create call filling it in.
            Club club = new Club { ClubName = Unique("圈子"), DomainName = Unique("d"), Secrecy = secrecy, CategoryID = categoryID, AreaID = areaID };
            // CreateClub returns a positive value on success; the third test shows it returns -1
            // for a taken domain name.
            Assert.True(Clubs.Components.Clubs.CreateClub(owner, club) > 0);
            return club;
        }

        /// <summary>
        /// Builds a blank PNG of the given size and rewinds the stream to 0, so the upload reads
        /// the image from its first byte.
        /// </summary>
        private static MemoryStream Picture(int width, int height)
        {
            MemoryStream stream = new MemoryStream();
            using (Bitmap bitmap = new Bitmap(width, height))
                bitmap.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void ClubIsCreatedUpdatedGivenALogoAndListedByCategoryAreaAndStatus()
        {
            User owner = NewUser();
            ClubCategory category = new ClubCategory { CategoryName = Unique("类别") };
            ClubCategories.Create(category);
            ClubCategory child = new ClubCategory { ParentID = category.CategoryID, CategoryName = Unique("子类别") };
            ClubCategories.Create(child);
            // These two lookups need the area data to hold these named root and child areas; First
            // throws if either is absent.
            AreaStatistics beijing = Areas.GetRootAreas().First(a => a.Name == "北京市");
            AreaStatistics haidian = Areas.GetChildAreas(beijing.AreaID).First(a => a.Name == "海淀区");

            Club club = NewClub(owner, ClubSecrecyType.Public, child.CategoryID, haidian.AreaID);
            // The domain is queried in upper case, so the test expects domain lookups to ignore
            // case.
            Assert.True(Clubs.Components.Clubs.DomainNameIsExist(club.DomainName.ToUpper()));
            Assert.Equal(club.ClubName, Clubs.Components.Clubs.GetClub(club.DomainName).ClubName);

            club.Brief = "口号";
            club.LogoUrl = Clubs.Components.Clubs.UploadLogo(club.ClubID, Picture(100, 200));
            Clubs.Components.Clubs.UpdateClub(club);
            Club stored = Clubs.Components.Clubs.GetClub(club.ClubID, false);
            Assert.Equal("口号", stored.Brief);
            // The owner alone is counted as a member right after creation.
            Assert.Equal(1, stored.MemberCount);
            // UploadLogo returns a path relative to the configured club photo folder. The 100×200
            // upload is expected back at 40×80, so its 1:2 shape is kept.
            using (Image logo = Image.FromFile(Path.Combine(ClubDomainConfiguration.Instance().ClubPhotosPhysicalPath, stored.LogoUrl)))
                Assert.Equal(new Size(40, 80), logo.Size);

            Club second = NewClub(owner, ClubSecrecyType.Public, category.CategoryID, beijing.AreaID);
            // A club created with Requested status must stay out of the default listings below,
            // and only the Status filter brings it back.
            Club requested = new Club { ClubName = Unique("待批"), DomainName = Unique("d"), CategoryID = child.CategoryID, ClubStatus = ClubStatus.Requested };
            Clubs.Components.Clubs.CreateClub(owner, requested);

            // A query on the parent category counts clubs in its child category too: club (child)
            // plus second (parent) gives 2, while the requested club is left out. PageIndex is
            // zero-based, so index 0 holds the older club and index 1 the newer one.
            ClubQuery query = new ClubQuery { CategoryID = category.CategoryID, SortBy = SortClubsBy.CreatedDate, SortOrder = SortOrder.Ascending, PageSize = 1 };
            PagingDataSet<Club> page = Clubs.Components.Clubs.GetClubs(query);
            Assert.Equal(2, page.TotalRecords);
            Assert.Equal(club.ClubID, page.Records.Single().ClubID);
            query.PageIndex = 1;
            Assert.Equal(second.ClubID, Clubs.Components.Clubs.GetClubs(query).Records.Single().ClubID);
            Assert.Equal(requested.ClubID, Clubs.Components.Clubs.GetClubs(new ClubQuery { CategoryID = child.CategoryID, Status = ClubStatus.Requested }).Records.Single().ClubID);

            // Area filtering includes descendants: a Beijing query finds the Haidian club, but a
            // Haidian query does not find the club placed at Beijing level.
            Assert.Contains(club.ClubID, Clubs.Components.Clubs.GetClubs(new ClubQuery { AreaID = beijing.AreaID, PageSize = 1000 }).Records.Select(c => c.ClubID));
            Assert.DoesNotContain(second.ClubID, Clubs.Components.Clubs.GetClubs(new ClubQuery { AreaID = haidian.AreaID, PageSize = 1000 }).Records.Select(c => c.ClubID));
            Assert.Equal(second.ClubID, Clubs.Components.Clubs.GetClubs(new ClubQuery { SponsorUserID = owner.UserID, SortBy = SortClubsBy.CreatedDate }).Records.First().ClubID);
            // CumulateClubCount on the parent includes its child category's clubs but not the
            // requested one, giving 2.
            Assert.Equal(2, ClubCategories.GetAllCategories().Single(c => c.CategoryID == category.CategoryID).CumulateClubCount);
        }

        [Fact]
        public void MembersJoinAreApprovedAndTheirRolesAreToldApart()
        {
            User owner = NewUser(), assistant = NewUser(), member = NewUser(), applicant = NewUser();
            Club open = NewClub(owner, ClubSecrecyType.Public);
            // A public club approves a join at once, while a half-open club below leaves the
            // applicant Waiting and not yet a member.
            Assert.Equal(ClubMemberStatus.Approved, ClubMembers.CreateClubMember(open.ClubID, member).Status);
            Assert.True(ClubMembers.IsClubMember(member, open.ClubID));

            Club halfOpen = NewClub(owner, ClubSecrecyType.HalfOpen);
            ClubMembers.CreateClubMember(halfOpen.ClubID, assistant);
            Assert.Equal(ClubMemberStatus.Waiting, ClubMembers.CreateClubMember(halfOpen.ClubID, applicant).Status);
            Assert.False(ClubMembers.IsClubMember(applicant, halfOpen.ClubID));
            // The assistant joined the half-open club as Waiting, so approval is done by setting
            // Status and Role on the fetched record and saving it.
            ClubMember waiting = ClubMembers.GetClubMember(halfOpen.ClubID, assistant.UserID);
            waiting.Status = ClubMemberStatus.Approved;
            waiting.Role = ClubRole.Assistant;
            ClubMembers.UpdateClubMember(waiting);

            Assert.True(ClubMembers.IsClubOwner(owner, halfOpen.ClubID));
            // The owner also passes the assistant check, but GetClubAssistants below returns only
            // the appointed assistant.
            Assert.True(ClubMembers.IsClubAssistant(owner, halfOpen.ClubID));
            Assert.False(ClubMembers.IsClubOwner(assistant, halfOpen.ClubID));
            Assert.True(ClubMembers.IsClubAssistant(assistant, halfOpen.ClubID));
            Assert.True(ClubMembers.IsClubMember(assistant, halfOpen.ClubID));
            Assert.False(ClubMembers.IsClubMember(new User(), halfOpen.ClubID));
            Assert.Equal(owner.UserID, ClubMembers.GetClubOwner(halfOpen.ClubID).UserID);
            Assert.Equal("助理", ClubMembers.GetClubAssistants(halfOpen.ClubID).Single().ClubRole);
            // Owner plus approved assistant gives 2; the waiting applicant is not counted.
            Assert.Equal(2, Clubs.Components.Clubs.GetClub(halfOpen.ClubID, false).MemberCount);

            // Status All includes the waiting applicant, so TotalRecords is 3. With PageSize 2 the
            // first page holds the two names that come first in case-insensitive order.
            PagingDataSet<ClubMember> byName = ClubMembers.GetClubMembers(new ClubMemberQuery { ClubID = halfOpen.ClubID, Status = ClubMemberStatus.All, SortBy = SortClubMembersBy.Username, SortOrder = SortOrder.Ascending, PageSize = 2 });
            Assert.Equal(3, byName.TotalRecords);
            Assert.Equal(new[] { owner.UserName, assistant.UserName, applicant.UserName }.OrderBy(n => n.ToLower()).Take(2), byName.Records.Select(m => m.Username));
            Assert.Equal(ClubMemberStatus.Waiting, ClubMembers.GetClubMembers(new ClubMemberQuery { ClubID = halfOpen.ClubID, Status = ClubMemberStatus.Waiting }).Records.Single().Status);

            // Removing the owner's membership record leaves ownership in place, while removing the
            // assistant's ends that membership.
            ClubMembers.DeleteClubMember(halfOpen.ClubID, owner.UserID);
            ClubMembers.DeleteClubMember(halfOpen.ClubID, assistant.UserID);
            Assert.True(ClubMembers.IsClubOwner(owner, halfOpen.ClubID));
            Assert.False(ClubMembers.IsClubMember(assistant, halfOpen.ClubID));
        }

        [Fact]
        public void TakenDomainNamesAndCategoriesStillHoldingClubsAreRefused()
        {
            User owner = NewUser();
            ClubCategory category = new ClubCategory { CategoryName = Unique("类别") };
            ClubCategories.Create(category);
            Club club = NewClub(owner, ClubSecrecyType.Public, category.CategoryID);

            Club twin = new Club { ClubName = Unique("重名"), DomainName = club.DomainName.ToUpper() };
            // A domain name differing only in case counts as taken.
            Assert.Equal(-1, Clubs.Components.Clubs.CreateClub(owner, twin));
            Assert.False(Clubs.Components.Clubs.DomainNameIsExist(Unique("d")));

            // A category still holding a club cannot be deleted. Once its only club is deleted,
            // the same delete succeeds and the category is gone.
            Assert.Equal(DeleteClubCategoryStatus.TheSubordinateClubCountNoZero, ClubCategories.Delete(category.CategoryID));
            Clubs.Components.Clubs.DeleteClub(club.ClubID);
            Assert.Null(Clubs.Components.Clubs.GetClub(club.ClubID));
            Assert.Equal(DeleteClubCategoryStatus.Success, ClubCategories.Delete(category.CategoryID));
            Assert.Null(ClubCategories.GetCategory(category.CategoryID));
        }
    }
}
