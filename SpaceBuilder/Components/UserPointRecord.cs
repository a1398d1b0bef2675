/*
 * Holds one line of a user's point history: which user, which item caused it, which of the four
 * kinds changed, by how much and when.
 */
using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 积分记录：用户的一种积分的一次增减
    /// A point record: one gain or loss of one kind of a user's points.
    /// </summary>
    [Serializable]
    public class UserPointRecord
    {
        private int recordID;
        public int RecordID
        {
            get { return recordID; }
            set { recordID = value; }
        }

        private int userID;
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        private UserPointItemEnum pointItem;
        public UserPointItemEnum PointItem
        {
            get { return pointItem; }
            set { pointItem = value; }
        }

        /// <summary>
        /// Defaults to Basic, so a record whose kind is never set counts against basic points, the
        /// points that UserStatistics.Rank follows.
        /// </summary>
        private UserPointCategory pointCategory = UserPointCategory.Basic;
        public UserPointCategory PointCategory
        {
            get { return pointCategory; }
            set { pointCategory = value; }
        }

        private float points;
        /// <summary>
        /// 积分的增减（扣分为负数）
        /// The points gained, negative when lost.
        /// </summary>
        public float Points
        {
            get { return points; }
            set { points = value; }
        }

        private string description = string.Empty;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Read from the local clock when the object is constructed, not when it is stored, so a
        /// record built now and saved later keeps its construction time unless this is set.
        /// </summary>
        private DateTime dateCreated = DateTime.Now;
        public DateTime DateCreated
        {
            get { return dateCreated; }
            set { dateCreated = value; }
        }
    }
}
