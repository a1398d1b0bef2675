using SpaceBuilder.Components;

namespace SpaceBuilder.Communications.Components
{
    /// <summary>
    /// 站内通信（请求、消息）的链接地址
    /// The URLs of the site's messages and requests.
    /// </summary>
    public sealed class CommunicationUrls : ApplicationUrls
    {
        #region Singleton Pattern

        private static readonly CommunicationUrls _defaultInstance = new CommunicationUrls();

        private CommunicationUrls()
        {
        }

        public static CommunicationUrls Instance()
        {
            return _defaultInstance;
        }

        #endregion

        /// <summary>
        /// 申请加入圈子
        /// Asks to join a club.
        /// </summary>
        public string CreateJoinClubRequest(string userName, int clubID)
        {
            return FormatUrl("Communication_CreateJoinClubRequest", userName, clubID);
        }

        /// <summary>
        /// 邀请参加活动
        /// Invites to an event.
        /// </summary>
        public string CreateJoinEventRequest(string userName, int eventID)
        {
            return FormatUrl("Communication_CreateJoinEventRequest", userName, eventID);
        }
    }
}
