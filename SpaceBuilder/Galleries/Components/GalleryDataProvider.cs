/*
 * Defines the data contract for photo galleries and provides the shared pieces its implementations
 * use. A static constructor picks the configured implementation once, and Instance returns it; a
 * second Instance overload resolves a given provider through the web cache. Subclasses implement
 * the abstract operations. The static Populate methods turn reader rows into galleries, pictures,
 * comments and picture metadata, and ConvertMetadataToXML writes metadata back out as an XML
 * string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Security;
using System.Text;
using TunyNet.Caching;
using TunyNet.Common;
using TunyNet.Configuration;
using TunyNet.Data.Utils;
using TunyNet.ImageMetadata;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Posts.Providers;

namespace SpaceBuilder.Galleries.Components
{
    /// <summary>
    /// 相册的数据提供者：相册、图片、评论、分类、权限和图片的元数据
    /// Abstract data access of the photo galleries: galleries, pictures, comments, categories,
    /// permissions and the pictures' metadata.
    /// </summary>
    public abstract class GalleryDataProvider
    {
        #region Instance

        /// <summary>
        /// The key under which the provider entry is looked up in the configuration's providers.
        /// </summary>
        public static readonly string GalleryDataProviderName = "GalleryDataProvider";

        private static GalleryDataProvider _defaultInstance = null;

        /// <summary>
        /// Runs once, before the class is first used. It reads the provider entry from the global
        /// configuration and creates it; if the created object is not a GalleryDataProvider, the as
        /// cast leaves the default instance null.
        /// </summary>
        static GalleryDataProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            Provider provider = (Provider)config.Providers[GalleryDataProviderName];
            _defaultInstance = DataProviders.CreateInstance(provider) as GalleryDataProvider;
        }

        public static GalleryDataProvider Instance()
        {
            return _defaultInstance;
        }

        /// <summary>
        /// Looks up a provider cached under the provider's name. On a miss it builds one with
        /// DataProviders.Invoke and passes it to WebCache.Max under that name.
        /// </summary>
        public static GalleryDataProvider Instance(Provider dataProvider)
        {
            GalleryDataProvider provider = WebCache.Get(dataProvider.Name) as GalleryDataProvider;
            if (provider == null)
            {
                provider = DataProviders.Invoke(dataProvider) as GalleryDataProvider;
                WebCache.Max(dataProvider.Name, provider);
            }
            return provider;
        }

        #endregion

        #region 图片 Pictures

        public abstract void CreatePicture(Picture picture);

        public abstract void UpdatePicture(Picture picture);

        /// <summary>
        /// 删除帖子：图片连同它的评论，或者一条评论
        /// Deletes a post: a picture with its comments, or one comment.
        /// </summary>
        public abstract void DeletePost(int postID);

        public abstract Picture GetPicture(int postID, bool isPublicFilter, bool includeTags);

        public abstract PagingDataSet<Picture> GetPictures(GalleryThreadQuery query);

        /// <summary>
        /// 图片在查询结果中的序号（从1开始），不在其中时为0
        /// The picture's place in the query's results, counting from 1; 0 when it is not there.
        /// </summary>
        public abstract int GetPictureSortOrder(int postID, GalleryThreadQuery query);

        /// <summary>
        /// 相册（及相簿）中随机的一张图片，没有时为 -1
        /// A picture of the gallery (and album) at random; -1 for none.
        /// </summary>
        public abstract int GetRandomPostID(int sectionID, int categoryID);

        public abstract void UpdatePictureCategories(int sectionID, int postID, string[] categoryList);

        public abstract GalleryPostCategory GetPictureCategory(int categoryID);

        public abstract void UpdatePictureMetadata(int postID, Metadata metadata);

        public abstract Metadata GetPictureMetadata(int postID);

        #endregion

        #region 相册 Galleries

        public abstract Gallery CreateUpdateSection(Gallery gallery, DataProviderAction action);

        public abstract void DeleteSection(int sectionID);

        public abstract Gallery GetGallery(string applicationKey);

        public abstract Gallery GetGallery(int sectionID);

        public abstract PagingDataSet<Gallery> GetGalleries(GalleryQuery query);

        public abstract Dictionary<string, PermissionBase> GetPermissions(int sectionID);

        #endregion

        #region 评论 Comments

        public abstract void CreateComment(GalleryComment comment);

        public abstract void ApprovePost(int postID, bool isApproved);

        public abstract PagingDataSet<GalleryComment> GetComments(GalleryCommentQuery query);

        #endregion

        #region 数据行 Rows

        /// <summary>
        /// Maps one gallery row by column name. Convert throws on DBNull, so only
        /// MostRecentPostDate may be null, in which case the gallery keeps its default date.
        /// </summary>
        public static Gallery PopulateGalleryFromIDataReader(IDataReader reader)
        {
            Gallery gallery = new Gallery();
            gallery.SectionID = Convert.ToInt32(reader["SectionID"]);
            gallery.ApplicationKey = Convert.ToString(reader["ApplicationKey"]);
            gallery.ClubID = Convert.ToInt32(reader["ClubID"]);
            gallery.SectionName = Convert.ToString(reader["SectionName"]);
            gallery.Description = Convert.ToString(reader["Description"]);
            gallery.IsActive = Convert.ToBoolean(reader["IsActive"]);
            gallery.IsSearchable = Convert.ToBoolean(reader["IsSearchable"]);
            gallery.EnableAnonymousPosting = Convert.ToBoolean(reader["EnableAnonymousPosting"]);
            gallery.CreateDate = Convert.ToDateTime(reader["CreateDate"]);
            if (reader["MostRecentPostDate"] != DBNull.Value)
                gallery.MostRecentPostDate = Convert.ToDateTime(reader["MostRecentPostDate"]);
            gallery.PostCount = Convert.ToInt32(reader["PostCount"]);
            gallery.CommentCount = Convert.ToInt32(reader["CommentCount"]);
            gallery.Points = Convert.ToInt32(reader["Points"]);
            gallery.HitTimes = Convert.ToInt32(reader["HitTimes"]);
            gallery.WeekHitTimes = Convert.ToInt32(reader["WeekHitTimes"]);
            gallery.SetSerializerData(CommonDataProvider.PopulateSerializerDataFromIDataReader(reader));
            return gallery;
        }

        /// <summary>
        /// 图片：主题帖的列和主题的列
        /// A picture: the columns of its post and of its thread.
        /// </summary>
        public static Picture PopulatePictureFromIDataReader(IDataReader reader)
        {
            // The Picture constructor reads the post's columns, and the thread columns are then
            // copied on top. Because of the cast, the reader must be a DbDataReader such as
            // SqlDataReader; any other reader throws InvalidCastException.
            Picture picture = new Picture((DbDataReader)reader);
            picture.CategoryID = Convert.ToInt32(reader["CategoryID"]);
            picture.IsPublic = Convert.ToBoolean(reader["IsPublic"]);
            picture.IsLocked = Convert.ToBoolean(reader["IsLocked"]);
            picture.IsSticky = Convert.ToBoolean(reader["IsSticky"]);
            picture.StickyDate = Convert.ToDateTime(reader["StickyDate"]);
            picture.LastRepliedDate = Convert.ToDateTime(reader["LastRepliedDate"]);
            picture.ReplyCount = Convert.ToInt32(reader["ReplyCount"]);
            picture.HitTimes = Convert.ToInt32(reader["HitTimes"]);
            picture.RssViewTimes = Convert.ToInt32(reader["RssViewTimes"]);
            picture.RatingSum = Convert.ToInt32(reader["RatingSum"]);
            picture.TotalRatings = Convert.ToInt32(reader["TotalRatings"]);
            return picture;
        }

        public static GalleryComment PopulateGalleryCommentFromIDataReader(IDataReader reader)
        {
            return new GalleryComment((DbDataReader)reader);
        }

        /// <summary>
        /// 一个标签的行：DirectoryType（目录的类型名）、TagType、TagName、Description
        /// One tag's row: DirectoryType (the directory's type name), TagType, TagName, Description.
        /// </summary>
        public static void PopulateMetadataFromIDataReader(IDataReader reader, Metadata metadata)
        {
            // The directory type is resolved by full name in the assembly that defines Metadata,
            // which is the same name ConvertMetadataToXML writes. A row whose name resolves to no
            // type is skipped without an error.
            Type type = typeof(Metadata).Assembly.GetType(Convert.ToString(reader["DirectoryType"]));
            if (type != null)
                metadata.GetDirectory(type).SetDescription(Convert.ToInt32(reader["TagType"]), Convert.ToString(reader["TagName"]), Convert.ToString(reader["Description"]));
        }

        /// <summary>
        /// 元数据转换成XML：&lt;Metadata&gt;&lt;Tag directory="目录类型名" type="编号" name="名称"&gt;说明&lt;/Tag&gt;...&lt;/Metadata&gt;
        /// Turns metadata into XML: &lt;Metadata&gt;&lt;Tag directory="type name" type="number"
        /// name="name"&gt;description&lt;/Tag&gt;...&lt;/Metadata&gt;.
        /// </summary>
        public static string ConvertMetadataToXML(Metadata metadata)
        {
            // Each tag of each directory becomes one Tag element. The directory's type name is
            // written as it is, while the tag's name and description go through XmlText. Metadata
            // with no directories gives just the empty Metadata element.
            StringBuilder xml = new StringBuilder("<Metadata>");
            foreach (Directory directory in metadata.DirectoryList)
            {
                System.Collections.IEnumerator tags = directory.GetTagIterator();
                while (tags.MoveNext())
                {
                    Tag tag = (Tag)tags.Current;
                    xml.AppendFormat("<Tag directory=\"{0}\" type=\"{1}\" name=\"{2}\">{3}</Tag>", directory.GetType().FullName,
                        tag.TagType, XmlText(tag.TagName), XmlText(tag.Description));
                }
            }
            return xml.Append("</Metadata>").ToString();
        }

        /// <summary>
        /// Makes text fit for XML content and attribute values. Null becomes empty, control
        /// characters below a space other than tab, LF and CR are dropped, and
        /// SecurityElement.Escape replaces the characters &lt;, &gt;, &amp;, " and '. For example,
        /// "a&lt;b" followed by a U+0001 character becomes "a&amp;lt;b".
        /// </summary>
        private static string XmlText(string text)
        {
            StringBuilder kept = new StringBuilder();
            foreach (char c in text ?? string.Empty)
            {
                // XML 不能包含的控制字符被去掉 Control characters that XML can't hold are dropped
                if (c >= ' ' || c == '\t' || c == '\n' || c == '\r')
                    kept.Append(c);
            }
            return SecurityElement.Escape(kept.ToString());
        }

        #endregion

        #region 帖子框架的方法 Methods of the post framework

        /// <summary>
        /// Forwards to PostDataProvider so that gallery implementations read categories the same
        /// way as other post applications.
        /// </summary>
        protected static PostCategory PopulatePostCategoryDataFromIDataRecord(IDataRecord record, ApplicationType applicationType)
        {
            return PostDataProvider.PopulatePostCategoryDataFromIDataRecord(record, applicationType);
        }

        /// <summary>
        /// Also forwards to PostDataProvider, so gallery permissions are filled from reader rows by
        /// the same code as those of other post applications.
        /// </summary>
        protected static void PopulatePermissionFromIDataReader(PermissionBase permission, IDataReader reader)
        {
            PostDataProvider.PopulatePermissionFromIDataReader(permission, reader);
        }

        #endregion
    }
}
