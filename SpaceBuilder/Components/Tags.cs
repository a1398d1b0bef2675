using System;
using System.Collections.Generic;
using TunyNet.Caching;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户标签的业务逻辑
    /// Users' tags.
    /// </summary>
    public static class Tags
    {
        private static readonly string UserTagsCacheKey = "UserTags::UserID:{0}-TagType:{1}";

        /// <summary>
        /// 获取用户某类的标签
        /// A user's tags of one type; cacheable keeps them in the cache, flush reads them anew.
        /// </summary>
        public static List<UserTag> GetUserTags(int userID, TagType tagType, bool cacheable, bool flush)
        {
            string key = string.Format(UserTagsCacheKey, userID, (int)tagType);
            List<UserTag> tags = flush ? null : WebCache.Get(key) as List<UserTag>;
            if (tags == null)
            {
                tags = TagDataProvider.Instance().GetUserTags(userID, tagType);
                if (cacheable)
                    WebCache.Insert(key, tags, WebCache.MinuteFactor * 5);
                else
                    WebCache.Remove(key);
            }
            return tags;
        }

        /// <summary>
        /// 创建用户标签，返回新的 TagID
        /// Creates a user's tag and returns its TagID.
        /// </summary>
        public static int CreateUserTag(UserTag tag)
        {
            tag.TagID = TagDataProvider.Instance().CreateUserTag(tag);
            WebCache.Remove(string.Format(UserTagsCacheKey, tag.UserID, (int)tag.TagType));
            return tag.TagID;
        }

        /// <summary>
        /// 给内容加上标签
        /// Puts the tags on the item.
        /// </summary>
        public static void PasteUserTag(int itemID, int[] tagIDs)
        {
            TagDataProvider.Instance().PasteUserTag(itemID, tagIDs);
        }

        /// <summary>
        /// 去掉用户某类标签中这个内容的标签
        /// Takes the user's tags of this type off the item.
        /// </summary>
        public static void DeleteItemInUserTags(int userID, TagType tagType, int itemID)
        {
            DeleteItemsInUserTags(userID, tagType, new int[] { itemID });
        }

        public static void DeleteItemsInUserTags(int userID, TagType tagType, int[] itemIDs)
        {
            TagDataProvider.Instance().DeleteItemsInUserTags(userID, tagType, itemIDs);
            WebCache.Remove(string.Format(UserTagsCacheKey, userID, (int)tagType));
        }

        #region 圈子标签 Club tags

        private static readonly string ClubTagsCacheKey = "ClubTags::ClubID:{0}";

        /// <summary>
        /// 圈子的标签，按名称
        /// The club's tags by name.
        /// </summary>
        public static List<ClubTag> GetClubTags(int clubID)
        {
            string key = string.Format(ClubTagsCacheKey, clubID);
            List<ClubTag> tags = WebCache.Get(key) as List<ClubTag>;
            if (tags == null)
            {
                tags = TagDataProvider.Instance().GetClubTags(clubID);
                WebCache.Insert(key, tags, WebCache.MinuteFactor * 5);
            }
            return tags;
        }

        /// <summary>
        /// 圈子的标签，不属于这个圈子时为null
        /// The club's tag; null when it is not the club's.
        /// </summary>
        public static ClubTag GetClubTag(int tagID, int clubID)
        {
            return GetClubTags(clubID).Find(delegate(ClubTag tag) { return tag.TagID == tagID; });
        }

        /// <summary>
        /// 创建圈子标签，返回新的 TagID
        /// Creates a club's tag and returns its TagID.
        /// </summary>
        public static int CreateClubTag(ClubTag tag)
        {
            tag.TagID = TagDataProvider.Instance().CreateClubTag(tag);
            WebCache.Remove(string.Format(ClubTagsCacheKey, tag.ClubID));
            return tag.TagID;
        }

        /// <summary>
        /// 删除圈子的标签（不属于这个圈子时不删除）
        /// Deletes the club's tag; one that is not the club's is left alone.
        /// </summary>
        public static void DeleteClubTag(int tagID, int clubID)
        {
            TagDataProvider.Instance().DeleteClubTag(tagID, clubID);
            WebCache.Remove(string.Format(ClubTagsCacheKey, clubID));
        }

        #endregion
    }
}
