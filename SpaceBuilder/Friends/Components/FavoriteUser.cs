/*
 * Holds one follow record, in which user UserID follows FavoriteUserID, as a serializable data
 * object whose extra values live in the inherited ExtendedAttributes.
 */
using System;
using TunyNet.Common;
using SpaceBuilder.Components;

namespace SpaceBuilder.Friends.Components
{
    /// <summary>
    /// 关注的用户：用户 UserID 关注 FavoriteUserID
    /// A user that UserID follows: FavoriteUserID.
    /// </summary>
    [Serializable]
    public class FavoriteUser : ExtendedAttributes
    {
        private int favoriteID;
        public int FavoriteID
        {
            get { return favoriteID; }
            set { favoriteID = value; }
        }

        private int userID;
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        private int favoriteUserID;
        public int FavoriteUserID
        {
            get { return favoriteUserID; }
            set { favoriteUserID = value; }
        }

        private DateTime createDate;
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        /// <summary>
        /// Nothing in this class fills this field, so it stays null until a caller or loader sets
        /// it; code that reads it must allow for a record loaded without the followed user.
        /// </summary>
        private User userForFavorite;
        /// <summary>
        /// 被关注用户的资料
        /// The followed user.
        /// </summary>
        public User UserForFavorite
        {
            get { return userForFavorite; }
            set { userForFavorite = value; }
        }
    }
}
