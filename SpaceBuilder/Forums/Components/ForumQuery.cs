namespace SpaceBuilder.Forums.Components
{
    using SpaceBuilder.Components;

    public class ForumQuery
    {
        /// <summary>
        /// The style of organizing forum sections
        /// </summary>
        public ForumsOrganizeOption OrganizeOption
        {
            get { return organizeOption; }
            set
            {
                // Embed forces top-level-only loading and Indented forces the full tree; other
                // options keep the current OnlyTopLevel.
                if (value == ForumsOrganizeOption.Embed)
                    OnlyTopLevel = true;
                else if (value == ForumsOrganizeOption.Indented)
                    OnlyTopLevel = false;

                // Assigned after OnlyTopLevel, so setting OnlyTopLevel later overrides what this
                // setter chose.
                organizeOption = value;
            }
        }

        /// <summary>
        /// Indicated to override cache querying with the setting of current query
        /// </summary>
        public string CacheKey
        {
            get
            {
                // The key must include every field that changes the result. A field added to the
                // query without being added here would share cached lists. Example: ClubID 3 with
                // defaults gives
                // "ForumSections::ClubID:3-ParentForumID:-1-ForumType:<n>-ActiveStatus:<n>-OnlyTopLevel:True-OrganizeOption:<n>-SB:<n>".
                return string.Format("ForumSections::ClubID:{0}-ParentForumID:{1}-ForumType:{2}-ActiveStatus:{3}-OnlyTopLevel:{4}-OrganizeOption:{5}-SB:{6}",
                   ClubID, ParentForumID, (int)this.ForumType, (int)ActiveStatus, OnlyTopLevel, (int)OrganizeOption, (int)SortBy);
            }
        }

        private ForumsOrganizeOption organizeOption = ForumsOrganizeOption.None;

        /// <summary>
        /// Default clubID, -1 indicated for all forums
        /// </summary>
        public int ClubID = -1;
        /// <summary>
        /// -1 means no parent filter.
        /// </summary>
        public int ParentForumID = -1;
        public ForumType ForumType = ForumType.Normal;
        public ActiveStatus ActiveStatus = ActiveStatus.Active;
        public bool OnlyTopLevel = true;

        /// <summary>
        /// For Stored Procedure to sort table rows by the given field
        /// </summary>
        public SpaceBuilder.Posts.Components.SortSectionsBy SortBy = SpaceBuilder.Posts.Components.SortSectionsBy.SortOrder;
    }
}
