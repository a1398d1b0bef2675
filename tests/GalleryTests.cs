/*
 * Exercises the photo gallery through its components, using images drawn in memory with
 * System.Drawing. NewMember creates and signs in a user whose gallery already exists. Upload
 * passes a Picture and its attachment to Pictures.CreatePicture, which the tests show scaling,
 * watermarking, checking quotas and censoring text before storing. StoredFile reads the stored
 * bytes back from disk. Tests that change shared state, such as the site watermark settings, the
 * gallery configuration's quotas and a censor word, restore it in finally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Galleries.Components;
using SpaceBuilder.Galleries.Configuration;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using TunyNet.Common;
using TunyNet.Configuration;
using TunyNet.Data.Utils;
using TunyNet.ImageMetadata;

namespace SpaceBuilder.Tests
{
    using Galleries = SpaceBuilder.Galleries.Components.Galleries;

    /// <summary>The photo gallery jobs (008) through Galleries, Pictures, GalleryComments and the post modules.</summary>
    public class GalleryTests : ComponentTest
    {
        #region 测试图片 Test images

        /// <summary>An image of one colour, as JPEG or PNG.</summary>
        private static byte[] Image(int width, int height, Color color, ImageFormat format)
        {
            // Every pixel gets the one colour. The Graphics object is disposed before Save, so the
            // drawing is complete when the image is encoded.
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(color);
                MemoryStream stream = new MemoryStream();
                bitmap.Save(stream, format);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// A JPEG with an Exif APP1 segment after its SOI: IFD0 holds the camera model and points at
        /// an Exif sub-IFD with the date the picture was taken.
        /// </summary>
        private static byte[] JpegWithExif(int width, int height, string model)
        {
            byte[] jpeg = Image(width, height, Color.SteelBlue, ImageFormat.Jpeg);
            byte[] modelText = Encoding.ASCII.GetBytes(model + "\0");
            byte[] date = Encoding.ASCII.GetBytes("2020:01:02 03:04:05\0");
            // Offsets count from the start of the TIFF data: an 8-byte header, a 2-byte entry
            // count, two 12-byte entries and a 4-byte next offset put the model at 38. With model
            // SBTestCam the 10 model bytes put the sub-IFD at 48, and its 2 + 12 + 4 bytes put the
            // date at 66.
            int modelAt = 8 + 2 + 2 * 12 + 4, exifAt = modelAt + modelText.Length, dateAt = exifAt + 2 + 12 + 4;
            MemoryStream tiff = new MemoryStream();
            // BinaryWriter writes little-endian, and every count and offset below is written that
            // way.
            BinaryWriter w = new BinaryWriter(tiff);
            w.Write(new byte[] { 0x49, 0x49, 0x2A, 0x00 }); w.Write(8);
            w.Write((short)2);
            // Each entry is 12 bytes: tag, type, value count, and the offset where the value lies.
            w.Write((short)0x0110); w.Write((short)2); w.Write(modelText.Length); w.Write(modelAt);
            // unchecked is needed because 0x8769 is above short.MaxValue, 32767.
            w.Write(unchecked((short)0x8769)); w.Write((short)4); w.Write(1); w.Write(exifAt);
            // A next-IFD offset of 0 ends the chain.
            w.Write(0);
            w.Write(modelText);
            w.Write((short)1);
            w.Write(unchecked((short)0x9003)); w.Write((short)2); w.Write(date.Length); w.Write(dateAt);
            w.Write(0);
            w.Write(date);
            byte[] body = Encoding.ASCII.GetBytes("Exif\0\0").Concat(tiff.ToArray()).ToArray();
            // The JPEG segment length is big-endian and counts its own two bytes. With SBTestCam
            // the TIFF data is 86 bytes, the body 92, and the length 94.
            byte[] app1 = new byte[] { 0xFF, 0xE1, (byte)((body.Length + 2) >> 8), (byte)(body.Length + 2) }.Concat(body).ToArray();
            return jpeg.Take(2).Concat(app1).Concat(jpeg.Skip(2)).ToArray();
        }

        private static Bitmap Read(byte[] bytes)
        {
            // The stream is left open because a Bitmap needs its source stream for as long as it
            // lives.
            return new Bitmap(new MemoryStream(bytes));
        }

        #endregion

        private static User NewMember(out Gallery gallery)
        {
            User user = new User();
            user.UserName = "photographer" + Guid.NewGuid().ToString("N").Substring(0, 10);
            user.Password = "secret";
            user.NickName = "摄影师";
            Users.Create(user);
            SignIn(user.UserName);
            // The user is signed in before the gallery is read, and the first test asserts that
            // the gallery already exists.
            gallery = Galleries.GetGallery(user.UserName, false, true);
            return user;
        }

        private static Picture Upload(User user, Gallery gallery, string fileName, byte[] content, string subject = "", string body = "", int categoryID = 0)
        {
            Picture picture = new Picture { UserID = user.UserID, Author = user.DisplayName, Subject = subject, Body = body, CategoryID = categoryID };
            // The upload claims a generic content type. The stored content type still comes out as
            // image/jpeg or image/png, so it is decided from the upload itself.
            PostAttachment data = new PostAttachment { FileName = fileName, FriendlyFileName = fileName, ContentType = "application/octet-stream", Length = content.Length, Content = new MemoryStream(content) };
            Pictures.CreatePicture(gallery.SectionID, picture, data);
            return picture;
        }

        /// <summary>The stored file of the picture, read where the attachment settings put it.</summary>
        private static byte[] StoredFile(Picture picture)
        {
            // The picture is read again so that its stored attachment details give the local file
            // name.
            return File.ReadAllBytes(GalleryConfiguration.Instance().AttachmentSettings.GetLocalFileName(Pictures.GetPicture(picture.PostID, false, false, false)));
        }

        [Fact]
        public void NewUserGetsAGalleryAndUploadsAJpegWithExifAndAPng()
        {
            Gallery gallery;
            User user = NewMember(out gallery);
            Assert.NotNull(gallery);
            Assert.Equal("摄影师的相册", gallery.SectionName);
            // A new gallery comes with a default album.
            Assert.NotNull(PostCategories.GetCategory(ApplicationType.Gallery, "默认相簿", gallery.SectionID, false));

            // a JPEG larger than maxX/maxY is scaled down by MaxPictureSizeModule, its Exif data kept
            Picture jpeg = Upload(user, gallery, "camera.jpg", JpegWithExif(1600, 1200, "SBTestCam"));
            Picture stored = Pictures.GetPicture(jpeg.PostID, false, false, false);
            Assert.Equal("camera.jpg", stored.Subject);
            // 1600×1200 is scaled to 1024×768, keeping the 4:3 ratio.
            Assert.Equal(1024, stored.Width);
            Assert.Equal(768, stored.Height);
            Assert.Equal("image/jpeg", stored.Attachment.ContentType);
            byte[] file = StoredFile(jpeg);
            // The stored length is that of the scaled file, not of the upload.
            Assert.Equal(file.Length, stored.Attachment.Length);
            using (Bitmap bitmap = Read(file))
                Assert.Equal(new Size(1024, 768), bitmap.Size);

            Metadata metadata = GalleryDataProvider.Instance().GetPictureMetadata(jpeg.PostID);
            Assert.Equal(1, metadata.GetDirectoryCount());
            List<Tag> tags = Pictures.GetExifTags(jpeg.PostID);
            Assert.Equal("SBTestCam", tags.Single(t => t.TagName == "Model").Description);
            Assert.Equal("2020:01:02 03:04:05", tags.Single(t => t.TagType == 0x9003).Description);
            // 272 is 0x0110, the tag written for the model, and the gallery's display settings
            // list it.
            Assert.Contains(typeof(TunyNet.ImageMetadata.Exif.ExifDirectory).FullName + ":272", gallery.DisplayExifProperties);

            // a small PNG is stored as it came, and has no Exif data
            byte[] png = Image(300, 200, Color.Green, ImageFormat.Png);
            Picture small = Upload(user, gallery, "small.png", png, "小图");
            stored = Pictures.GetPicture(small.PostID, false, false, false);
            Assert.Equal("小图", stored.Subject);
            Assert.Equal(300, stored.Width);
            Assert.Equal("image/png", stored.Attachment.ContentType);
            // The PNG is byte-for-byte the upload, because nothing was scaled or rewritten.
            Assert.Equal(png, StoredFile(small));
            Assert.Equal(0, GalleryDataProvider.Instance().GetPictureMetadata(small.PostID).GetDirectoryCount());
            Assert.Empty(Pictures.GetExifTags(small.PostID));
            Assert.Equal(2, Galleries.GetGallery(gallery.SectionID, false, true).PostCount);

            // Deleting one picture lowers the gallery's post count from 2 to 1.
            Pictures.DeletePicture(stored);
            Assert.Null(Pictures.GetPicture(small.PostID, false, false, false));
            Assert.Equal(1, Galleries.GetGallery(gallery.SectionID, false, true).PostCount);
        }

        [Fact]
        public void PicturesAreListedByAlbumSortedPagedAndCommented()
        {
            Gallery gallery;
            User user = NewMember(out gallery);
            int album = PostCategories.GetCategory(ApplicationType.Gallery, "默认相簿", gallery.SectionID, false).CategoryID;
            byte[] png = Image(40, 30, Color.Red, ImageFormat.Png);
            Picture b = Upload(user, gallery, "b.png", png, "b-pic", "", album);
            Picture a = Upload(user, gallery, "a.png", png, "a-pic", "", album);
            // c gets no album at upload. Its category comes from UpdatePictureCategories, which
            // creates 风景 with one picture.
            Picture c = Upload(user, gallery, "c.png", png, "c-pic");
            Pictures.UpdatePictureCategories(c, new[] { "风景" });

            GalleryThreadQuery query = new GalleryThreadQuery { SectionID = gallery.SectionID, CategoryID = album, SortBy = GalleryThreadSortBy.Subject, SortOrder = SortOrder.Ascending };
            Assert.Equal(new[] { "a-pic", "b-pic" }, Pictures.GetPictures(query, false).Records.Select(p => p.Subject));
            // The category is found through the picture's single CategoryID.
            GalleryPostCategory scenery = Pictures.GetPictureCategory(Pictures.GetPicture(c.PostID, false, false, false).CategoryID, false);
            Assert.Equal("风景", scenery.CategoryName);
            Assert.Equal(1, scenery.TotalThreads);
            // a tag's slideshow link carries the tag encoded once
            Assert.Equal("/Galleries/Slideshow.aspx?ApplicationKey=k&Tag=a+b", GalleryUrls.Instance().ViewTag("k", "a b", PictureBrowseType.Slideshow));

            // Descending subjects are c-pic, b-pic and a-pic. PageIndex 1 with PageSize 2 leaves
            // only a-pic, so indexes start at 0.
            query = new GalleryThreadQuery { SectionID = gallery.SectionID, SortBy = GalleryThreadSortBy.Subject, SortOrder = SortOrder.Descending, PageSize = 2, PageIndex = 1 };
            PagingDataSet<Picture> page = Pictures.GetPictures(query, false);
            Assert.Equal(3, page.TotalRecords);
            Assert.Equal("a-pic", page.Records.Single().Subject);

            User member = Users.FindUserByUsername("member");
            GalleryComment comment = GalleryComments.CreateComment(a.PostID, new GalleryComment { UserID = member.UserID, Author = member.DisplayName, Subject = "<i>赞</i>", Body = "漂亮" });
            GalleryComments.CreateComment(a.PostID, new GalleryComment { UserID = member.UserID, Body = "second", IsApproved = false });
            IList<GalleryComment> comments = GalleryComments.GetComments(Pictures.GetPicture(a.PostID, false, false, false), true);
            // With true the list includes the unapproved comment, in the order the comments were
            // created.
            Assert.Equal(new[] { "漂亮", "second" }, comments.Select(x => x.Body));
            Assert.Equal(new[] { "漂亮" }, GalleryComments.GetComments(Pictures.GetPicture(a.PostID, false, false, false), false).Select(x => x.Body));
            // Comment subjects are stored HTML-encoded.
            Assert.Equal("&lt;i&gt;赞&lt;/i&gt;", comments[0].Subject);
            // Only approved comments count as replies, so the count is 1.
            Assert.Equal(1, Pictures.GetPicture(a.PostID, false, false, false).ReplyCount);
            GalleryCommentQuery approved = new GalleryCommentQuery { SectionID = gallery.SectionID, ApproveStatus = ApprovalStatus.Approved };
            Assert.Equal(comment.PostID, GalleryComments.GetComments(approved, false).Records.Single().PostID);

            // After the deletion only the unapproved comment is left.
            GalleryComments.DeleteComment(gallery.SectionID, comment.PostID, true);
            Assert.Equal("second", GalleryComments.GetComments(Pictures.GetPicture(a.PostID, false, false, false), true).Single().Body);
        }

        [Fact]
        public void AWatermarkIsPutOnScaledPicturesWhereTheSettingsAskForIt()
        {
            Gallery gallery;
            User user = NewMember(out gallery);
            // The four settings changed below are saved first so that finally can restore them.
            SiteSettings settings = SiteSettingsManager.GetSiteSettings();
            WatermarkType type = settings.WatermarkType;
            string name = settings.WatermarkImageName;
            float alpha = settings.WatermarkAlpha;
            bool enabled = settings.EnableWatermarkForGallery;
            string markName = "mark-" + Guid.NewGuid().ToString("N") + ".png";
            // The mark image is written under the configuration folder, where the watermark
            // setting's image name is looked up.
            string markPath = Path.Combine(GlobalConfig.ConfigFolder, "Utility", "Watermark", markName);
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(markPath));
            File.WriteAllBytes(markPath, Image(60, 60, Color.Red, ImageFormat.Png));
            try
            {
                settings.WatermarkType = WatermarkType.Image;
                settings.WatermarkImageName = markName;
                settings.WatermarkAlpha = 1f;
                settings.EnableWatermarkForGallery = true;
                SiteSettingsManager.Save(settings);

                // the mark goes at the bottom right of the scaled picture, ten pixels in
                Picture marked = Upload(user, gallery, "marked.jpg", Image(2048, 1536, Color.Blue, ImageFormat.Jpeg));
                using (Bitmap bitmap = Read(StoredFile(marked)))
                {
                    // 2048×1536 is scaled to 1024×768. A 60-pixel mark ten pixels in covers x 954
                    // to 1013 and y 698 to 757, so (984, 728) lies inside it. The colour
                    // thresholds are loose because JPEG compression shifts pixel values.
                    Color corner = bitmap.GetPixel(1024 - 40, 768 - 40);
                    Assert.True(corner.R > 200 && corner.B < 80, corner.ToString());
                    // A pixel far from the mark stays blue.
                    Assert.True(bitmap.GetPixel(100, 100).B > 200);
                }

                // a picture that needs no scaling is stored as it came
                byte[] small = Image(800, 600, Color.Blue, ImageFormat.Png);
                Assert.Equal(small, StoredFile(Upload(user, gallery, "small.png", small)));

                // nor is a mark put on when the gallery's watermarks are off
                settings.EnableWatermarkForGallery = false;
                SiteSettingsManager.Save(settings);
                using (Bitmap bitmap = Read(StoredFile(Upload(user, gallery, "plain.jpg", Image(2048, 1536, Color.Blue, ImageFormat.Jpeg)))))
                    Assert.True(bitmap.GetPixel(1024 - 40, 768 - 40).B > 200);
            }
            finally
            {
                settings.WatermarkType = type;
                settings.WatermarkImageName = name;
                settings.WatermarkAlpha = alpha;
                settings.EnableWatermarkForGallery = enabled;
                SiteSettingsManager.Save(settings);
                // The mark file is deleted along with restoring the settings, so later uploads are
                // unaffected.
                File.Delete(markPath);
            }
        }

        [Fact]
        public void TheRoleQuotaRefusesAnUploadPastIt()
        {
            Gallery gallery;
            User user = NewMember(out gallery);
            GalleryConfiguration config = GalleryConfiguration.Instance();
            // The quota is added to the shared configuration instance, so finally removes it.
            GalleryRoleQuota quota = new GalleryRoleQuota(Roles.GetRoles().Single(r => r.RoleName == "RegisteredUsers").RoleID) { ImageQuota = 1, DiskQuota = 1 };
            byte[] png = Image(40, 30, Color.Red, ImageFormat.Png);
            config.RoleQuotas.Add(quota);
            try
            {
                Upload(user, gallery, "one.png", png);
                SBException refused = Assert.Throws<SBException>(() => Upload(user, gallery, "two.png", png));
                Assert.Equal(SBExceptionType.UploadError, refused.ExceptionType);
                // The refused upload leaves nothing stored, and the count stays 1.
                Assert.Equal(1, Galleries.GetGallery(gallery.SectionID, false, true).PostCount);

                // the gallery's own quota goes before its owner's roles'
                gallery = Galleries.GetGallery(gallery.SectionID, false, true);
                // An image quota of 2 on the gallery lets a second picture in and refuses a third.
                gallery.ImageQuota = 2;
                Galleries.UpdateGallery(gallery);
                Upload(user, gallery, "two.png", png);
                Assert.Throws<SBException>(() => Upload(user, gallery, "three.png", png));

                // counted in KB on disk instead: one KB is used up by the two pictures
                config.QuotaType = GalleryQuotaType.Disk;
                // With the gallery's disk quota at -1, the role's 1 KB governs. The JPEG is
                // refused, and raising the role's quota to 100 lets the next upload through.
                gallery.DiskQuota = -1;
                Galleries.UpdateGallery(gallery);
                Assert.Throws<SBException>(() => Upload(user, gallery, "big.png", Image(400, 400, Color.Red, ImageFormat.Jpeg)));
                quota.DiskQuota = 100;
                Upload(user, gallery, "fits.png", png);
                // The count is 3: one.png, two.png and fits.png.
                Assert.Equal(3, Galleries.GetGallery(gallery.SectionID, false, true).PostCount);
            }
            finally
            {
                config.RoleQuotas.Remove(quota);
                config.QuotaType = GalleryQuotaType.Image;
            }
        }

        [Fact]
        public void TheCensorAndScrubberModulesActOnPicturesAndComments()
        {
            Gallery gallery;
            User user = NewMember(out gallery);
            // The censored word is made unique and deleted in finally, so other text is not
            // censored.
            string word = "badword" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Censors.CreateCensor(new Censor { Word = word, Replacement = "***" });
            try
            {
                Picture picture = Upload(user, gallery, "p.png", Image(40, 30, Color.Red, ImageFormat.Png), "a " + word, "<p onclick=\"x()\">the " + word.ToUpper() + "</p><script>bad()</script>");
                Picture stored = Pictures.GetPicture(picture.PostID, false, false, false);
                // The word is replaced in upper case too.
                Assert.Equal("a ***", stored.Subject);
                // The body comes back as plain text: the paragraph tag, its handler and the script
                // are all gone.
                Assert.Equal("the ***", stored.Body);

                GalleryComment comment = GalleryComments.CreateComment(picture.PostID, new GalleryComment { UserID = user.UserID, Body = word + "!" });
                // Comment bodies are censored in the same way.
                Assert.Equal("***!", GalleryComments.GetComments(stored, true).Single(c => c.PostID == comment.PostID).Body);
            }
            finally
            {
                Censors.DeleteCensor(word);
            }
        }

        [Fact]
        public void AnEmptyUploadIsStoredWithNoSizeAndGetsNoScaledCopy()
        {
            Gallery gallery;
            User user = NewMember(out gallery);
            Picture empty = Upload(user, gallery, "empty.jpg", new byte[0], "空");
            Picture stored = Pictures.GetPicture(empty.PostID, false, false, false);
            // An empty upload is stored with width 0 and length 0, and its file is empty.
            Assert.Equal(0, stored.Width);
            Assert.Equal(0, stored.Attachment.Length);
            Assert.Empty(StoredFile(empty));

            GalleryImageSettings thumbnail = new GalleryImageSettings(GalleryImageType.Thumbnail, 120, 90, 85);
            // A thumbnail URL is still built for it, even though no cached thumbnail file is made.
            Assert.EndsWith("&Size=thumb", ImageHandling.GetPictureUrl(stored, thumbnail));
            Assert.False(File.Exists(GalleryConfiguration.Instance().CacheSettings.GetLocalThumbnailFileName(stored)));
        }

        [Fact]
        public void AGallerysPermissionAnswersForTheUserAskedAbout()
        {
            Gallery gallery;
            NewMember(out gallery);
            // NewUser comes from ClubTests.
            User admin = Users.FindUserByUsername("admin"), stranger = ClubTests.NewUser();
            SignIn("admin");
            // The check is for the user passed in, not the one signed in. Signed in as admin, the
            // stranger still may not post, and signed in as the stranger, admin still may.
            Assert.False(GalleryPermission.Validate(gallery, Permission.Post, stranger, null));
            SignIn(stranger.UserName);
            Assert.True(GalleryPermission.Validate(gallery, Permission.Post, admin, null));
        }

        [Fact]
        public void TheConsolesListShowsAPicturesThumbnailOfTheThumbnailsSize()
        {
            Gallery gallery;
            User user = NewMember(out gallery);
            // The subject is made unique so that the console's search finds only this picture.
            string subject = "缩略图" + Guid.NewGuid().ToString("N").Substring(0, 10);
            Picture picture = Upload(user, gallery, "wide.jpg", Image(640, 320, Color.Green, ImageFormat.Jpeg), subject);
            // the site keeps its uploads under Web/, these tests theirs under tests/bin/
            string stored = GalleryConfiguration.Instance().AttachmentSettings.GetLocalFileName(Pictures.GetPicture(picture.PostID, false, false, false)).Replace('\\', '/');
            // The stored path is cut at /Uploads/ and joined to the site's Web folder, so the site
            // can serve the copied file.
            string onSite = Path.Combine(Site.Root, "Web") + stored.Substring(stored.IndexOf("/Uploads/"));
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(onSite));
            File.Copy(stored, onSite, true);

            Site site = ManageMemberTests.Admin();
            site.Get("Manage/ManageGalleryThreads.aspx");
            site.PostBack("SearchButton", "SubjectKeywords", subject);
            // The first Picture.ashx image in the search results is this picture's, and its src is
            // HTML-decoded before use.
            string thumbnail = System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Match(site.Html, "<img[^>]*src=\"([^\"]*Picture.ashx[^\"]*)\"").Groups[1].Value);
            Assert.Contains("Size=thumb", thumbnail);
            // The thumbnail is fetched with a new client that has no session.
            using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
            using (Bitmap bitmap = Read(client.GetByteArrayAsync(new Uri(new Uri(Site.BaseUrl), thumbnail)).Result))
                Assert.Equal(new[] { GalleryConfiguration.Instance().ThumbnailX, GalleryConfiguration.Instance().ThumbnailX }, new[] { bitmap.Width, bitmap.Height });
        }
    }
}
