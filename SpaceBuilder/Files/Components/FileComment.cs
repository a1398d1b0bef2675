/*
 * Represents a comment posted on a file thread: a Post whose section is found through its parent
 * thread, and whose website link and submitter name are kept in extended attributes.
 */
using SpaceBuilder.Posts.Components;
using TunyNet.Utils;

namespace SpaceBuilder.Files.Components
{
    public class FileComment : Post
    {
        private FileSection _gallery = null;

        /// <summary>
        /// Resolved once per instance: ParentID gives the thread, and that thread's SectionID gives
        /// the section, which is then kept in _gallery for later reads.
        /// </summary>
        public override Section Section
        {
            get
            {
                if (this._gallery == null)
                {
                    this._gallery = FileSections.GetSection(FilePosts.GetThread(this.ParentID).SectionID);
                }
                return this._gallery;
            }
        }

        public FilePostType FilePostType
        {
            get { return FilePostType.Comment; }
        }
        
        public string TitleUrl
        {
            get { return GetExtendedAttribute("Website"); }
            set { SetExtendedAttribute("Website", value); }
        }
        
        public bool HasTitleUrl
        {
            get { return TitleUrl != null && TitleUrl.Length > 0; }
        }
        
        public string SubmittedUserName // stored as Name
        {
          get { return GetString("Name", null); }
          set { SetExtendedAttribute("Name", value); }
        }
        
        public bool HasSubmittedUserName
        {
          get { return !ValueHelper.IsNullOrEmpty(SubmittedUserName); }
        }        
    }
}
