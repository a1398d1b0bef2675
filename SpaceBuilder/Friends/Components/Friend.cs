/*
 * Holds one friendship record, in which FriendUserID is a friend of UserID. It is a serializable
 * data object that carries the relationship's closeness and privacy setting, with extended
 * attributes from its base class.
 */
using System;
using TunyNet.Common;
using SpaceBuilder.Components;

namespace SpaceBuilder.Friends.Components
{
    /// <summary>
    /// 好友：用户 UserID 的好友 FriendUserID
    /// A friend: FriendUserID is a friend of UserID.
    /// </summary>
    [Serializable]
    public class Friend : ExtendedAttributes
    {
        private int friendID;
        public int FriendID
        {
            get { return friendID; }
            set { friendID = value; }
        }

        private int userID;
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        private int friendUserID;
        public int FriendUserID
        {
            get { return friendUserID; }
            set { friendUserID = value; }
        }

        /// <summary>
        /// A new record starts as NotSet until a caller or loader sets a level.
        /// </summary>
        private Friendliness friendliness = Friendliness.NotSet;
        public Friendliness Friendliness
        {
            get { return friendliness; }
            set { friendliness = value; }
        }

        /// <summary>
        /// A new record starts with its privacy set to Open.
        /// </summary>
        private FriendPrivacyStatus privacyStatus = FriendPrivacyStatus.Open;
        public FriendPrivacyStatus PrivacyStatus
        {
            get { return privacyStatus; }
            set { privacyStatus = value; }
        }

        private DateTime createDate;
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        /// <summary>
        /// This stays null unless it is set; the IDs alone identify the friend, so code that reads
        /// this must allow for null.
        /// </summary>
        private PersonUser friendUser;
        /// <summary>
        /// 好友的用户资料
        /// The friend's profile.
        /// </summary>
        public PersonUser FriendUser
        {
            get { return friendUser; }
            set { friendUser = value; }
        }
    }
}
