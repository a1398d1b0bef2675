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
    }
}
