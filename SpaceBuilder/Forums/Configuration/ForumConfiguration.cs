using System;
using System.Xml;
using SpaceBuilder.Configuration;
using SpaceBuilder.Components;
using TunyNet.Serialization;

namespace SpaceBuilder.Forums.Configuration
{
    /// <summary>
    /// ForumConfiguration is a class to manage configuration settings for the SBForums module, located in Web.config in the application foler
    /// </summary>
    [Serializable]
    public class ForumConfiguration : ThemedApplicationKeyApplicationConfiguration
    {
        /// <summary>
        /// Configuration element path read by the base class; renaming it stops Initialize from
        /// seeing the existing Web.config settings.
        /// </summary>
        private const string AppConfigSectionName = "TunyNet/SpaceBuilder/Forums";

        #region configuration variables
        /// <summary>
        /// The values below are defaults, kept when an attribute is missing or fails to parse in
        /// Initialize.
        /// </summary>
        private bool _enablePostPreviewPopup = false;
        private int _daysPostMarkedAsRead = 7;
        private bool _enableUserPostingAsAnonymous = false;
        private bool _enableForumsRSS = true;
        private int _rssDefaultThreadsPerFeed = 50;
        private int _rssCacheWindowInSeconds = 90;
        private bool _enableAttachments = true;
        private int maxAttachmentsPerPost = 5;
        private short _inlinedImageWidth = 550;
        /// <summary>
        /// Stays -1 unless inlinedImageHeight is set; no shown code checks for negative values.
        /// </summary>
        private short _inlinedImageHeight = -1;
        private bool _enableInlinedImages = false;
        private bool _enableThreadStatus = false;
        private int _threadsPerPage = 20;
        private int _maxLengthPerReply = 3000;
        private int _postsPerPage = 15;
        /// <summary>
        /// Stays null when no AttachmentSettings element yields an object, because the setter
        /// ignores null.
        /// </summary>
        private ForumAttachmentSettings _fileSettings = null;
        #endregion

        /// <summary>
        /// Cached type token that Instance passes to the shared configuration loader.
        /// </summary>
        private static readonly Type thisType = typeof(ForumConfiguration);

        /// <summary>
        /// Return current configuration settings
        /// </summary>
        public static ForumConfiguration Instance()
        {
            // Uses the cached instance; call Instance(false) to force a fresh read.
            return Instance(true);
        }

        /// <summary>
        /// Instance
        /// </summary>
        public static ForumConfiguration Instance(bool useCache)
        {
            // The "as" cast gives null, not an exception, if the loader returns an object of
            // another type.
            return ApplicationConfiguration.Instance(thisType, useCache) as ForumConfiguration;
        }

        protected override string ThemeLocationDefault()
        {
            return "~/Themes/Forums/";
        }

        #region public properties

        /// <summary>
        /// Enable post preview popup when the cursor placed above the post list
        /// </summary>
        public bool EnablePostPreviewPopup
        {
            get { return _enablePostPreviewPopup; }
            set { _enablePostPreviewPopup = value; }
        }

        /// <summary>
        /// Number of days to mark posts read automatic for current user
        /// Posts will be marked as read when this property greater than 0 and less than days to past since last login of current user
        /// </summary>
        public int DaysPostMarkedAsRead
        {
            get { return _daysPostMarkedAsRead; }
            set { _daysPostMarkedAsRead = value; }
        }

        /// <summary>
        /// If enable, user can post as anonymous in all forum sections
        /// If not, anonymous settings specific to section are applied instead
        /// </summary>
        public bool EnableUserPostingAsAnonymous
        {
            get { return _enableUserPostingAsAnonymous; }
            set { _enableUserPostingAsAnonymous = value; }
        }
        
        /// <summary>
        /// Configuration settings for attachment files
        /// </summary>
        [ReadFromConfigurationFileOnly()]
        public ForumAttachmentSettings AttachmentSettings
        {
            get { return _fileSettings; }
            // Null is ignored, so a missing AttachmentSettings element in Initialize cannot wipe
            // an earlier value.
            set { if (value != null) _fileSettings = value; }
        }

        /// <summary>
        /// Enable RSS support
        /// </summary>
        public bool EnableForumsRSS
        {
            get { return _enableForumsRSS; }
            set { _enableForumsRSS = value; }
        }

        /// <summary>
        /// Set a default number of threads generate RSS feeds
        /// </summary>
        public int RssDefaultThreadsPerFeed
        {
            get { return _rssDefaultThreadsPerFeed; }
            set { _rssDefaultThreadsPerFeed = value; }
        }

        /// <summary>
        /// Return Rss cache window in seconds to reduce Db loading
        /// Default value is 90 seconds, that means RSS feeds will be cached and reloaded at most 90 seconds per period. Set to 0 to disable cache
        /// </summary>
        public int RssCacheWindowInSeconds
        {
            get { return _rssCacheWindowInSeconds; }
            set { _rssCacheWindowInSeconds = value; }
        }

        /// <summary>
        /// Enable support for posting with attachment files
        /// </summary>
        public bool EnableAttachments
        {
            get { return _enableAttachments; }
            set { _enableAttachments = value; }
        }

        /// <summary>
        /// Maximum number of attachment files per post
        /// </summary>
        public int MaxAttachmentsPerPost
        {
            get { return maxAttachmentsPerPost; }
            set { maxAttachmentsPerPost = value; }
        }

        /// <summary>
        /// Return page size of posts in pixels for showing inlined images. Images larger than this setting will be automatically resized
        /// </summary>
        public short InlinedImageWidth
        {
            get { return _inlinedImageWidth; }
            set { _inlinedImageWidth = value; }
        }

        public short InlinedImageHeight
        {
            get { return _inlinedImageHeight; }
            set { _inlinedImageHeight = value; }
        }

        /// <summary>
        /// Enable inlined images for viewing linked images specified by the [image href=""] tag
        /// </summary>
        public bool EnableInlinedImages
        {
            get { return _enableInlinedImages; }
            set { _enableInlinedImages = value; }
        }

        public bool EnableThreadStatus
        {
            get { return _enableThreadStatus; }
            set { _enableThreadStatus = value; }
        }

        public int ThreadsPerPage
        {
            get { return _threadsPerPage; }
            set { _threadsPerPage = value; }
        }

        public int MaxLengthPerReply
        {
            get { return _maxLengthPerReply; }
            set { _maxLengthPerReply = value; }
        }

        public int PostsPerPage
        {
            get { return _postsPerPage; }
            set { _postsPerPage = value; }
        }
        #endregion

        /// <summary>
        /// concrete section name
        /// </summary>
        protected override string ConfigSection
        {
            get { return AppConfigSectionName; }
        }

        /// <summary>
        /// Initialize configuration settings
        /// </summary>
        /// <param name="node"></param>
        protected override void Initialize(XmlNode node)
        {
            // The base class reads the shared theme and application keys first, and the forum
            // attributes below may then overwrite fields.
            base.Initialize(node);

            // With no config node, every field keeps its declared default.
            if (node != null)
            {
                // attachment file settings
                XmlNode nodeFile = node.SelectSingleNode("AttachmentSettings");
                // If the AttachmentSettings element is absent, the result of the conversion goes
                // through the setter, which skips null.
                AttachmentSettings = Serializer.ConvertToObject(nodeFile, typeof(ForumAttachmentSettings)) as ForumAttachmentSettings;

                XmlAttributeCollection attributes = node.Attributes;
                XmlAttribute attr = null;
                   
                // days marked as read
                attr = attributes["daysPostMarkedAsRead"];
                // Each attribute is optional and parsed alone, so one bad value such as "abc"
                // keeps only that field's default and never stops loading.
                if (attr != null)
                {
                    try
                    {
                        _daysPostMarkedAsRead = int.Parse(attr.Value);
                    }
                    catch { }
                }

                // enable anonymous posting
                attr = attributes["enableUserPostingAsAnonymous"];
                if (attr != null)
                {
                    try
                    {
                        // bool.Parse accepts only "true" or "false" in any case; values like "1"
                        // or "yes" throw and the default is kept.
                        _enableUserPostingAsAnonymous = bool.Parse(attr.Value);
                    }
                    catch { }
                }

                // enable attachments
                attr = attributes["enableAttachments"];
                if (attr != null)
                {
                    try
                    {
                        _enableAttachments = bool.Parse(attr.Value);
                    }
                    catch { }
                }

                //max attachment files per post
                attr = attributes["maxAttachmentsPerPost"];
                if (attr != null)
                {
                    try
                    {
                        maxAttachmentsPerPost = int.Parse(attr.Value);
                    }
                    catch { }
                }

                // enable RSS
                attr = attributes["enableForumsRSS"];
                if (attr != null)
                {
                    try
                    {
                        _enableForumsRSS = bool.Parse(attr.Value);
                    }
                    catch { }
                }

                // enable inlined images
                attr = attributes["enableInlinedImages"];
                if (attr != null)
                {
                    try
                    {
                        _enableInlinedImages = bool.Parse(attr.Value);
                    }
                    catch { }
                }

                // enable post preview
                attr = attributes["enablePostPreviewPopup"];
                if (attr != null)
                {
                    try
                    {
                        _enablePostPreviewPopup = bool.Parse(attr.Value);
                    }
                    catch { }
                }

                // enable thread status
                attr = attributes["enableThreadStatus"];
                if (attr != null)
                {
                    try
                    {
                        _enableThreadStatus = bool.Parse(attr.Value);
                    }
                    catch { }
                }

                // inlined image height
                attr = attributes["inlinedImageHeight"];
                if (attr != null)
                {
                    try
                    {
                        // short.Parse throws on values above 32767, and the default is kept.
                        _inlinedImageHeight = short.Parse(attr.Value);
                    }
                    catch { }
                }

                // inlined image width
                attr = attributes["inlinedImageWidth"];
                if (attr != null)
                {
                    try
                    {
                        // A width such as "40000" overflows short and is ignored, leaving 550.
                        _inlinedImageWidth = short.Parse(attr.Value);
                    }
                    catch { }
                }

                // posts per page
                attr = attributes["postsPerPage"];
                if (attr != null)
                {
                    try
                    {
                        _postsPerPage = int.Parse(attr.Value);
                    }
                    catch { }
                }

                // RSS cache window
                attr = attributes["rssCacheWindowInSeconds"];
                if (attr != null)
                {
                    try
                    {
                        _rssCacheWindowInSeconds = int.Parse(attr.Value);
                    }
                    catch { }
                }

                // RSS default threads per feed
                attr = attributes["rssDefaultThreadsPerFeed"];
                if (attr != null)
                {
                    try
                    {
                        _rssDefaultThreadsPerFeed = int.Parse(attr.Value);
                    }
                    catch { }
                }

                // Threads per page
                attr = attributes["threadsPerPage"];
                if (attr != null)
                {
                    try
                    {
                        _threadsPerPage = int.Parse(attr.Value);
                    }
                    catch { }
                }

                // Max length per reply
                attr = attributes["maxLengthPerReply"];
                if (attr != null)
                {
                    try
                    {
                        _maxLengthPerReply = int.Parse(attr.Value);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Return the type of current ConfigurationBase derived
        /// </summary>
        public override ApplicationType ApplicationType
        {
            get { return ApplicationType.ForumApplication; }
        }
    }
}
