/*
 * Ties a post to its forum: Section and Forum both look the forum up by SectionID through
 * Forums.GetForum on every read, and may return null.
 */
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    public class ForumPost : Post
    {
        #region IPosting Members

        public override Section Section
        {
            get { return Forums.GetForum(this.SectionID); }
        }

        public Forum Forum
        {
            get { return Forums.GetForum(this.SectionID); }
        }

        #endregion
    }
}
