/*
 * Abstract data access for trade records, with one shared instance chosen from configuration. The
 * static constructor builds that instance once, and TradeRecords reaches it through Instance() for
 * every create, read, list, status change and delete. Each subclass supplies the storage. The
 * static PopulateTradeRecordFromIDataReader turns one reader row into a TradeRecord, so that
 * subclasses map columns in the same way.
 */
using System;
using System.Data;
using TunyNet.Configuration;
using TunyNet.Data.Utils;
using SpaceBuilder.Pay.Account;

namespace SpaceBuilder.Pay.Providers
{
    /// <summary>
    /// 交易记录的数据提供者
    /// Abstract data access for trade records.
    /// </summary>
    public abstract class TradeDataProvider
    {
        #region Instance

        public static readonly string TradeDataProviderName = "TradeDataProvider";

        /// <summary>
        /// Set only by the static constructor. It stays null when CreateInstance returns something
        /// that is not a TradeDataProvider, because the as cast gives null instead of throwing.
        /// </summary>
        private static TradeDataProvider _defaultInstance = null;

        /// <summary>
        /// Runs once, before the type is first used, so every Instance() call returns the same
        /// object. The provider must be registered in the configuration under the key
        /// "TradeDataProvider".
        /// </summary>
        static TradeDataProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            Provider provider = (Provider)config.Providers[TradeDataProviderName];
            _defaultInstance = DataProviders.CreateInstance(provider) as TradeDataProvider;
        }

        public static TradeDataProvider Instance()
        {
            return _defaultInstance;
        }

        #endregion

        #region Trade records

        /// <summary>
        /// 保存新的交易记录，返回生成的订单号
        /// Stores a new trade record and returns the order number it was given.
        /// </summary>
        public abstract string CreateTradeRecord(TradeRecord record);

        public abstract TradeRecord GetTradeRecord(string orderNumber);

        /// <summary>
        /// 交易记录的一页；userID 大于0时只有这个用户作为买家或卖家的交易
        /// A page of trade records; with userID above 0 only that user's, as buyer or seller.
        /// </summary>
        public abstract PagingDataSet<TradeRecord> GetTradeRecords(TradeQuery query, int userID);

        public abstract void SetTradeStatus(string orderNumber, TradeStatus status, string tradeLog);

        public abstract void DeleteTradeRecord(string orderNumber);

        #endregion

        /// <summary>
        /// Reads the columns by name, so every query that feeds it must return all fifteen.
        /// Convert.ToString turns a DBNull into an empty string, while Convert.ToInt32, ToDecimal
        /// and ToDateTime throw on DBNull. The enum casts accept any number, so a stored status of
        /// 9 becomes a TradeStatus outside the enum.
        /// </summary>
        public static TradeRecord PopulateTradeRecordFromIDataReader(IDataReader dr)
        {
            TradeRecord record = new TradeRecord();
            record.OrderNumber = Convert.ToString(dr["OrderNumber"]);
            record.TradeType = (TradeType)Convert.ToInt32(dr["TradeType"]);
            record.Subject = Convert.ToString(dr["Subject"]);
            record.Body = Convert.ToString(dr["Body"]);
            record.TradeSum = Convert.ToDecimal(dr["TradeSum"]);
            record.PayType = (PayType)Convert.ToInt32(dr["PayType"]);
            record.TradeStatus = (TradeStatus)Convert.ToInt32(dr["TradeStatus"]);
            record.SellerUserID = Convert.ToInt32(dr["SellerUserID"]);
            record.Seller = Convert.ToString(dr["Seller"]);
            record.SellerPayAccount = Convert.ToString(dr["SellerPayAccount"]);
            record.BuyerUserID = Convert.ToInt32(dr["BuyerUserID"]);
            record.Buyer = Convert.ToString(dr["Buyer"]);
            record.BuyerPayAccount = Convert.ToString(dr["BuyerPayAccount"]);
            record.PayLog = Convert.ToString(dr["PayLog"]);
            record.CreateDate = Convert.ToDateTime(dr["CreateDate"]);
            return record;
        }
    }
}
