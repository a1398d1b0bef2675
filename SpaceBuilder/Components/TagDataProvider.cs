using System;
using System.Collections.Generic;
using System.Data;
using TunyNet.Caching;
using TunyNet.Configuration;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户标签的数据提供者
    /// Abstract data access for users' tags.
    /// </summary>
    public abstract class TagDataProvider
    {
        #region Instance

        public static readonly string TagDataProviderName = "TagDataProvider";

        private static TagDataProvider _defaultInstance = null;

        static TagDataProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            Provider tagDataProvider = (Provider)config.Providers[TagDataProviderName];
            _defaultInstance = DataProviders.CreateInstance(tagDataProvider) as TagDataProvider;
        }

        public static TagDataProvider Instance()
        {
            return _defaultInstance;
        }

        #endregion

        #region User Tags

        public abstract List<UserTag> GetUserTags(int userID, TagType tagType);

        public abstract int CreateUserTag(UserTag tag);

        /// <summary>
        /// 给内容加上标签
        /// Puts the tags on the item.
        /// </summary>
        public abstract void PasteUserTag(int itemID, int[] tagIDs);

        /// <summary>
        /// 去掉用户某类标签中这些内容的标签
        /// Takes the user's tags of this type off the items.
        /// </summary>
        public abstract void DeleteItemsInUserTags(int userID, TagType tagType, int[] itemIDs);

        /// <summary>
        /// 从数据行读取标签；isComplete 为 false 时只读 TagID 和 TagName
        /// Reads a tag from a row; with isComplete false only TagID and TagName are read.
        /// </summary>
        public static UserTag PopulateUserTagFromIDataReader(IDataReader reader)
        {
            return PopulateUserTagFromIDataReader(reader, true);
        }

        public static UserTag PopulateUserTagFromIDataReader(IDataReader reader, bool isComplete)
        {
            UserTag tag = new UserTag();
            tag.TagID = Convert.ToInt32(reader["TagID"]);
            tag.TagName = Convert.ToString(reader["TagName"]);
            if (isComplete)
            {
                tag.UserID = Convert.ToInt32(reader["UserID"]);
                tag.TagType = (TagType)Convert.ToInt32(reader["TagType"]);
                tag.ItemCount = Convert.ToInt32(reader["ItemCount"]);
            }
            return tag;
        }

        #endregion

        #region Club Tags

        public abstract List<ClubTag> GetClubTags(int clubID);

        public abstract int CreateClubTag(ClubTag tag);

        /// <summary>
        /// 删除圈子的标签
        /// Deletes the club's tag.
        /// </summary>
        public abstract void DeleteClubTag(int tagID, int clubID);

        public static ClubTag PopulateClubTagFromIDataReader(IDataReader reader)
        {
            ClubTag tag = new ClubTag();
            tag.TagID = Convert.ToInt32(reader["TagID"]);
            tag.ClubID = Convert.ToInt32(reader["ClubID"]);
            tag.TagName = Convert.ToString(reader["TagName"]);
            tag.ItemCount = Convert.ToInt32(reader["ItemCount"]);
            tag.CreatedDate = Convert.ToDateTime(reader["CreatedDate"]);
            return tag;
        }

        #endregion
    }
}
