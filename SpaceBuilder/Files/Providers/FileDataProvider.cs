/*
 * Abstract base for the file module's data access. The static constructor looks up the provider
 * entry named FileDataProvider in GlobalConfig and builds the default instance through
 * DataProviders.CreateInstance; Instance() returns that instance. Instance(Provider) instead finds
 * or builds an instance per provider name and keeps it in WebCache. The static Populate helpers
 * map IDataReader rows into FileSection, FileThread and FileComment objects. Concrete subclasses
 * implement the abstract section, thread, comment, approval, deletion and permission operations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SpaceBuilder.Files.Components;
using SpaceBuilder.Posts;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using TunyNet.Common;
using TunyNet.Configuration;
using TunyNet.Data.Utils;
using TunyNet.Serialization;

namespace SpaceBuilder.Files.Providers
{
	/// <summary>
	/// 定义数据供应程序平台类。
	/// </summary>
	public abstract class FileDataProvider {

        /// <summary>
        /// 提供程序的名称
        /// </summary>
        public static readonly string FileDataProviderName;
        
        /// <summary>
        /// 默认的提供程序实例
        /// </summary>
        private static FileDataProvider _defaultInstance = null;

		/// <summary>
        /// 静态初始化器
        /// </summary>
        static FileDataProvider()
		{
			// The name must be set before CreateDefaultCommonProvider runs, because that method
			// uses it as the key into config.Providers.
			FileDataProviderName = "FileDataProvider";

            //创建默认的提供程序实例
            CreateDefaultCommonProvider();
		}
		
        /// <summary>
        /// 获取配置的默认提供程序实例。
        /// </summary>
        /// <returns></returns>
        public static FileDataProvider Instance()
        {
            // Returns the single instance built by the static constructor. It is null if the
            // configured type does not derive from FileDataProvider, because the creation uses an
            // "as" cast.
            return _defaultInstance;
        }
        
        /// <summary>
        /// 获取提供程序实例。
        /// </summary>
        /// <param name="dataProvider"></param>
        /// <returns></returns>
        public static FileDataProvider Instance(Provider dataProvider)
        {
            // WebCache serves as a registry keyed by the provider's Name. On a miss the provider
            // is built with DataProviders.Invoke and stored with WebCache.Max, so later calls with
            // the same name reuse that object.
            FileDataProvider provider = TunyNet.Caching.WebCache.Get(dataProvider.Name) as FileDataProvider;

            if (provider == null)
            {
                provider = DataProviders.Invoke(dataProvider) as FileDataProvider;
                TunyNet.Caching.WebCache.Max(dataProvider.Name, provider);
            }

            return provider;
        }
        
        /// <summary>
		/// Creates the configured <see cref="FileDataProvider"/> implementation and sets the
		/// <see cref="_defaultInstance"/> field to point to it.
		/// </summary>
		private static void CreateDefaultCommonProvider()
		{
			//从配置中获取配置提供程序...
            GlobalConfig config = GlobalConfig.GetConfig();

            //获取配置信息
            Provider provider = (Provider)config.Providers[FileDataProviderName];

            //通过配置提供程序名称创建提供程序实例
            _defaultInstance = DataProviders.CreateInstance(provider) as FileDataProvider;
		}

        #region 辅助方法
        /// <summary>
        /// 数据对象填充方法。
        /// </summary>
        /// <param name="dr"></param>
        public static FileSection PopulateFileSectionFromIDataReader(IDataReader dr)
        {
            FileSection fileSection = new FileSection();
            fileSection.SectionID = (int)dr["SectionID"];
            // Columns here are cast directly, so each must be non-null and of exactly the cast
            // type, or the cast throws.
            fileSection.ApplicationKey = (string)dr["ApplicationKey"];
            fileSection.ParentID = (int)dr["ParentID"];
            
            fileSection.GroupID = (int)dr["GroupID"];
            fileSection.ClubID = (int)dr["ClubID"];
            fileSection.SectionName = (string)dr["SectionName"];
            fileSection.Description = (string)dr["Description"];
            fileSection.SortOrder = (int)dr["SortOrder"];
            // Flags go through Convert.ToBoolean, which accepts bit or numeric columns as well as
            // booleans.
            fileSection.IsActive = Convert.ToBoolean(dr["IsActive"]);
            fileSection.IsSearchable = Convert.ToBoolean(dr["IsSearchable"]);
            fileSection.CreateDate = (DateTime)dr["CreateDate"];
            // MostRecentPostDate is the only column checked for DBNull. When it is null the
            // property keeps whatever value a new FileSection gives it.
            if (dr["MostRecentPostDate"] != DBNull.Value)
                fileSection.MostRecentPostDate = (DateTime)dr["MostRecentPostDate"];
            fileSection.MostRecentPostAuthorID = (int)dr["MostRecentPostAuthorID"];
            fileSection.MostRecentPostAuthor = (string)dr["MostRecentPostAuthor"];
            fileSection.MostRecentPostID = (int)dr["MostRecentPostID"];
            fileSection.MostRecentThreadID = (int)dr["MostRecentThreadID"];
            fileSection.MostRecentPostSubject = (string)dr["MostRecentPostSubject"];
            fileSection.EnableAnonymousPosting = Convert.ToBoolean(dr["EnableAnonymousPosting"]);

            fileSection.TotalPosts = (int)dr["TotalPosts"];
            fileSection.TotalThreads = (int)dr["TotalThreads"];
            fileSection.Points = (int)dr["Points"];
            fileSection.HitTimes = (int)dr["HitTimes"];
            fileSection.WeekHitTimes = (int)dr["WeekHitTimes"];

            // The serialized extra properties are read by the shared CommonDataProvider helper and
            // attached to the section.
            SerializerData serializerData = SpaceBuilder.Components.CommonDataProvider.PopulateSerializerDataFromIDataReader(dr);
            fileSection.SetSerializerData(serializerData);

            return fileSection;
        }

        public static FileThread PopulateFileThreadFromIDataReader(IDataReader dr)
        {
            FileThread thread = new FileThread();

            // Thread fields use Convert, so integer columns of any width are accepted.
            // Convert.ToString turns DBNull into an empty string, but the Int32, DateTime and
            // Boolean conversions throw on DBNull.
            thread.PostID = Convert.ToInt32(dr["PostID"]);
            thread.ThreadID = Convert.ToInt32(dr["ThreadID"]);
            thread.SectionID = Convert.ToInt32(dr["SectionID"]);
            thread.UserID = Convert.ToInt32(dr["UserID"]);
            thread.Author = Convert.ToString(dr["Author"]);
            thread.PostDate = Convert.ToDateTime(dr["PostDate"]);
            thread.LastRepliedDate = Convert.ToDateTime(dr["LastRepliedDate"]);
            thread.IsPublic = Convert.ToBoolean(dr["IsPublic"]);
            thread.IsLocked = Convert.ToBoolean(dr["IsLocked"]);
            thread.IsSticky = Convert.ToBoolean(dr["IsSticky"]);
            thread.StickyDate = Convert.ToDateTime(dr["StickyDate"]);
            thread.HitTimes = Convert.ToInt32(dr["HitTimes"]);
            thread.ReplyCount = Convert.ToInt32(dr["ReplyCount"]);
            thread.RssViewTimes = Convert.ToInt32(dr["RssViewTimes"]);
            thread.RatingSum = Convert.ToInt32(dr["RatingSum"]);
            thread.TotalRatings = Convert.ToInt32(dr["TotalRatings"]);
            thread.Downloads = Convert.ToInt32(dr["Downloads"]);
            thread.Subject = Convert.ToString(dr["Subject"]);
            thread.Body = Convert.ToString(dr["Body"]);
            thread.UserHostAddress = Convert.ToString(dr["UserHostAddress"]);

            // AttachmentFilename is checked for DBNull explicitly, so a missing name becomes null
            // rather than the empty string Convert.ToString would return.
            if (dr["AttachmentFilename"] == System.DBNull.Value)
                thread.AttachmentFilename = null;
            else
                thread.AttachmentFilename = Convert.ToString(dr["AttachmentFilename"]);

            thread.SetSerializerData(SpaceBuilder.Components.CommonDataProvider.PopulateSerializerDataFromIDataReader(dr));

            return thread;
        }

        public static FileComment PopulateFileCommentFromIDataReader(IDataReader dr)
        {
            FileComment comment = new FileComment();

            comment.PostID = Convert.ToInt32(dr["PostID"]);
            comment.ParentID = Convert.ToInt32(dr["ParentID"]);
            comment.ThreadID = Convert.ToInt32(dr["ThreadID"]);
            comment.SectionID = Convert.ToInt32(dr["SectionID"]);
            comment.UserID = Convert.ToInt32(dr["UserID"]);
            comment.Author = Convert.ToString(dr["Author"]);
            comment.Subject = Convert.ToString(dr["Subject"]);
            comment.Body = Convert.ToString(dr["Body"]);
            comment.IsApproved = Convert.ToBoolean(dr["IsApproved"]);
            // PostType and PostMediaType are read as 16-bit numbers and cast to their enums. The
            // cast accepts any number, even one with no matching member.
            comment.PostType = (PostContentType)Convert.ToInt16(dr["PostType"]);
            comment.PostMediaType = (PostMediaType)Convert.ToInt16(dr["PostMediaType"]);
            comment.UserHostAddress = Convert.ToString(dr["UserHostAddress"]);
            comment.PostDate = Convert.ToDateTime(dr["PostDate"]);

            comment.SetSerializerData(SpaceBuilder.Components.CommonDataProvider.PopulateSerializerDataFromIDataReader(dr));

            return comment;  
        }
        #endregion

        #region FileSections
        public abstract FileSection CreateUpdateSection(FileSection section, DataProviderAction action);
        public abstract void DeleteSection(int sectionID);
        public abstract FileSection GetSection(int sectionID);
        public abstract FileSection GetSection(string applicationKey);
        public abstract PagingDataSet<FileSection> GetSections(FileSectionQuery query);
        #endregion

        #region 文件贴子相关方法
        public abstract IList<PostCategory> GetFileThreadCategories(int postID);
        public abstract void UpdateFileThreadCategories(int sectionID, int postID, params string[] categoryList);
        /// <summary>
        /// FilePosts.CreateThread expects this call to leave a positive PostID on the thread; only
        /// then does it bind and save the attachment.
        /// </summary>
        public abstract void CreateThread(FileThread thread);
        public abstract void UpdateThread(FileThread thread);
        public abstract FileThread GetThread(int postID, bool includeTags);
        /// <summary>
        /// When FilePosts runs with caching on, these query methods are reached only on a cache
        /// miss for query.CacheKey.
        /// </summary>
        public abstract PagingDataSet<FileThread> GetThreads(FileThreadQuery query);
        #endregion

        #region 文件评论相关方法
        public abstract void CreateComment(FileComment comment);
        public abstract PagingDataSet<FileComment> GetFileComments(FileCommentQuery query);
        #endregion

        #region FileShared
        public abstract void ApprovePost(int postID, bool isApproved);
        /// <summary>
        /// DeletePost is shared: FilePosts calls it both to remove a whole thread and to remove a
        /// single comment by its post ID.
        /// </summary>
        public abstract void DeletePost(int postID);
        #endregion

        #region 权限管理方法
        public abstract Dictionary<string, PermissionBase> GetPermissions(int sectionID);
        #endregion
	}
}
