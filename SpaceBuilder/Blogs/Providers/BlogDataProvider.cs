using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Web.Caching;
using System.Data.SqlTypes;
using TunyNet.Common;
using TunyNet.Utils;
using TunyNet.Caching;
using TunyNet.Data;
using TunyNet.Configuration;
using TunyNet.Data.Utils;
using TunyNet.Serialization;
using SpaceBuilder.Components;
using SpaceBuilder.Utils;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Posts.Configuration;
using SpaceBuilder.Blogs.Components;

namespace SpaceBuilder.Blogs.Providers
{
    /// <summary>
    /// Abstract class that defines the Data Access Layer for the blog data provider
    /// </summary>
    public abstract class BlogDataProvider
    {
        #region static class constructor
        /// <summary>
        /// 博客数据提供者Id键名
        /// </summary>
        public static readonly string BlogDataProviderName = "BlogDataProvider";

        /// <summary>
        /// Runs once per AppDomain. A missing or bad provider entry in the config fails here, the
        /// first time this type is used.
        /// </summary>
        static BlogDataProvider()
        {
            CreateDefaultCommonProvider();
        }
        #endregion

        #region static Instance method

        private static BlogDataProvider _defaultInstance = null;
        /// <summary>
        /// 获取博客数据提供者实例
        /// </summary>
        /// <returns>default instance of the BlogDataProvider</returns>
        public static BlogDataProvider Instance()
        {
            // Returns the instance created from config, or null if the cast to BlogDataProvider
            // failed.
            return _defaultInstance;
        }

        /// <summary>
        /// 按指定的数据提供者初始化对象实例
        /// </summary>
        /// <param name="dataProvider">The blog data provider.</param>
        /// <returns></returns>
        public static BlogDataProvider Instance(Provider dataProvider)
        {
            //Attempt to get a ref to the Provider instance from cache
            //If not already in cache then instantiate
            BlogDataProvider provider = WebCache.Get(dataProvider.Name) as BlogDataProvider;
            // Named providers are cached by provider name, so the first call creates the instance
            // and later calls reuse it.
            if (provider == null)
            {
                provider = DataProviders.Invoke(dataProvider) as BlogDataProvider;
                //push it into the cache for further use
                WebCache.Max(dataProvider.Name, provider);
            }
            return provider;
        }


        /// <summary>
        /// 从配置文件加载数据提供者, 完成实例化数据提供者的操作
        /// 这个类主要是为了这些实现类而专门设计的,
        /// 能够从配置文件中直接加载实现类的数据提供者
        /// </summary>
        private static void CreateDefaultCommonProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            // The key must match BlogDataProviderName in the global config's provider list.
            Provider blogDataProvider = (Provider)config.Providers[BlogDataProviderName];
            //create the BlogDataProvider instance
            _defaultInstance = DataProviders.CreateInstance(blogDataProvider) as BlogDataProvider;
        }
        #endregion

        #region static methods

        public static BlogThread PopulateBlogThreadFromIDataReader(IDataReader reader)
        {
            BlogThread thread = new BlogThread();

            // Each of these columns must exist and be non-null. Convert throws on DBNull for int,
            // DateTime and bool.
            thread.PostID = Convert.ToInt32(reader["PostID"]);
            thread.ThreadID = Convert.ToInt32(reader["ThreadID"]);
            thread.SectionID = Convert.ToInt32(reader["SectionID"]);
            thread.UserID = Convert.ToInt32(reader["UserID"]);
            thread.Author = Convert.ToString(reader["Author"]);
            thread.PostDate = Convert.ToDateTime(reader["PostDate"]);
            thread.LastRepliedDate = Convert.ToDateTime(reader["LastRepliedDate"]);
            thread.IsPublic = Convert.ToBoolean(reader["IsPublic"]);
            thread.IsLocked = Convert.ToBoolean(reader["IsLocked"]);
            thread.IsSticky = Convert.ToBoolean(reader["IsSticky"]);
            thread.StickyDate = Convert.ToDateTime(reader["StickyDate"]);
            thread.HitTimes = Convert.ToInt32(reader["HitTimes"]);
            thread.ReplyCount = Convert.ToInt32(reader["ReplyCount"]);
            thread.RssViewTimes = Convert.ToInt32(reader["RssViewTimes"]);
            thread.RatingSum = Convert.ToInt32(reader["RatingSum"]);
            thread.TotalRatings = Convert.ToInt32(reader["TotalRatings"]);
            thread.Subject = Convert.ToString(reader["Subject"]);
            thread.Body = Convert.ToString(reader["Body"]);
            // The stored ints are cast to enums without a range check.
            thread.PostConfig = (BlogPostConfig)Convert.ToInt32(reader["PostConfig"]);
            thread.BlogPostType = (BlogPostType)Convert.ToInt32(reader["PostType"]);
            thread.PostMediaType = (PostMediaType)Convert.ToInt32(reader["PostMediaType"]);
            thread.UserHostAddress = Convert.ToString(reader["UserHostAddress"]);
            thread.Excerpt = Convert.ToString(reader["Excerpt"]);

            #region reader contain fileds which maybe not exists, so must create a filter

            // AttachmentFilename is present only in some result sets, so the schema is checked
            // before the column is read, to avoid an error when it is missing.
            DataTable schemaTable = reader.GetSchemaTable();
            foreach (DataRow row in schemaTable.Rows)
            {
                if (Convert.ToString(row["ColumnName"]).Equals("AttachmentFilename", StringComparison.CurrentCultureIgnoreCase))
                {
                    // A DBNull filename becomes null rather than an empty string.
                    if (reader["AttachmentFilename"] == DBNull.Value)
                        thread.AttachmentFilename = null;
                    else
                        thread.AttachmentFilename = Convert.ToString(reader["AttachmentFilename"]);

                    // Stops once the column is found.
                    break;
                }
            }

            #endregion

            // Extra properties come from the serialized columns shared with other modules.
            thread.SetSerializerData(CommonDataProvider.PopulateSerializerDataFromIDataReader(reader));

            return thread;
        }

        /// <summary>
        /// Populates the post meta data from IDataReader
        /// </summary>
        public static BlogPost PopulateBlogPostFromIDataReader(IDataReader reader)
        {
            BlogPost post = new BlogPost();
            // ParentID 0 marks the thread's own post, any other value a comment. DeletePost relies
            // on this.
            post.PostID = Convert.ToInt32(reader["PostID"]);
            post.ParentID = Convert.ToInt32(reader["ParentID"]);
            post.ThreadID = Convert.ToInt32(reader["ThreadID"]);
            post.SectionID = Convert.ToInt32(reader["SectionID"]);
            post.UserID = Convert.ToInt32(reader["UserID"]);
            post.Author = Convert.ToString(reader["Author"]);
            post.Subject = Convert.ToString(reader["Subject"]);
            post.Body = Convert.ToString(reader["Body"]);
            post.BlogPostType = (BlogPostType)Convert.ToInt32(reader["PostType"]);
            post.PostMediaType = (PostMediaType)Convert.ToInt32(reader["PostMediaType"]);
            post.IsApproved = Convert.ToBoolean(reader["IsApproved"]);
            post.UserHostAddress = Convert.ToString(reader["UserHostAddress"]);
            post.PostDate = Convert.ToDateTime(reader["PostDate"]);
            post.TitleUrl = Convert.ToString(reader["TitleUrl"]);
            return post;
        }

        /// <summary>
        /// Populates the PostSection meta data from IDataReader
        /// </summary>
        /// <param name="dr">The data reader.</param>
        public static Weblog PopulateBlogSectionFromIDataReader(IDataReader dr)
        {
            Weblog section = new Weblog();

            section.SectionID = Convert.ToInt32(dr["SectionID"]);
            section.ApplicationKey = Convert.ToString(dr["ApplicationKey"]);
            section.SectionName = Convert.ToString(dr["SectionName"]);
            section.Description = Convert.ToString(dr["Description"]);
            section.IsActive = Convert.ToBoolean(dr["IsActive"]);
            section.IsSearchable = Convert.ToBoolean(dr["IsSearchable"]);
            section.EnableAnonymousPosting = Convert.ToBoolean(dr["EnableAnonymousPosting"]);
            section.CreateDate = Convert.ToDateTime(dr["CreateDate"]);
            // MostRecentPostDate may be null for a blog with no posts; the default value is then
            // kept.
            if (dr["MostRecentPostDate"] != DBNull.Value)
                section.MostRecentPostDate = Convert.ToDateTime(dr["MostRecentPostDate"]);
            section.PostCount = Convert.ToInt32(dr["PostCount"]);
            section.CommentCount = Convert.ToInt32(dr["CommentCount"]);
            section.Points = Convert.ToInt32(dr["Points"]);
            section.HitTimes = Convert.ToInt32(dr["HitTimes"]);
            section.WeekHitTimes = Convert.ToInt32(dr["WeekHitTimes"]);
            section.SetSerializerData(CommonDataProvider.PopulateSerializerDataFromIDataReader(dr));

            return section;
        }
        #endregion

        #region abstact methods to be implemented by classes deriving from this class
        /// <summary>
        /// 创建/更新 博客文章
        /// </summary>
        public abstract BlogThread CreateUpdateThread(BlogThread thread, DataProviderAction action);
        /// <summary>
        /// 创建/更新 博客评论
        /// </summary>
        public abstract BlogPost CreateUpdatePost(BlogPost post, DataProviderAction action);
        /// <summary>
        /// Deletes the post.
        /// </summary>
        /// <param name="postID">The post ID.</param>
        public abstract void DeletePost(int postID);
        /// <summary>
        /// Creates the update post section.
        /// </summary>
        /// <returns></returns>
        public abstract Weblog CreateUpdateSection(Weblog weblog, DataProviderAction action);
        /// <summary>
        /// Deletes the blog section.
        /// </summary>
        /// <param name="sectionID">The blog section ID.</param>
        public abstract void DeleteSection(int sectionID);

        /// <summary>
        /// Approves the post.
        /// </summary>
        /// <param name="isApproved">Whether the post is approved.</param>
        public abstract void ApprovePost(int postID, bool isApproved);

        /// <summary>
        /// Gets a single blog thread object based on the ID
        /// </summary>
        /// <param name="postID">The post ID</param>
        public abstract BlogThread GetBlogThread(int postID, bool isApprovedFilter, bool includeTags);

        /// <summary>
        /// Gets a BlogPost given a post ID
        /// </summary>
        /// <param name="postID">The post ID.</param>
        /// <returns>BlogPost</returns>
        public abstract BlogPost GetBlogPost(int postID, bool isApprovedFilter);

        /// <summary>
        /// 获取主题列表
        /// </summary>
        /// <param name="query">The thread query.</param>
        public abstract PagingDataSet<BlogThread> GetBlogThreads(BlogThreadQuery query);

        /// <summary>
        /// Gets a PagingDataSet of BlogPost objects.
        /// </summary>
        /// <param name="query">The comment query.</param>
        /// <returns>PagingDataSet</returns>
        public abstract PagingDataSet<BlogPost> GetBlogComments(BlogCommentQuery query);

        /// <summary>
        /// Gets a blog section from ApplicationKey
        /// </summary>
        /// <param name="applicationKey">The application key.</param>
        /// <returns>Weblog object</returns>
        public abstract Weblog GetBlogSection(string applicationKey);

        /// <summary>
        /// Gets a blog section from section ID
        /// </summary>
        /// <param name="sectionID">The section ID.</param>
        /// <returns>Weblog</returns>
        public abstract Weblog GetBlogSection(int sectionID);

        /// <summary>
        /// Gets a collection of blog sections
        /// </summary>
        /// <param name="query">The blog query.</param>
        /// <returns>PagingDataSet</returns>
        public abstract PagingDataSet<Weblog> GetBlogSections(BlogQuery query);

        /// <summary>
        /// 获取指定板块下全部成员（全部用户组）权限
        /// 返回数据以权限标识作为索引的权限对象
        /// </summary>
        /// <param name="sectionID"></param>
        /// <returns></returns>
        public abstract Dictionary<string, PermissionBase> GetPermissions(int sectionID);

        /// <summary>
        /// 按月统计文章发表数量
        /// </summary>
        /// <returns>Archive</returns>
        public abstract List<ArchiveDataItem> GetStatByMonths(int sectionID);

        /// <summary>
        /// 按日统计某月的文章发表数量
        /// </summary>
        /// <param name="sectionID"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public abstract Dictionary<int, ArchiveDataItem> GetStatByMonth(int sectionID, DateTime month);
        #endregion
    }
}
