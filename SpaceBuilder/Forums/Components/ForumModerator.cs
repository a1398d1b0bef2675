/*
 * Holds one moderator assignment for a forum section, with the user's id and name fields. It works
 * out a display name from those names and loads the full User record lazily on first access.
 */
namespace SpaceBuilder.Forums.Components
{
    using SpaceBuilder.Components;
    using TunyNet.Utils;

    public class ForumModerator
    {
        public int SectionID
        {
            get { return sectionID; }
            set { sectionID = value; }
        }
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }
        /// <summary>
        /// Default settings of moderator is false, if true, this moderator is inherited from special root sections
        /// </summary>
        public bool Inherited
        {
            get { return inherited; }
            set { inherited = value; }
        }
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        public string CommonName
        {
            get { return commonName; }
            set { commonName = value; }
        }
        public string NickName
        {
            get { return nickName; }
            set { nickName = value; }
        }
        public string DisplayName
        {
            get
            {
                // NickName wins when it is non-empty. Otherwise CommonName is returned, which
                // starts as an empty string rather than null.
                if (!ValueHelper.IsNullOrEmpty(NickName))
                    return NickName;
                else
                    return CommonName;
            }
        }
        public User User
        {
            get
            {
                // The looked-up User is cached in the field, so a later change to UserID does not
                // reload it. A null result is not cached, so the next access looks it up again.
                if (user == null)
                    user = Users.GetUser(UserID, false);
                return user;
            }
        }

        private int sectionID;
        private int userID;
        private bool inherited = false;
        private string userName;
        private string commonName = string.Empty;
        private string nickName = string.Empty;
        private User user = null;
    }
}
