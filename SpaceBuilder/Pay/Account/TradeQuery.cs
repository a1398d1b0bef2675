using System;

namespace SpaceBuilder.Pay.Account
{
    /// <summary>
    /// 交易记录的查询条件
    /// The conditions of a query of trade records.
    /// </summary>
    public class TradeQuery
    {
        private bool isManager = false;
        /// <summary>
        /// 是否为管理员查询全部交易；否则只查当前用户作为买家或卖家的交易
        /// Whether an administrator asks for all trades; else only the signed-in user's, as buyer
        /// or seller.
        /// </summary>
        public bool IsManager
        {
            get { return isManager; }
            set { isManager = value; }
        }

        private PayType payType = PayType.ALL;
        public PayType PayType
        {
            get { return payType; }
            set { payType = value; }
        }

        private TradeStatusGroup tradeStatusGroup = TradeStatusGroup.All;
        public TradeStatusGroup TradeStatusGroup
        {
            get { return tradeStatusGroup; }
            set { tradeStatusGroup = value; }
        }

        private int pageIndex = 0;
        /// <summary>
        /// 页次，从0开始
        /// The page, from 0.
        /// </summary>
        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }

        private int pageSize = 20;
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }
    }
}
