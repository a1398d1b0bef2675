using System;
using System.Collections.Generic;
using TunyNet.Caching;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户等级
    /// User ranks.
    /// </summary>
    public static class UserRanks
    {
        private static readonly string CacheKey = "UserRanks";

        /// <summary>
        /// 全部用户等级，按级数排列（缓存5分钟）
        /// All the user ranks by their numbers, in order; cached for five minutes.
        /// </summary>
        public static Dictionary<int, UserRank> GetAllUserRanks()
        {
            Dictionary<int, UserRank> ranks = WebCache.Get(CacheKey) as Dictionary<int, UserRank>;
            if (ranks == null)
            {
                ranks = new Dictionary<int, UserRank>();
                foreach (UserRank userRank in CommonDataProvider.Instance().GetUserRanks())
                    ranks[userRank.Rank] = userRank;
                WebCache.Insert(CacheKey, ranks, WebCache.MinuteFactor * 5);
            }
            return ranks;
        }

        /// <summary>
        /// 某一级的用户等级，没有时返回null
        /// The user rank with this number, or null.
        /// </summary>
        public static UserRank GetUserRank(int rank)
        {
            return GetUserRank(rank, true);
        }

        /// <summary>
        /// 某一级的用户等级，没有时返回null；cacheable 为 false 时从数据库读取
        /// The user rank with this number, or null; with cacheable false it is read anew.
        /// </summary>
        public static UserRank GetUserRank(int rank, bool cacheable)
        {
            if (!cacheable)
                WebCache.Remove(CacheKey);
            UserRank userRank;
            return GetAllUserRanks().TryGetValue(rank, out userRank) ? userRank : null;
        }

        /// <summary>
        /// 添加用户等级；这一级已经存在时返回 -1
        /// Adds a user rank; -1 when a rank with its number exists.
        /// </summary>
        public static int CreateUserRank(UserRank userRank)
        {
            int result = CommonDataProvider.Instance().CreateUserRank(userRank);
            WebCache.Remove(CacheKey);
            return result;
        }

        public static void UpdateUserRank(UserRank userRank)
        {
            CommonDataProvider.Instance().UpdateUserRank(userRank);
            WebCache.Remove(CacheKey);
        }

        public static void DeleteUserRank(int rank)
        {
            CommonDataProvider.Instance().DeleteUserRank(rank);
            WebCache.Remove(CacheKey);
        }

        /// <summary>
        /// 按现有的用户等级重新计算所有用户的等级
        /// Works out every user's rank anew from the present user ranks.
        /// </summary>
        public static void ResetRankOfAllUser()
        {
            CommonDataProvider.Instance().ResetRankOfAllUser();
        }
    }
}
