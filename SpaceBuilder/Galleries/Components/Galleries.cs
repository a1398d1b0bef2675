/*
 * Static service for gallery sections that sits between callers, GalleryDataProvider and WebCache.
 * Create and update scrub the name and description of HTML and, when the site setting is on,
 * censor them before the write. After each write the affected cache entries are removed, so later
 * reads go back to the provider. A single gallery is cached under a key built from its section ID
 * or its application key, and a list under its query's CacheKey, each for two MinuteFactor units.
 * Reads by ID or key then check active state and the current user's ViewPost permission, unless
 * the caller asks to ignore permissions.
 */
using System;
using System.Collections.Generic;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Galleries.Configuration;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Posts.Components;
using TunyNet.Caching;
using TunyNet.Common;
using TunyNet.Data.Utils;
using TunyNet.Utils;

namespace SpaceBuilder.Galleries.Components
{
    public class Galleries
    {
        /// <summary>
        /// The private constructor means the class is only used through its static members.
        /// </summary>
        private Galleries() {}

        #region Gallery Section

        public static int CreateGallery(Gallery gallery)
        {
            // The create date comes from local server time and overwrites any value the caller
            // set.
            gallery.CreateDate = DateTime.Now;
            // Scrubbing runs before censorship, so the censor works on the cleaned text.
            gallery.SectionName = HtmlScrubber.Clean(gallery.SectionName, true, true);
            gallery.Description = HtmlScrubber.Clean(gallery.Description, true, true);
            if (SpaceBuilder.Configuration.SiteSettingsManager.GetSiteSettings().EnableCensorship)
            {
                gallery.SectionName = TunyNet.Common.Censors.CensorPost(gallery.SectionName);
                gallery.Description = TunyNet.Common.Censors.CensorPost(gallery.Description);
            }

            // The method returns gallery.SectionID read after this call, so the new section's ID
            // comes back only if the provider sets it on the object.
            GalleryDataProvider.Instance().CreateUpdateSection(gallery, DataProviderAction.Create);

            // Only list entries are cleared, since a new section can change the result of any
            // gallery list query.
            WebCache.RemoveByPattern("Galleries::");

            return gallery.SectionID;
        }

        public static int UpdateGallery(Gallery gallery)
        {
            gallery.SectionName = HtmlScrubber.Clean(gallery.SectionName, true, true);
            gallery.Description = HtmlScrubber.Clean(gallery.Description, true, true);
            if (SpaceBuilder.Configuration.SiteSettingsManager.GetSiteSettings().EnableCensorship)
            {
                gallery.SectionName = TunyNet.Common.Censors.CensorPost(gallery.SectionName);
                gallery.Description = TunyNet.Common.Censors.CensorPost(gallery.Description);
            }

            // Update leaves CreateDate as it is.
            GalleryDataProvider.Instance().CreateUpdateSection(gallery, DataProviderAction.Update);
            // Both single-item keys are removed because the same gallery can be cached under its
            // ID and under its application key. Removing only one would leave a stale copy
            // reachable through the other lookup.
            WebCache.Remove(string.Format("Gallery-SectionID:{0}", gallery.SectionID));
            // The key is built from the ApplicationKey on the object being saved, so an entry
            // cached under a different key value is not removed by this line.
            WebCache.Remove(string.Format("Gallery-ApplicationKey:{0}", gallery.ApplicationKey));
            WebCache.RemoveByPattern("Galleries::");

            return gallery.SectionID;
        }

        public static void DeleteGallery(int galleryID)
        {
            // The gallery is loaded with permissions ignored, so the delete does not depend on the
            // current user's view rights. The loaded object also supplies the application key that
            // the cache removal needs.
            Gallery gllery = Galleries.GetGallery(galleryID, true, true);
            Galleries.DeleteGallery(gllery);
        }

        public static void DeleteGallery(Gallery gallery)
        {
            //delete database record
            GalleryDataProvider.Instance().DeleteSection(gallery.SectionID);

            // The database row is deleted first. Each file-system step then runs in its own try,
            // so a failure while clearing cached files does not stop the picture deletion or the
            // cache removal below.
            try
            {
                GalleryConfiguration.Instance().CacheSettings.ClearStorage(gallery.SectionID);
            }
            catch (System.IO.IOException iex)
            {
                // IO and security errors are logged as file errors. Any other exception is caught
                // by the bare catch and dropped without a log entry.
                new SBException(SBExceptionType.File, "DeleteGallery: Permission to delete cache file denied.", iex).Log();
            }
            catch (System.Security.SecurityException sex)
            {
                new SBException(SBExceptionType.File, "DeleteGallery: Permission to delete cache file denied.", sex).Log();
            }
            catch { }

            try
            {
                // Removes the section's stored pictures from disk, located by section ID.
                GalleryConfiguration.Instance().AttachmentSettings.DeleteSectionFromDisk(gallery.SectionID);
            }
            catch (System.IO.IOException iex)
            {
                new SBException(SBExceptionType.File, "DeleteGallery: Permission to delete picture on filesystem denied.", iex).Log();
            }
            catch (System.Security.SecurityException sex)
            {
                new SBException(SBExceptionType.File, "DeleteGallery: Permission to delete picture on filesystem denied.", sex).Log();
            }
            catch { }

            // Drops the copies cached under both keys, plus all lists, so no cached lookup returns
            // the deleted gallery.
            WebCache.Remove(string.Format("Gallery-SectionID:{0}", gallery.SectionID));
            WebCache.Remove(string.Format("Gallery-ApplicationKey:{0}", gallery.ApplicationKey));
            WebCache.RemoveByPattern("Galleries::");
        }

        public static Gallery GetGallery(int galleryID)
        {
            // The default read uses the cache and enforces permissions.
            return GetGallery(galleryID, true, false);
        }

        public static Gallery GetGallery(int galleryID, bool useCache, bool ignorePermissions)
        {
            // This key format must match the one removed in UpdateGallery and DeleteGallery, or
            // updates would leave stale entries here.
            string key = string.Format("Gallery-SectionID:{0}", galleryID);
            Gallery gallery = null;
            // When useCache is false, the cache is neither read nor written.
            if (useCache)
                gallery = WebCache.Get(key) as Gallery;

            if (gallery == null)
            {
                gallery = GalleryDataProvider.Instance().GetGallery(galleryID);
                if (useCache)
                    WebCache.Insert(key, gallery, WebCache.MinuteFactor * 2);
            }

            if (gallery == null)
                return null;

            if (ignorePermissions)
                return gallery;

            // Only a gallery administrator can see an inactive gallery, and every user must also
            // pass the ViewPost check. A failed check returns null, the same result as a missing
            // gallery.
            if ((gallery.IsActive || SBContext.Current.User.IsGalleryAdministrator) 
                && Permissions.ValidatePermissions(gallery, Permission.ViewPost, SBContext.Current.User))
                return gallery;

            return null;
        }

        public static Gallery GetGallery(string applicationKey)
        {
            return GetGallery(applicationKey, true, false);
        }

        public static Gallery GetGallery(string applicationKey, bool useCache, bool ignorePermissions)
        {
            // Same flow as the ID lookup, but keyed by application key. Update and delete remove
            // this key as well.
            string key = string.Format("Gallery-ApplicationKey:{0}", applicationKey);
            Gallery gallery = null;
            if (useCache)
                gallery = WebCache.Get(key) as Gallery;

            if (gallery == null)
            {
                gallery = GalleryDataProvider.Instance().GetGallery(applicationKey);
                if (useCache)
                    WebCache.Insert(key, gallery, WebCache.MinuteFactor * 2);
            }

            if (gallery == null)
                return null;

            if (ignorePermissions)
                return gallery;

            if ((gallery.IsActive || SBContext.Current.User.IsGalleryAdministrator) 
                && Permissions.ValidatePermissions(gallery, Permission.ViewPost, SBContext.Current.User))
                return gallery;

            return null;
        }

        public static PagingDataSet<Gallery> GetGalleries(GalleryQuery query)
        {
            return GetGalleries(query, true, false);
        }

        /// <summary>
        /// When cacheable is false or flush is true, the entry is removed first. For example,
        /// cacheable=true with flush=true forces a reload that is stored again. cacheable=false
        /// reloads without storing, and it also evicts any entry cached for the same query.
        /// </summary>
        public static PagingDataSet<Gallery> GetGalleries(GalleryQuery query, bool cacheable, bool flush)
        {
            string key = query.CacheKey;

            if (!cacheable || flush)
                WebCache.Remove(key);

            PagingDataSet<Gallery> galleries = WebCache.Get(key) as PagingDataSet<Gallery>;

            if (galleries == null)
            {
                GalleryDataProvider dp = GalleryDataProvider.Instance();
                galleries = dp.GetGalleries(query);

                if (cacheable)
                    WebCache.Insert(key, galleries, WebCache.MinuteFactor * 2);
            }

            return galleries;
        }

        public static int GetGalleryID(string applicationKey)
        {
            // Only the exact empty string takes this shortcut; null goes on to the lookup.
            if (applicationKey == string.Empty)
                return -1;

            // This goes through the permission-checked lookup, so a gallery the current user
            // cannot view also yields -1.
            Gallery gallery = Galleries.GetGallery(applicationKey);
            if (gallery == null)
                return -1;

            return gallery.SectionID;
        }
        #endregion
    }
}
