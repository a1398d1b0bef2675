/*
 * Exercises the file gallery through its component classes rather than through pages. A new user's
 * folder is read by user name. Upload stores the content as a temporary attachment and returns its
 * Guid, and CreateThread or UpdateThread then bind that Guid to a thread. DiskPath and Download
 * read the stored file back from disk and through the attachment settings. The tests cover the
 * file lifecycle, listing and paging, comments, permissions and empty uploads. The users they
 * create are not deleted.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using SpaceBuilder.Components;
using SpaceBuilder.Files.Components;
using SpaceBuilder.Files.Configuration;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Posts.Providers;
using TunyNet.Data.Utils;

namespace SpaceBuilder.Tests
{
    /// <summary>The file gallery jobs (002) through FileSections, FilePosts and the post framework.</summary>
    public class FileTests : ComponentTest
    {
        /// <summary>A new user, who gets a file folder from AutoCreateFileGallery.</summary>
        private static User NewMember(out FileSection section)
        {
            User user = new User();
            // The name is given ten hex characters from a new Guid, so repeated runs do not clash.
            user.UserName = "filer" + Guid.NewGuid().ToString("N").Substring(0, 10);
            user.Password = "secret";
            user.NickName = "文件手";
            Users.Create(user);
            // The folder is read straight after Users.Create, and the first test asserts that it
            // already exists by then.
            section = FileSections.GetSection(user.UserName, false);
            return user;
        }

        /// <summary>Uploads a file as the upload page does: first a temporary attachment.</summary>
        private static Guid Upload(User user, FileSection section, string fileName, byte[] content)
        {
            // The attachment is labelled text/plain whatever the content, and its Length comes
            // from the byte count. Only the returned Guid ties it to a thread later.
            PostAttachment attachment = new PostAttachment();
            attachment.SectionID = section.SectionID;
            attachment.UserID = user.UserID;
            attachment.FileName = fileName;
            attachment.FriendlyFileName = fileName;
            attachment.ContentType = "text/plain";
            attachment.Length = content.Length;
            attachment.Content = new MemoryStream(content);
            return PostAttachments.AddTemporary(attachment, ApplicationType.FileGallery);
        }

        private static FileThread CreateFile(User user, FileSection section, string subject, string fileName, string text, params string[] categories)
        {
            // A subject may be empty, in which case the stored subject becomes the file name.
            FileThread thread = new FileThread { SectionID = section.SectionID, UserID = user.UserID, Author = user.DisplayName, Subject = subject, Body = "说明 of " + fileName };
            FilePosts.CreateThread(thread, Upload(user, section, fileName, Encoding.UTF8.GetBytes(text)));
            // Categories are given by name and set only when at least one name is passed, so a
            // file created without names stays uncategorized.
            if (categories.Length > 0)
                FilePosts.UpdateFileThreadCategories(thread, categories);
            return thread;
        }

        private static string DiskPath(FileThread thread, string fileName)
        {
            // Builds location/SectionID/PostID.fileName.attachment. For example, section 5, post
            // 42 and notes.txt give location/5/42.notes.txt.attachment.
            string location = FileSectionConfiguration.GetConfig().AttachmentSettings.CalculateFileSystemStorageLocation();
            return Path.Combine(location, thread.SectionID.ToString(), thread.PostID + "." + fileName + ".attachment");
        }

        private static byte[] Download(FileThread thread)
        {
            // Takes the last attachment record of the post and reads its content through the
            // attachment settings, not from the database row.
            PostAttachment stored = PostAttachments.GetPostAttachtmentMetaDatas(thread.PostID, ApplicationType.FileGallery, false, true).Last();
            Stream content = FileSectionConfiguration.GetConfig().AttachmentSettings.GetAttachment(stored).Content;
            return ((MemoryStream)content).ToArray();
        }

        [Fact]
        public void NewUserGetsAFolderAndUploadsDownloadsUpdatesAndDeletesAFile()
        {
            FileSection section;
            User user = NewMember(out section);
            Assert.NotNull(section);
            // The folder is named after the user's nickname.
            Assert.Equal("文件手的文件", section.SectionName);

            FileThread thread = CreateFile(user, section, "", "notes.txt", "第一版 first", "文档", "笔记");
            FileThread stored = FilePosts.GetThread(thread.PostID, false, false, false);
            Assert.Equal("notes.txt", stored.Subject);
            Assert.Equal("说明 of notes.txt", stored.Body);
            Assert.Equal("notes.txt", stored.AttachmentFilename);
            // FileSize is the UTF-8 byte count. 第一版 first is 9 + 1 + 5 = 15 bytes.
            Assert.Equal(Encoding.UTF8.GetByteCount("第一版 first"), stored.FileSize);
            Assert.Equal("text/plain", stored.ContentType);
            // Names are sorted before comparing, because the order of the returned categories is
            // not relied on.
            Assert.Equal(new[] { "文档", "笔记" }, FilePosts.GetFileThreadCategories(stored, false).Select(c => c.CategoryName).OrderBy(n => n));

            // stored on disk where the attachment settings say, no longer in the database
            Assert.Equal("第一版 first", File.ReadAllText(DiskPath(thread, "notes.txt")));
            PostAttachment row = PostAttachments.GetPostAttachtmentMetaDatas(thread.PostID, ApplicationType.FileGallery, false, true).Single();
            // The database row keeps only metadata, so its Content is null.
            Assert.Null(PostDataProvider.Instance().GetPostAttachment(row.AttachmentID).Content);
            Assert.Equal("第一版 first", Encoding.UTF8.GetString(Download(thread)));
            Assert.Equal(1, FilePosts.GetThreads(new FileThreadQuery { SectionID = section.SectionID }, false).TotalRecords);
            Assert.Equal(1, FileSections.GetSection(section.SectionID, false).TotalThreads);

            stored.Body = "新的说明";
            // Updating without an attachment changes the text but keeps the file.
            FilePosts.UpdateThread(stored);
            Assert.Equal("新的说明", FilePosts.GetThread(thread.PostID, false, false, false).Body);
            // Updating with a new upload replaces the file. second version is 14 bytes, and the
            // old disk file is removed.
            FilePosts.UpdateThread(stored, Upload(user, section, "notes-v2.txt", Encoding.UTF8.GetBytes("second version")));
            stored = FilePosts.GetThread(thread.PostID, false, false, false);
            Assert.Equal("notes-v2.txt", stored.AttachmentFilename);
            Assert.Equal(14, stored.FileSize);
            Assert.False(File.Exists(DiskPath(thread, "notes.txt")));
            Assert.Equal("second version", Encoding.UTF8.GetString(Download(thread)));

            // Deleting removes the thread, its disk file and its attachment records, and lowers
            // the folder's thread count to 0.
            FilePosts.DeleteThread(stored);
            Assert.Null(FilePosts.GetThread(thread.PostID, false, false, false));
            Assert.False(File.Exists(DiskPath(thread, "notes-v2.txt")));
            Assert.Empty(PostAttachments.GetPostAttachtmentMetaDatas(thread.PostID, ApplicationType.FileGallery, false, true));
            Assert.Equal(0, FileSections.GetSection(section.SectionID, false).TotalThreads);
        }

        [Fact]
        public void FilesAreListedByCategorySortedAndPaged()
        {
            FileSection section;
            User user = NewMember(out section);
            FileThread b = CreateFile(user, section, "b-report", "b.txt", "bb", "报告");
            // a is created after b but sorts first by subject. It also gets a second category for
            // the replacement check further down.
            FileThread a = CreateFile(user, section, "a-report", "a.txt", "aaa", "报告", "Old");
            FileThread c = CreateFile(user, section, "c-free", "c.txt", "c");

            PostCategory reports = FilePosts.GetFileThreadCategories(a, false).Single(x => x.CategoryName == "报告");
            // Only a and b were filed under 报告, so the category counts two threads.
            Assert.Equal(2, reports.TotalThreads);
            FileThreadQuery query = new FileThreadQuery { SectionID = section.SectionID, CategoryID = reports.CategoryID, SortBy = FileThreadsSortBy.Subject, SortOrder = SortOrder.Ascending };
            Assert.Equal(new[] { "a-report", "b-report" }, FilePosts.GetThreads(query, false).Records.Select(t => t.Subject));

            // c was created with no categories, so it alone is listed as uncategorized.
            query = new FileThreadQuery { SectionID = section.SectionID, UncategorizedOnly = true };
            Assert.Equal(c.PostID, FilePosts.GetThreads(query, false).Records.Single().PostID);

            // Sorted descending the subjects are c-free, b-report and a-report. PageIndex 1 with
            // PageSize 2 holds only a-report, so page indexes start at 0.
            query = new FileThreadQuery { SectionID = section.SectionID, SortBy = FileThreadsSortBy.Subject, SortOrder = SortOrder.Descending, PageSize = 2, PageIndex = 1 };
            PagingDataSet<FileThread> page = FilePosts.GetThreads(query, false);
            Assert.Equal(3, page.TotalRecords);
            Assert.Equal("a-report", page.Records.Single().Subject);

            // a new list of names replaces the file's categories
            FilePosts.UpdateFileThreadCategories(a, "Old");
            Assert.Equal("Old", FilePosts.GetFileThreadCategories(a, false).Single().CategoryName);
            // After a is moved to Old, the category 报告 lists only b.
            Assert.Equal(b.PostID, FilePosts.GetThreads(new FileThreadQuery { SectionID = section.SectionID, CategoryID = reports.CategoryID }, false).Records.Single().PostID);
        }

        [Fact]
        public void CommentsOnAFileAreListedApprovedAndDeleted()
        {
            FileSection section;
            User user = NewMember(out section);
            FileThread thread = CreateFile(user, section, "commented", "x.txt", "x");
            // member is a seeded user.
            User member = Users.FindUserByUsername("member");

            // No subject is given, so the stored comment gets 回复： followed by the file's subject.
            FileComment comment = FilePosts.CreateComment(new FileComment { ParentID = thread.PostID, UserID = member.UserID, Author = member.DisplayName, Body = "很好 <script>x()</script>" });
            FilePosts.CreateComment(new FileComment { ParentID = thread.PostID, UserID = member.UserID, Subject = "second", Body = "ok" });
            Assert.Equal("回复：commented", comment.Subject);
            Assert.Equal(section.SectionID, comment.Section.SectionID);

            FileComment stored = FilePosts.GetComments(thread, true).Single(x => x.PostID == comment.PostID);
            // The script element is removed from the body and the trailing space is kept.
            Assert.Equal("很好 ", stored.Body);
            Assert.Equal(thread.ThreadID, stored.ThreadID);
            // Both comments count as replies at first.
            Assert.Equal(2, FilePosts.GetThread(thread.PostID, false, false, false).ReplyCount);

            // After this call the first comment no longer counts as approved. The approved query
            // and the thread's list show only "second", and the reply count drops to 1.
            FilePosts.ApproveComment(section.SectionID, comment.PostID, false, true);
            FileCommentQuery query = new FileCommentQuery { SectionID = section.SectionID, ApproveStatus = ApprovalStatus.Approved };
            Assert.Equal("second", FilePosts.GetComments(query, false).Records.Single().Subject);
            // With false the thread's list leaves out comments that are not approved, while true
            // includes them.
            Assert.Equal("second", FilePosts.GetComments(thread, false).Single().Subject);
            Assert.Equal(1, FilePosts.GetThread(thread.PostID, false, false, false).ReplyCount);

            // Comments are deleted by id within the section.
            FilePosts.DeleteComments(section.SectionID, new[] { comment.PostID });
            Assert.Single(FilePosts.GetComments(thread, true));
        }

        [Fact]
        public void OnlyTheOwnerMayUploadToAFolder()
        {
            FileSection section;
            User owner = NewMember(out section);
            User member = Users.FindUserByUsername("member");

            Assert.True(Permissions.ValidatePermissions(section, Permission.Post, owner));
            Assert.False(Permissions.ValidatePermissions(section, Permission.Post, member));
            // A blank User with nothing set may not post.
            Assert.False(Permissions.ValidatePermissions(section, Permission.Post, new User()));
            // Other members may view, download and reply but not post.
            Assert.True(Permissions.ValidatePermissions(section, Permission.View | Permission.Download | Permission.Reply, member));
            Assert.True(Permissions.ValidatePermissions(section, Permission.Post, Users.FindUserByUsername("admin")));
            Assert.True(section.EnableNewComments(member));
            // AccessCheck throws instead of returning false. Here it reports this exception type
            // for a registered member who is not the owner.
            SBException refused = Assert.Throws<SBException>(() => FileSectionPermission.AccessCheck(section, Permission.Post, member, null));
            Assert.Equal(SBExceptionType.NoPermission_AnonymousUserCant_CreateNewThread, refused.ExceptionType);
        }

        [Fact]
        public void EmptyUploadsGetTheAnswersTheirCodeGives()
        {
            FileSection section;
            User user = NewMember(out section);

            // an empty file is stored as one, with no size to show
            FileThread empty = CreateFile(user, section, "empty", "empty.txt", "");
            FileThread stored = FilePosts.GetThread(empty.PostID, false, false, false);
            // An empty upload is stored with size 0, and its friendly size is an empty string.
            Assert.Equal(0, stored.FileSize);
            Assert.Equal("", stored.FriendlyFileSize);
            Assert.Equal(0, new FileInfo(DiskPath(empty, "empty.txt")).Length);

            // no uploaded file at all: the missing attachment record makes CreateThread throw
            FileThread none = new FileThread { SectionID = section.SectionID, UserID = user.UserID, Subject = "nothing" };
            Assert.Throws<NullReferenceException>(() => FilePosts.CreateThread(none, Guid.NewGuid()));
        }
    }
}
