using System;

namespace SpaceBuilder.PrivateMessages.Components
{
    /// <summary>
    /// 发件箱的查询
    /// A query of an outbox.
    /// </summary>
    public class PrivateMessageOutboxItemQuery
    {
        private int userID;
        /// <summary>
        /// 信箱的主人；-102 为客服（后台）
        /// Whose box it is; -102 is the site's service (the console).
        /// </summary>
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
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
