/*
 * Defines the abstract data-access contract for friends, friend connection paths and favorite
 * users. It also holds static helpers that turn data-reader rows into those objects. The static
 * constructor builds a default instance once, from the provider configured under
 * "FriendDataProvider", and the parameterless Instance returns that same object. The overload that
 * takes a Provider instead looks an instance up in the web cache by provider name, and on a miss
 * it creates one and caches it. Concrete subclasses implement the abstract create, update, delete
 * and query methods.
 */
using System;
using System.Collections.Generic;
using System.Data;

using TunyNet.Common;
using TunyNet.Configuration;
using TunyNet.Data.Utils;
using TunyNet.Serialization;

using SpaceBuilder.Components;
using SpaceBuilder.Friends.Components;

namespace SpaceBuilder.Friends.Providers
{
    public abstract class FriendDataProvider
    {
        public static readonly string FriendDataProviderName = "FriendDataProvider";

        #region SingleTone

        private static FriendDataProvider _defaultInstance = null;

        /// <summary>
        /// Runs once, before the first static member is used. If the created object is not a
        /// FriendDataProvider, the as cast leaves _defaultInstance null.
        /// </summary>
        static FriendDataProvider()
        {
            CreateDefaultFriendDataProvider();
        }

        public static FriendDataProvider Instance()
        {
            return _defaultInstance;
        }

        /// <summary>
        /// The cache key is the provider name, so two Provider objects with the same Name share one
        /// instance.
        /// </summary>
        public static FriendDataProvider Instance(Provider dataProvider)
        {
            FriendDataProvider fp = TunyNet.Caching.WebCache.Get(dataProvider.Name) as FriendDataProvider;
            if (fp == null)
            {
                fp = DataProviders.Invoke(dataProvider) as FriendDataProvider;
                TunyNet.Caching.WebCache.Max(dataProvider.Name, fp);
            }
            return fp;
        }

        public static void CreateDefaultFriendDataProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            Provider p = (Provider)config.Providers[FriendDataProviderName];
            _defaultInstance = DataProviders.CreateInstance(p) as FriendDataProvider;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Expects the unprefixed columns ConnectPath, FromUserID, ToUserID, Degree and Distance.
        /// Convert.ToInt32 throws on a DBNull value, while a DBNull ConnectPath becomes an empty
        /// string.
        /// </summary>
        public static FriendConnectPath PopulateFriendConnectPathFromIDataReader(IDataReader dr)
        {
            FriendConnectPath fcp = new FriendConnectPath();

            fcp.ConnectPath = Convert.ToString(dr["ConnectPath"]);
            fcp.FromUserID = Convert.ToInt32(dr["FromUserID"]);
            fcp.ToUserID = Convert.ToInt32(dr["ToUserID"]);
            
            fcp.Degree = Convert.ToInt32(dr["Degree"]);
            fcp.Distance = Convert.ToInt32(dr["Distance"]);

            return fcp;
        }

        /// <summary>
        /// Reads columns prefixed "Friends_", so the query must alias them that way. The same row
        /// must also carry the user columns read by
        /// UserDataProvider.PopulatePersonUserFromIDataReader, which fills FriendUser.
        /// </summary>
        public static Friend PopulateFriendFromIDataReader(IDataReader dr)
        {
            Friend f = new Friend();

            f.FriendID = Convert.ToInt32(dr["Friends_FriendID"]);
            f.UserID = Convert.ToInt32(dr["Friends_UserID"]);
            f.FriendUserID = Convert.ToInt32(dr["Friends_FriendUserID"]);
            f.Friendliness = ((Friendliness)Convert.ToInt32(dr["Friends_Friendliness"]));
            // PrivacyStatus is read as a 16-bit value, while Friendliness above is read as a
            // 32-bit value before the enum cast.
            f.PrivacyStatus = ((FriendPrivacyStatus)Convert.ToInt16(dr["Friends_PrivacyStatus"]));
            f.CreateDate = Convert.ToDateTime(dr["Friends_CreateDate"]);
            // Extra properties come from the paired PropertyNames and PropertyValues columns and
            // are attached through SetSerializerData.
            f.SetSerializerData(CommonDataProvider.PopulateSerializerDataFromIDataReader(dr, "Friends_PropertyNames", "Friends_PropertyValues"));

            f.FriendUser = UserDataProvider.PopulatePersonUserFromIDataReader(dr);

            return f;
        }

        /// <summary>
        /// Uses columns prefixed "FavoriteUsers_" and expects the row to also hold the user columns
        /// for UserForFavorite.
        /// </summary>
        public static FavoriteUser PopulateFavoriteUserFromIDataReader(IDataReader dr)
        {
            FavoriteUser fu = new FavoriteUser();

            fu.FavoriteID = Convert.ToInt32(dr["FavoriteUsers_FavoriteID"]);
            fu.UserID = Convert.ToInt32(dr["FavoriteUsers_UserID"]);
            fu.FavoriteUserID = Convert.ToInt32(dr["FavoriteUsers_FavoriteUserID"]);
            fu.CreateDate = Convert.ToDateTime(dr["FavoriteUsers_CreateDate"]);
            fu.SetSerializerData(CommonDataProvider.PopulateSerializerDataFromIDataReader(dr, "FavoriteUsers_PropertyNames", "FavoriteUsers_PropertyValues"));

            fu.UserForFavorite = UserDataProvider.PopulateUserFromIDataReader(dr, true);

            return fu;
        }
        #endregion

        #region Provider Instance Methods

        public abstract List<FriendConnectPath> GetConnectPaths(int fromUserID, int degree, int toUserID);

        /// <summary>
        /// One method covers create, update and delete, and the action argument chooses which one
        /// runs.
        /// </summary>
        public abstract void CreateUpdateDeleteFriend(Friend friend, DataProviderAction action);
        /// <summary>
        /// Applies one value to every friend ID in the array.
        /// </summary>
        public abstract void SetFriendliness(int[] friendIDs, Friendliness fn);
        public abstract void SetFriendPrivacyStatus(int[] friendIDs, FriendPrivacyStatus fps);
        public abstract Friend GetFriend(int friendID);
        public abstract PagingDataSet<Friend> GetFriends(FriendQuery fq);
        public abstract int GetFriendID(int userID, int friendUserID);
        public abstract List<int> GetFriendUserIDs(int userID);

        public abstract void CreateUpdateDeleteFavoriteUser(FavoriteUser fu, DataProviderAction action);
        public abstract PagingDataSet<FavoriteUser> GetFavoriteUsers(FavoriteUserQuery query);
        public abstract List<int> GetFavoriteUserIDs(int userID);
        public abstract FavoriteUser GetFavoriteUser(int favoriteID);
        #endregion
    }
}
