using System;
using System.Globalization;
using System.Web;
using System.Xml;
using TunyNet.Configuration;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Pay.Providers;

namespace SpaceBuilder.Pay.Account
{
    /// <summary>
    /// 交易记录
    /// Trade records.
    /// </summary>
    public static class TradeRecords
    {
        /// <summary>
        /// 保存新的交易记录，订单号由站点生成
        /// Stores a new trade record; the site gives it its order number.
        /// </summary>
        public static TradeRecord CreateTradeRecord(TradeRecord record)
        {
            record.OrderNumber = TradeDataProvider.Instance().CreateTradeRecord(record);
            return record;
        }

        /// <summary>
        /// 按订单号获取交易记录，没有时返回null
        /// The trade record with this order number, or null.
        /// </summary>
        public static TradeRecord GetTradeRecord(string orderNumber)
        {
            return TradeDataProvider.Instance().GetTradeRecord(orderNumber);
        }

        /// <summary>
        /// 按支付方式和状态组查询交易记录，最近的在前，分页
        /// A page of the trade records of the payment type and status group, the latest first.
        /// </summary>
        public static PagingDataSet<TradeRecord> GetTradeRecords(TradeQuery query)
        {
            int userID = query.IsManager ? 0 : SBContext.Current.User.UserID;
            return TradeDataProvider.Instance().GetTradeRecords(query, userID);
        }

        /// <summary>
        /// 设置交易状态，把 tradeLog 加到交易日志的末尾
        /// Sets a trade's status and adds tradeLog to the end of its log.
        /// </summary>
        public static void SetTradeStatus(string orderNumber, TradeStatus status, string tradeLog)
        {
            TradeDataProvider.Instance().SetTradeStatus(orderNumber, status, tradeLog);
        }

        public static void DeleteTradeRecord(string orderNumber)
        {
            TradeDataProvider.Instance().DeleteTradeRecord(orderNumber);
        }

        /// <summary>
        /// 付款的地址：支付服务的网关（TunyNet.config 中 TunyNet/SpaceBuilder/Pay 的 gateway），带上订单
        /// The address where the trade is paid: the payment service's gateway (gateway of
        /// TunyNet/SpaceBuilder/Pay in TunyNet.config) with the order.
        /// </summary>
        public static string ResolvePayUrl(TradeRecord record)
        {
            XmlNode node = GlobalConfig.GetConfig().GetConfigSection("TunyNet/SpaceBuilder/Pay");
            string gateway = node == null || node.Attributes["gateway"] == null ? string.Empty : node.Attributes["gateway"].Value;
            return string.Format("{0}?pay_type={1}&out_trade_no={2}&subject={3}&total_fee={4}", gateway, record.PayType,
                HttpUtility.UrlEncode(record.OrderNumber), HttpUtility.UrlEncode(record.Subject), record.TradeSum.ToString("F2", CultureInfo.InvariantCulture));
        }
    }
}
