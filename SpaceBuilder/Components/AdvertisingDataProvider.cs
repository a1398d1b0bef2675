/*
 * Defines the storage contract for advertisements, their positions and the links between them, and
 * holds the one concrete provider that the other classes here reach through Instance(). The static
 * constructor looks up the provider entry named AdvertisingDataProvider in the global
 * configuration and builds it once per application domain. Advertisings and AdvertisingPositions
 * then call the abstract methods on that object. The two static Populate methods turn the current
 * row of a data reader into an Advertising or an AdvertisingPosition, so concrete providers share
 * one column mapping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TunyNet.Common;
using TunyNet.Configuration;
using TunyNet.Data.Utils;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 广告和广告位的数据提供者
    /// Abstract data access for advertisements and their positions.
    /// </summary>
    public abstract class AdvertisingDataProvider
    {
        #region Instance

        /// <summary>
        /// Key of this provider's entry in GlobalConfig.Providers, read by the static constructor
        /// below.
        /// </summary>
        public static readonly string AdvertisingDataProviderName = "AdvertisingDataProvider";

        private static AdvertisingDataProvider _defaultInstance = null;

        static AdvertisingDataProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            Provider advertisingDataProvider = (Provider)config.Providers[AdvertisingDataProviderName];
            // The as cast gives null instead of throwing when the configured type is not an
            // AdvertisingDataProvider, and Instance() then hands out that null.
            _defaultInstance = DataProviders.CreateInstance(advertisingDataProvider) as AdvertisingDataProvider;
        }

        public static AdvertisingDataProvider Instance()
        {
            return _defaultInstance;
        }

        #endregion

        #region Advertisings

        /// <summary>
        /// 创建、更新或删除广告，返回广告ID
        /// Creates, updates or deletes an advertisement; returns its ID.
        /// </summary>
        public abstract int CreateUpdateDeleteAdvertising(Advertising advertising, DataProviderAction action);

        public abstract Advertising GetAdvertising(int advertisingID);

        public abstract PagingDataSet<Advertising> GetAdvertisings(AdvertisingQuery query);

        /// <summary>
        /// 广告位；advertisingID 大于0时为该广告投放的，否则为全部
        /// The positions: those showing the advertisement when advertisingID is above 0, else all.
        /// </summary>
        public abstract List<AdvertisingPosition> GetAdvertisingPositions(int advertisingID);

        /// <summary>
        /// 在广告位投放（isUsed 为 true）或撤下广告
        /// Shows the advertisement in the position (isUsed true) or takes it off.
        /// </summary>
        public abstract void CreateDeleteAdvertisingMapping(int advertisingID, int positionCode, bool isUsed);

        #endregion

        #region Populate

        /// <summary>
        /// Reads only the current row, so the caller must already have moved dr forward with
        /// Read(). DBNull in an integer or date column makes Convert throw, while DBNull in a
        /// string column becomes an empty string.
        /// </summary>
        public static Advertising PopulateAdvertisingFromIDataReader(IDataReader dr)
        {
            Advertising advertising = new Advertising();
            advertising.AdvertisingID = Convert.ToInt32(dr["AdvertisingID"]);
            // The stored number is cast to the enum with no range check, so a number that no
            // member names still yields an AdvertisingOwnerType value.
            advertising.OwnerType = (AdvertisingOwnerType)Convert.ToInt32(dr["OwnerType"]);
            advertising.OwnerID = Convert.ToInt32(dr["OwnerID"]);
            advertising.AdvertisingName = Convert.ToString(dr["AdvertisingName"]);
            advertising.Description = Convert.ToString(dr["Description"]);
            advertising.AdvertisingType = (AdvertisingType)Convert.ToInt32(dr["AdvertisingType"]);
            advertising.Script = Convert.ToString(dr["Script"]);
            advertising.ResourceURL = Convert.ToString(dr["ResourceURL"]);
            advertising.ResourceRedirectURL = Convert.ToString(dr["ResourceRedirectURL"]);
            advertising.EffectiveDateFrom = Convert.ToDateTime(dr["EffectiveDateFrom"]);
            advertising.EffectiveDateTo = Convert.ToDateTime(dr["EffectiveDateTo"]);
            advertising.UsedNumber = Convert.ToInt32(dr["UsedNumber"]);
            return advertising;
        }

        public static AdvertisingPosition PopulateAdvertisingPositionFromIDataReader(IDataReader dr)
        {
            AdvertisingPosition position = new AdvertisingPosition();
            position.PositionCode = Convert.ToInt32(dr["PositionCode"]);
            position.PositionName = Convert.ToString(dr["PositionName"]);
            position.Description = Convert.ToString(dr["Description"]);
            // Only the value 1 counts as allowed: 1 gives true, while 0, 2 or -1 all give false.
            position.IsAllowSystem = Convert.ToInt32(dr["IsAllowSystem"]) == 1;
            position.IsAllowClub = Convert.ToInt32(dr["IsAllowClub"]) == 1;
            position.IsAllowUser = Convert.ToInt32(dr["IsAllowUser"]) == 1;
            return position;
        }

        #endregion
    }
}
