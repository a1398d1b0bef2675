namespace SpaceBuilder.Pay.Account
{
    /// <summary>
    /// 交易状态
    /// A trade's status.
    /// </summary>
    public enum TradeStatus
    {
        /// <summary>等待买家付款 Waiting for the buyer to pay</summary>
        WaitBuyerPay = 1,
        /// <summary>买家已付款，等待卖家发货 Paid, waiting for the seller to deliver</summary>
        BuyerPayed = 2,
        /// <summary>卖家已发货，等待买家确认 Delivered, waiting for the buyer to confirm</summary>
        SellerDelivered = 3,
        /// <summary>交易成功 Done</summary>
        TradeSuccess = 4,
        /// <summary>交易取消 Cancelled</summary>
        Cancel = 5,
        /// <summary>交易失败 Failed</summary>
        TradeFailed = 6
    }

    /// <summary>
    /// 交易状态的分组
    /// The groups of trade statuses.
    /// </summary>
    public enum TradeStatusGroup
    {
        /// <summary>全部 All</summary>
        All = 0,
        /// <summary>进行中：等待付款、已付款、已发货 Under way: waiting to be paid, paid, delivered</summary>
        Underway = 1,
        /// <summary>交易成功 Done</summary>
        Finished = 2,
        /// <summary>已关闭：取消或失败 Closed: cancelled or failed</summary>
        Closed = 3
    }

    /// <summary>
    /// 支付方式
    /// How a trade is paid.
    /// </summary>
    public enum PayType
    {
        /// <summary>全部（查询时） All, in a query</summary>
        ALL = 0,
        /// <summary>站内余额 From the balance on the site</summary>
        InSite = 1,
        /// <summary>支付宝 Alipay</summary>
        Alipay = 2,
        /// <summary>贝宝 PayPal</summary>
        Pal = 3
    }

    /// <summary>
    /// 交易类型
    /// The kind of a trade.
    /// </summary>
    public enum TradeType
    {
        /// <summary>购买商品 Buying goods</summary>
        BuyGoods = 1
    }
}
