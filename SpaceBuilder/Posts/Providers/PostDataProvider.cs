using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security;
using System.Text;
using TunyNet.Caching;
using TunyNet.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Posts.Providers
{
    /// <summary>
    /// 各应用共用的帖子数据：附件和版块权限
    /// Abstract data access shared by the post applications: attachments and section permissions.
    /// </summary>
    public abstract class PostDataProvider
    {
        #region Instance

        public static readonly string PostDataProviderName = "PostDataProvider";

        private static PostDataProvider _defaultInstance = null;

        static PostDataProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            Provider postDataProvider = (Provider)config.Providers[PostDataProviderName];
            _defaultInstance = DataProviders.CreateInstance(postDataProvider) as PostDataProvider;
        }

        public static PostDataProvider Instance()
        {
            return _defaultInstance;
        }

        #endregion

        #region Attachments

        /// <summary>
        /// 保存附件，返回附件ID
        /// Stores an attachment and returns its ID.
        /// </summary>
        public abstract int AddPostAttachment(PostAttachment attachment, ApplicationType applicationType);

        /// <summary>
        /// 删除帖子的全部附件
        /// Deletes all the post's attachments.
        /// </summary>
        public abstract void DeleteAttachments(int postID, ApplicationType applicationType);

        #endregion

        #region Permissions

        /// <summary>
        /// 从数据行读取一个角色的权限
        /// Reads a role's permission from a row: SectionID, RoleID, RoleName, AllowMask, DenyMask.
        /// </summary>
        public static void PopulatePermissionFromIDataReader(PermissionBase permission, IDataReader reader)
        {
            permission.SectionID = Convert.ToInt32(reader["SectionID"]);
            permission.RoleID = Convert.ToInt32(reader["RoleID"]);
            permission.RoleName = Convert.ToString(reader["RoleName"]);
            permission.AllowMask = (Permission)Convert.ToInt64(reader["AllowMask"]);
            permission.DenyMask = (Permission)Convert.ToInt64(reader["DenyMask"]);
        }

        #endregion

        #region 文件库和相册用到的附件方法 Attachment methods the file and photo galleries use

        /// <summary>
        /// 临时附件转为帖子的附件，返回附件连同内容（转换之前的），找不到时返回null
        /// Makes a temporary attachment the post's; returns it with its content as it was before,
        /// or null when there is none.
        /// </summary>
        public abstract PostAttachment ToggleTemporaryPostAttachment(ApplicationType applicationType, Guid attachmentGuid, string friendlyFileName, bool deleteContent, int postID);

        /// <summary>
        /// 帖子的附件描述（不含内容）
        /// The descriptions of the post's attachments, without content.
        /// </summary>
        public abstract List<PostAttachment> GetPostAttachments(int postID, ApplicationType applicationType);

        /// <summary>
        /// 用户在版块中上传、尚未归入帖子的临时附件
        /// The user's temporary attachments in the section, not yet bound to a post.
        /// </summary>
        public abstract List<TempPostAttachment> GetTemporaryPostAttachments(int sectionID, int userID);

        /// <summary>
        /// 把用户在版块中的临时附件归入帖子，返回它们
        /// Binds the user's temporary attachments in the section to the post and returns them.
        /// </summary>
        public abstract List<TempPostAttachment> ToggleTemporaryPostAttachments(ApplicationType applicationType, int sectionID, int postID, int userID, bool removeContent);

        /// <summary>
        /// 附件连同数据库中的内容，没有时返回null
        /// The attachment with its content in the database, or null.
        /// </summary>
        public abstract PostAttachment GetPostAttachment(int attachmentID);

        /// <summary>
        /// 从数据行读取附件；有 Content 列且不为空时也读取内容
        /// Reads an attachment from a row, and its content when the row has a Content that is not
        /// null.
        /// </summary>
        public static PostAttachment PopulatePostAttachmentFromIDataReader(IDataReader reader)
        {
            PostAttachment attachment = new PostAttachment();
            PopulatePostAttachmentFromIDataReader(attachment, reader);
            return attachment;
        }

        public static void PopulatePostAttachmentFromIDataReader(PostAttachment attachment, IDataReader reader)
        {
            attachment.AttachmentID = Convert.ToInt32(reader["AttachmentID"]);
            attachment.PostID = Convert.ToInt32(reader["PostID"]);
            attachment.SectionID = Convert.ToInt32(reader["SectionID"]);
            attachment.UserID = Convert.ToInt32(reader["UserID"]);
            attachment.FileName = Convert.ToString(reader["FileName"]);
            attachment.FriendlyFileName = Convert.ToString(reader["FriendlyFileName"]);
            attachment.ContentType = Convert.ToString(reader["ContentType"]);
            attachment.Length = Convert.ToInt64(reader["ContentSize"]);
            attachment.Width = Convert.ToInt32(reader["Width"]);
            attachment.Height = Convert.ToInt32(reader["Height"]);
            attachment.IsRemote = Convert.ToBoolean(reader["IsRemote"]);
            if (reader["AttachmentGuid"] != DBNull.Value)
                attachment.AttachmentGuid = new Guid(Convert.ToString(reader["AttachmentGuid"]));
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (string.Equals(reader.GetName(i), "Content", StringComparison.OrdinalIgnoreCase) && !reader.IsDBNull(i))
                    attachment.Content = new MemoryStream((byte[])reader[i]);
            }
        }

        #endregion

        #region 帖子分类 Post categories

        /// <summary>
        /// 创建分类，返回新的 CategoryID
        /// Creates a category and returns its new CategoryID.
        /// </summary>
        public abstract int CreatePostCategory(PostCategory category);

        /// <summary>
        /// 版块中按名称找到的分类，没有时返回null
        /// The section's category of that name, or null.
        /// </summary>
        public abstract PostCategory GetPostCategory(ApplicationType applicationType, string categoryName, int sectionID);

        /// <summary>
        /// 从数据行读取分类，applicationType 为所属的应用
        /// Reads a category of the given application from a row.
        /// </summary>
        public static PostCategory PopulatePostCategoryDataFromIDataRecord(IDataRecord record, ApplicationType applicationType)
        {
            PostCategory category = new PostCategory();
            category.ApplicationType = applicationType;
            category.CategoryID = Convert.ToInt32(record["CategoryID"]);
            category.SectionID = Convert.ToInt32(record["SectionID"]);
            category.CategoryName = Convert.ToString(record["CategoryName"]);
            category.Description = Convert.ToString(record["Description"]);
            category.ParentID = Convert.ToInt32(record["ParentID"]);
            category.IsEnabled = Convert.ToBoolean(record["IsEnabled"]);
            category.FeaturedPostID = Convert.ToInt32(record["FeaturedPostID"]);
            category.CreateDate = Convert.ToDateTime(record["CreateDate"]);
            category.TotalThreads = Convert.ToInt32(record["TotalThreads"]);
            if (record["MostRecentPostDate"] != DBNull.Value)
                category.MostRecentPostDate = Convert.ToDateTime(record["MostRecentPostDate"]);
            return category;
        }

        /// <summary>
        /// 分类名称列表转换成XML：&lt;Categories&gt;&lt;Category&gt;名称&lt;/Category&gt;...&lt;/Categories&gt;
        /// Turns a list of category names into XML:
        /// &lt;Categories&gt;&lt;Category&gt;name&lt;/Category&gt;...&lt;/Categories&gt;.
        /// </summary>
        public static string ConvertCategoriesToXML(string[] categoryNames)
        {
            StringBuilder xml = new StringBuilder("<Categories>");
            if (categoryNames != null)
            {
                foreach (string name in categoryNames)
                {
                    if (name != null && name.Trim().Length > 0)
                        xml.Append("<Category>").Append(SecurityElement.Escape(name.Trim())).Append("</Category>");
                }
            }
            return xml.Append("</Categories>").ToString();
        }

        #endregion

        #region 内容选择器用到的方法 Methods the content selector uses

        /// <summary>
        /// 栏目中的全部附件（不含内容），先上传的在前
        /// All the attachments of a section, without their content, the first uploaded first.
        /// </summary>
        public abstract List<PostAttachment> GetPostAttachmentsBySectionID(int sectionID, ApplicationType applicationType);

        /// <summary>
        /// 栏目的全部分类，按名称
        /// All the categories of a section, by name.
        /// </summary>
        public abstract List<PostCategory> GetPostCategories(ApplicationType applicationType, int sectionID);

        /// <summary>
        /// 应用的一个附件（不含内容），没有时为 null
        /// One of the application's attachments, without its content; null when there is none.
        /// </summary>
        public abstract PostAttachment GetPostAttachment(int attachmentID, ApplicationType applicationType);

        #endregion
    }
}
