/*
 * A serializable record of one trade: the order number, what is traded, the sum, how it is paid,
 * its status, both parties and an HTML log. TradeRecords.CreateTradeRecord stores a new record and
 * writes back the order number. The data provider rebuilds records from rows with
 * PopulateTradeRecordFromIDataReader. TradeTypeName, PayTypeName and TradeStatusName are not
 * stored. Each one is worked out from an enum field when it is read, giving the Chinese label for
 * pages to show.
 */
using System;

namespace SpaceBuilder.Pay.Account
{
    /// <summary>
    /// 交易记录：站内保存的一笔交易，以订单号标识
    /// A trade record: a trade kept by the site, known by its order number.
    /// </summary>
    [Serializable]
    public class TradeRecord
    {
        /// <summary>
        /// Empty until TradeRecords.CreateTradeRecord stores the record and copies back the number
        /// the data provider returns. The SQL provider receives that number through an output
        /// parameter sized to 32 characters.
        /// </summary>
        private string orderNumber = string.Empty;
        public string OrderNumber
        {
            get { return orderNumber; }
            set { orderNumber = value; }
        }

        private TradeType tradeType = TradeType.BuyGoods;
        public TradeType TradeType
        {
            get { return tradeType; }
            set { tradeType = value; }
        }

        /// <summary>
        /// Gives the same label whatever tradeType holds. This matches TradeType, whose only member
        /// is BuyGoods.
        /// </summary>
        public string TradeTypeName
        {
            get { return "购买商品"; }
        }

        private string subject = string.Empty;
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        private string body = string.Empty;
        public string Body
        {
            get { return body; }
            set { body = value; }
        }

        /// <summary>
        /// ResolvePayUrl sends this with two decimals in the invariant culture, so 12.5 goes out as
        /// "12.50" and 3 as "3.00".
        /// </summary>
        private decimal tradeSum;
        /// <summary>
        /// 交易金额（元）
        /// The sum, in yuan.
        /// </summary>
        public decimal TradeSum
        {
            get { return tradeSum; }
            set { tradeSum = value; }
        }

        /// <summary>
        /// A new record defaults to Alipay, not ALL. ALL is the "all" choice of TradeQuery, and
        /// PayTypeName gives it an empty label.
        /// </summary>
        private PayType payType = PayType.Alipay;
        public PayType PayType
        {
            get { return payType; }
            set { payType = value; }
        }

        /// <summary>
        /// PayType.ALL and any number outside the enum, such as a stored 7 cast back from the
        /// database, fall to the default branch and give an empty string.
        /// </summary>
        public string PayTypeName
        {
            get
            {
                switch (payType)
                {
                    case PayType.InSite: return "站内余额";
                    case PayType.Alipay: return "支付宝";
                    case PayType.Pal: return "贝宝";
                    default: return string.Empty;
                }
            }
        }

        private TradeStatus tradeStatus = TradeStatus.WaitBuyerPay;
        public TradeStatus TradeStatus
        {
            get { return tradeStatus; }
            set { tradeStatus = value; }
        }

        /// <summary>
        /// The default branch covers TradeFailed and also every number outside the enum. For
        /// example, a stored 9, cast by PopulateTradeRecordFromIDataReader, is shown as failed.
        /// </summary>
        public string TradeStatusName
        {
            get
            {
                switch (tradeStatus)
                {
                    case TradeStatus.WaitBuyerPay: return "等待买家付款";
                    case TradeStatus.BuyerPayed: return "买家已付款等待卖家发货";
                    case TradeStatus.SellerDelivered: return "卖家已发货等待买家确认";
                    case TradeStatus.TradeSuccess: return "交易成功";
                    case TradeStatus.Cancel: return "交易取消";
                    default: return "交易失败";
                }
            }
        }

        #region 卖家和买家 Seller and buyer

        private int sellerUserID;
        /// <summary>
        /// 卖家的用户ID，不是本站用户时为0
        /// The seller's user ID; 0 when not a user of the site.
        /// </summary>
        public int SellerUserID
        {
            get { return sellerUserID; }
            set { sellerUserID = value; }
        }

        private string seller = string.Empty;
        public string Seller
        {
            get { return seller; }
            set { seller = value; }
        }

        private string sellerPayAccount = string.Empty;
        /// <summary>
        /// 卖家的收款帐号
        /// The seller's payment account.
        /// </summary>
        public string SellerPayAccount
        {
            get { return sellerPayAccount; }
            set { sellerPayAccount = value; }
        }

        private int buyerUserID;
        public int BuyerUserID
        {
            get { return buyerUserID; }
            set { buyerUserID = value; }
        }

        private string buyer = string.Empty;
        public string Buyer
        {
            get { return buyer; }
            set { buyer = value; }
        }

        private string buyerPayAccount = string.Empty;
        public string BuyerPayAccount
        {
            get { return buyerPayAccount; }
            set { buyerPayAccount = value; }
        }

        #endregion

        private string payLog = string.Empty;
        /// <summary>
        /// 交易日志（HTML）
        /// The trade's log, as HTML.
        /// </summary>
        public string PayLog
        {
            get { return payLog; }
            set { payLog = value; }
        }

        /// <summary>
        /// Set to the local time when the object is built. Records read from the database take the
        /// CreateDate column instead. SqlTradeDataProvider.CreateTradeRecord does not send this
        /// value.
        /// </summary>
        private DateTime createDate = DateTime.Now;
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }
    }
}
