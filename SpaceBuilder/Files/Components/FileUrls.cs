/*
 * Builds URLs for a user's file gallery pages by passing named URL keys and arguments to the
 * inherited FormatUrl. The default instance is created lazily from the FileUrlsProvider entry in
 * global config, or directly when that entry is absent, and is then reused. A separate overload
 * resolves an instance for a given provider and keeps it in WebCache under the provider's name.
 * Most methods take the owner's application key, and ViewFile by section ID first looks that key
 * up from the section.
 */
using System.Web;

using TunyNet.Utils;
using TunyNet.Caching;
using TunyNet.Configuration;

using SpaceBuilder.Components;

namespace SpaceBuilder.Files.Components
{
    public sealed class FileUrls : ApplicationUrls
    {
        public static readonly string FileUrlsProviderName = "FileUrlsProvider";
        private static FileUrls _defaultInstance = null;

        private FileUrls()
            : base()
        {
        }

        /// <summary>
        /// The first call builds the default instance; later calls return the same object.
        /// </summary>
        public static FileUrls Instance()
        {
            if (_defaultInstance == null)
                CreateDefaultCommonProvider();

            return _defaultInstance;
        }

        public static FileUrls Instance(Provider dataProvider)
        {
            // Looks in WebCache by provider name first. On a miss the provider is invoked, and the
            // result is stored with WebCache.Max so later calls reuse it.
            FileUrls instance = WebCache.Get(dataProvider.Name) as FileUrls;

            if (instance == null)
            {
                instance = TunyNet.Configuration.DataProviders.Invoke(dataProvider) as FileUrls;
                WebCache.Max(dataProvider.Name, instance);
            }
            return instance;
        }

        private static void CreateDefaultCommonProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            Provider provider = (Provider)config.Providers[FileUrlsProviderName];

            // The created object is cast with "as", so a provider that yields another type leaves
            // the default instance null.
            if (provider != null)
                _defaultInstance = ApplicationUrls.CreateInstance(provider) as FileUrls;
            else
                _defaultInstance = new FileUrls();
        }

        public string FileHome(string applicationKey)
        {
            return base.FormatUrl("UserDomain_File_Home", applicationKey);
        }

        /// <summary>
        /// Costs a section lookup to get ApplicationKey, so a section must exist for sectionID.
        /// </summary>
        public string ViewFile(int sectionID, int postID)
        {
            FileSection fs = FileSections.GetSection(sectionID);
            return ViewFile(fs.ApplicationKey, postID);
        }

        public string ViewFile(string applicationKey, int postID)
        {
            return base.FormatUrl("UserDomain_File_ViewFile", applicationKey, postID);
        }

        public string Download(FileSection section, int postID)
        {
            return base.FormatUrl("UserDomain_File_Download", section.ApplicationKey, postID);
        }

        public string ListFiles(string applicationKey)
        {
            return base.FormatUrl("UserDomain_File_ListFiles", applicationKey);
        }

        public string ListFilesByCategory(string applicationKey, int categoryID)
        {
            return base.FormatUrl("UserDomain_File_ListFilesByCategory", applicationKey, categoryID);
        }

        public string CreateFile(string applicationKey)
        {
            return base.FormatUrl("UserDomain_File_CreateFile", applicationKey);
        }

        public string UpdateFile(string applicationKey, int postID)
        {
            return base.FormatUrl("UserDomain_File_UpdateFile", applicationKey, postID);
        }

        public string ManageFiles(string applicationKey)
        {
            return base.FormatUrl("UserDomain_File_ManageFiles", applicationKey);
        }

        /// <summary>
        /// A category ID of zero or less falls back to the unfiltered manage page, so
        /// ManageFiles(key, 0) equals ManageFiles(key).
        /// </summary>
        public string ManageFiles(string applicationKey, int categoryID)
        {
            if (categoryID > 0)
                return base.FormatUrl("UserDomain_File_ManageFilesByCategory", applicationKey, categoryID);
            else
                return ManageFiles(applicationKey);
        }

        public string ManageComments(string applicationKey)
        {
            return base.FormatUrl("UserDomain_File_ManageComments", applicationKey);
        }

        /// <summary>
        /// A null status passes an empty string as the status argument; otherwise the enum's
        /// integer value is passed as text.
        /// </summary>
        public string ManageComments(string applicationKey, ApprovalStatus? status)
        {
            return base.FormatUrl("UserDomain_File_ManageCommentsByStatus",
                applicationKey,
                status.HasValue ? ((int)status.Value).ToString() : string.Empty);

        }

        public string ManageCategories(string applicationKey)
        {
            return base.FormatUrl("UserDomain_File_ManageCategories", applicationKey);
        }

        public string CreateCategory(string applicationKey)
        {
            return base.FormatUrl("UserDomain_File_CreateCategory", applicationKey);
        }

        public string UpdateCategory(string applicationKey, int categoryID)
        {
            return base.FormatUrl("UserDomain_File_UpdateCategory", applicationKey, categoryID);
        }

        public string FileGalleryAdmin(string applicationKey)
        {
            return base.FormatUrl("UserDomain_File_FileGalleryAdmin", applicationKey);
        }
    }
}
