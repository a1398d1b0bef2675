using System;

namespace SpaceBuilder.Friends.Components
{
    /// <summary>
    /// 两个用户之间经由好友的连接路径
    /// How two users are connected through friends.
    /// </summary>
    [Serializable]
    public class FriendConnectPath
    {
        private int fromUserID;
        public int FromUserID
        {
            get { return fromUserID; }
            set { fromUserID = value; }
        }

        private int toUserID;
        public int ToUserID
        {
            get { return toUserID; }
            set { toUserID = value; }
        }

        private string connectPath = string.Empty;
        /// <summary>
        /// 路径上的用户
        /// The users along the path.
        /// </summary>
        public string ConnectPath
        {
            get { return connectPath; }
            set { connectPath = value; }
        }

        private int degree;
        /// <summary>
        /// 相隔的层数
        /// How many steps apart the users are.
        /// </summary>
        public int Degree
        {
            get { return degree; }
            set { degree = value; }
        }

        private int distance;
        public int Distance
        {
            get { return distance; }
            set { distance = value; }
        }
    }
}
