/*
 * Represents an uploaded file as a thread-level Post, carrying file metadata, thread state, rating
 * and download counters, and tags. Content type and file size live in extended attributes. The
 * comment and notification switches are stored there too and fall back to the owning section's
 * setting when the file has none. The section is fetched by SectionID on first access and kept,
 * and static helpers take the extension from the attachment file name to pick a thumbnail image,
 * using an "unknown" image as the fallback.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Data;

using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;

using TunyNet.Utils;
using TunyNet.Configuration;


namespace SpaceBuilder.Files.Components
{
    public class FileThread : Post, IThread
    {
		private FileSection _section = null;
        private bool isPublic = true;
        private bool isSticky = false;
        /// <summary>
        /// Starts 25 years before the object was created and stays there until a real sticky date
        /// is assigned.
        /// </summary>
        private DateTime stickyDate = DateTime.Now.AddYears(-25);
        private string mostRecentAuthor = "";
        private int mostRecentAuthorID = 0;
        private int mostRecentPostID = 0;
        private int sortOrder = 0;
        private string[] categories = null;
        private IList<UserTag> tags = null;

        private int downloads = 0;
        private int ratingSum = 0;
        private int totalRatings = 0;

        private bool isEssential = false;
        private bool isLocked = false;
        private DateTime lastRepliedDate = DateTime.MinValue;
        private int replyCount = 0;
        private static Regex ExtensionRegex = new Regex(@"^.+\.(?<extension>[^\.]*)$");
        public string ContentType
        {
          get { return GetExtendedAttribute("ContentType"); }
          set { SetExtendedAttribute("ContentType", value); }
        }

        public int FileSize
        {
          get 
          {
            string extendedVal = GetExtendedAttribute("FileSize");
            // An unset size reads as 0. The stored text must parse as an int, so sizes above
            // int.MaxValue bytes cannot be held.
            return  extendedVal != string.Empty ? int.Parse(extendedVal) : 0;
          }
          set { SetExtendedAttribute("FileSize", value.ToString()); }
        }
             
        // File size in "friendly" byte format (KB or MB)
        public string FriendlyFileSize
        {
          get
          {
            // Sizes above 1048576 bytes show as megabytes and the rest as kilobytes, both with two
            // decimals: 3145728 gives "3.00M" and 1536 gives "1.50K", while exactly 1048576 gives
            // "1024.00K". Zero or negative sizes give an empty string.
            if( FileSize > 0 )
            {
              if( FileSize > 1048576 )
                return string.Format("{0:F2}M", FileSize/1048576.0f);
              else
                return string.Format("{0:F2}K", FileSize/1024.0f);
            }
          
            return string.Empty;
          }
        }

        public bool EnableComments
        {
          get
          {
            string extendedVal = GetExtendedAttribute("EnableComments");
            // A value stored on the file overrides the section. Otherwise the section is fetched
            // by SectionID on every read rather than through the cached _section field, and the
            // three switches below use the same fallback.
            return  extendedVal != string.Empty ? bool.Parse(extendedVal) : FileSections.GetSection(this.SectionID).EnableComments;
          }
          set { SetExtendedAttribute("EnableComments", value.ToString()); }
        }


        public bool EnableRatings
        {
          get
          {
            string extendedVal = GetExtendedAttribute("EnableRatings");
            return extendedVal != string.Empty ? bool.Parse(extendedVal) : FileSections.GetSection(this.SectionID).EnableRatings;
          }
          set { SetExtendedAttribute("EnableRatings", value.ToString()); }
        }


        public bool EnableCommentNotification
        {
          get
          {
            string extendedVal = GetExtendedAttribute("EnableCommentNotification");
            return extendedVal != string.Empty ? bool.Parse(extendedVal) : FileSections.GetSection(this.SectionID).EnableCommentNotification;
          }
          set { SetExtendedAttribute("EnableCommentNotification", value.ToString()); }
        }


        public bool EnableFileThreadNotification
        {
            get
            {
                string extendedVal = GetExtendedAttribute("EnableFileThreadNotification");
                return extendedVal != string.Empty ? bool.Parse(extendedVal) : FileSections.GetSection(this.SectionID).EnableFileThreadNotification;
            }
            set { SetExtendedAttribute("EnableFileThreadNotification", value.ToString()); }
        }

        public string CorrelativeURL
        {
            get 
            {
                // GetString is given an empty-string default, so an unset URL reads as empty.
                string pageURL = this.GetString("CorrelativeURL", string.Empty);

                return pageURL; 
            }
            set { SetExtendedAttribute("CorrelativeURL", value.ToString()); }
        }


        public override Section Section
        {
            get
            {
                if (this._section == null)
                    this._section = FileSections.GetSection(SectionID);
                return this._section;
            }
        }

		public FileSection FileSection
		{
			get 
			{ 
			    // Casts the base Section to FileSection. Returns null when no section exists for
			    // SectionID, and in that case the lookup repeats on every access because nothing
			    // is cached.
			    return (Section != null) ? (FileSection)Section : null;
			}
		}
        
        public bool IsPublic
        {
            get { return isPublic; }
            set { isPublic = value; }
        }

        public bool IsPopular
        {
            get { return false; }
        }

        public bool IsSticky
        {
            get { return isSticky; }
            set { isSticky = value; }
        }

        public DateTime StickyDate
        {
            get { return stickyDate; }
            set { stickyDate = value; }
        }

        public string MostRecentPostAuthor
        {
            get { return mostRecentAuthor; }
            set { mostRecentAuthor = value; }
        }

        public int MostRecentPostAuthorID
        {
            get { return mostRecentAuthorID; }
            set { mostRecentAuthorID = value; }
        }

        public string PreviewBody
        {
          get { return HtmlUtils.StripForPreview(base.Body); }
        }

        public int MostRecentPostID
        {
            get { return mostRecentPostID; }
            set { mostRecentPostID = value; }
        }

        /// <summary>
        /// Negative values are clamped to 0, so the stored order is never below zero.
        /// </summary>
        public int SortOrder
        {
            get { return sortOrder; }
            set
            {
                if (value < 0)
                    sortOrder = 0;
                else
                    sortOrder = value;
            }
        }

        public string[] Categories
        {
            get { return categories; }
            set { categories = value; }
        }

        /// <summary>
        /// Created empty on first read so callers can add tags without null checks; there is no
        /// setter.
        /// </summary>
        public IList<UserTag> Tags
        {
            get
            {
                if (tags == null)
                    tags = new List<UserTag>();
                return tags;
            }
        }

        /* 
         * Helper property for editing tags in a textbox.
         */
        public string TagList
        {
            // Reading Tags first guarantees that the tags field is non-null before its Count is
            // used. Names are joined with commas, so tags "music" and "live" give "music,live".
            get
            {
                if (Tags.Count == 0)
                    return string.Empty;
                string[] tempArray = new string[tags.Count];
                for (int i = 0; i < Tags.Count; i++)
                    tempArray[i] = Tags[i].TagName;
                return String.Join(",", tempArray);
            }
        }

        public int Downloads
        {
          get { return downloads; }
          set { downloads = value; }
        }

        public FilePostType FilePostType
        {
            get { return FilePostType.File; }
        }
        
        /// <summary>
        /// Returns an empty string outside a web request. It looks for
        /// "&lt;ext&gt;&lt;suffix&gt;.gif" under ~/utility/filethumbnails/, where the suffix is "-"
        /// plus the size name unless the size is FullSize, and then for
        /// "unknown&lt;suffix&gt;.gif". For example, "report.pdf" at FullSize tries pdf.gif and
        /// then unknown.gif. Any exception is swallowed and leaves the empty string.
        /// </summary>
        public static string GetPreviewImageUrl(FileThread fileThread, SBContext context, FileThumbnailSize size)
        {
          string previewUrl = string.Empty;
          if( context.IsWebRequest )
          {
            try
            {
              string utilityPath = context.MapPath("~/utility/filethumbnails/");
              string ext = GetExtension(fileThread.AttachmentFilename);
              string sizeExt = (size == FileThumbnailSize.FullSize) ? "" : "-" + size.ToString();
              if( ext != "" && System.IO.File.Exists(utilityPath + ext + sizeExt + ".gif") )
                previewUrl = context.Context.Response.ApplyAppPathModifier("~/Utility/FileThumbnails/" + ext + sizeExt + ".gif");
              else if( System.IO.File.Exists(utilityPath + "unknown" + sizeExt + ".gif") )
                previewUrl = context.Context.Response.ApplyAppPathModifier("~/Utility/FileThumbnails/unknown" + sizeExt + ".gif");              
            }
            catch
            {
            }
          }
          return previewUrl;
        }
        
        public static string GetPreviewImageUrl(FileThread fileThread, SBContext context)
        {
          return GetPreviewImageUrl(fileThread, context, FileThumbnailSize.FullSize);
        }
        
        /// <summary>
        /// Captures the text after the last dot and needs at least one character before that dot:
        /// "a.tar.gz" gives "gz", "readme" and ".gitignore" give "", and "file." gives "".
        /// </summary>
        public static string GetExtension(string fileName)
        {
          Match matches = ExtensionRegex.Match(fileName);
          if( matches != null && matches.Success )
            return matches.Groups["extension"].Value;
          return "";
        }

        public int RatingSum
        {
            get { return ratingSum; }
            set { ratingSum = value; }
        }

        public int TotalRatings
        {
            get { return totalRatings; }
            set { totalRatings = value; }
        }

        /// <summary>
        /// Average rating, returning 0 when nothing has been rated so there is no division by zero;
        /// for example, RatingSum 9 over TotalRatings 2 gives 4.5.
        /// </summary>
        public double ThreadRating
        {
            get
            {
                if (TotalRatings == 0)
                    return 0;
                else
                    return (double)RatingSum / (double)TotalRatings;
            }
        }

        public bool IsEssential
        {
            get { return isEssential; }
            set { isEssential = value; }
        }

        public bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }

        public DateTime LastRepliedDate
        {
            get { return lastRepliedDate; }
            set { lastRepliedDate = value; }
        }

        public int ReplyCount
        {
            get { return replyCount; }
            set { replyCount = value; }
        }

        #region IThread interface members

        /// <summary>
        /// The explicit IThread implementation forwards to the base Post ThreadID, so reads and
        /// writes through the interface touch the same value.
        /// </summary>
        int SpaceBuilder.Posts.Components.IThread.ThreadID
        {
            get
            {
                return base.ThreadID;
            }
            set
            {
                base.ThreadID = value;
            }
        }

        #endregion

        //
        // Sorting and filtering helper properties
        private int hitTimes = 0;
        public int HitTimes
        {
            get { return hitTimes; }
            set { hitTimes = value; }
        }

        private int rssViewTimes = 0;
        public int RssViewTimes
        {
            get { return rssViewTimes; }
            set { rssViewTimes = value; }
        }
    }
}
