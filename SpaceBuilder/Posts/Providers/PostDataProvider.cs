using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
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

        #region Attachments of posts and temporary attachments

        /// <summary>
        /// 帖子的全部附件
        /// All the post's attachments.
        /// </summary>
        public abstract List<PostAttachment> GetPostAttachments(int postID, ApplicationType applicationType);

        public abstract List<TempPostAttachment> GetTemporaryPostAttachments(int sectionID, int userID);

        /// <summary>
        /// 把临时附件归入帖子，返回它们
        /// Binds the temporary attachments to the post and returns them.
        /// </summary>
        public abstract List<TempPostAttachment> ToggleTemporaryPostAttachments(ApplicationType applicationType, int sectionID, int postID, int userID, bool removeContent);

        /// <summary>
        /// 从数据行读取附件：AttachmentID, PostID, SectionID, UserID, FileName, FriendlyFileName, ContentType, ContentSize, Width, Height, IsRemote, Content
        /// Reads an attachment from a row.
        /// </summary>
        public static void PopulatePostAttachmentFromIDataReader(PostAttachment attachment, IDataReader reader)
        {
            attachment.AttachmentID = Convert.ToInt32(reader["AttachmentID"]);
            attachment.PostID = Convert.ToInt32(reader["PostID"]);
            attachment.SectionID = Convert.ToInt32(reader["SectionID"]);
            attachment.UserID = Convert.ToInt32(reader["UserID"]);
            attachment.FileName = Convert.ToString(reader["FileName"]);
            attachment.FriendlyFileName = Convert.ToString(reader["FriendlyFileName"]);
            attachment.ContentType = Convert.ToString(reader["ContentType"]);
            attachment.Length = Convert.ToInt32(reader["ContentSize"]);
            attachment.Width = Convert.ToInt32(reader["Width"]);
            attachment.Height = Convert.ToInt32(reader["Height"]);
            attachment.IsRemote = Convert.ToBoolean(reader["IsRemote"]);
            if (reader["Content"] != DBNull.Value)
                attachment.Content = new MemoryStream((byte[])reader["Content"]);
        }

        #endregion
    }
}
