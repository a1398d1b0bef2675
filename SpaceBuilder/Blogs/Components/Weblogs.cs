/*
 * Static service for weblog sections. Create, update and delete call the blog data provider
 * between before and after section events, and lookups by section ID or application key go through
 * a web cache that holds entries for five minutes. Unless told to ignore permissions, lookups
 * return null for inactive weblogs when the user is not a blog administrator, and for users who
 * fail the View check. Listing results are cached for three minutes under the query's own key.
 */
using System;
using System.Collections.Generic;

using TunyNet.Common;
using TunyNet.Data.Utils;
using TunyNet.Caching;
using SpaceBuilder.Components;
using SpaceBuilder.Blogs.Configuration;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Blogs.Providers;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Blogs.Components {
	public class Weblogs {
		private Weblogs() { }

		public static int Create(Weblog w) {
			// Raise the OnBefore change event
			PostEvents.BeforeSectionChange(w, ObjectState.Create, ApplicationType.Weblog);

			// Actually create the weblog
			w = BlogDataProvider.Instance().CreateUpdateSection(w, DataProviderAction.Create);

			// Raise the passed in event
			PostEvents.AfterSectionChange(w, ObjectState.Create, ApplicationType.Weblog);

			// The provider's returned object replaces w, so this is the ID assigned on insert.
			return w.SectionID;
		}

		public static int Update(Weblog w) {
			// Raise the OnBefore change event
			PostEvents.BeforeSectionChange(w, ObjectState.Update, ApplicationType.Weblog);

			// Actually update the weblog
			w = BlogDataProvider.Instance().CreateUpdateSection(w, DataProviderAction.Update);

			// Raise the passed in event
			PostEvents.AfterSectionChange(w, ObjectState.Update, ApplicationType.Weblog);

			// Remove from Cache
			WebCache.Remove(String.Format("Blog::SectionID:{0}", w.SectionID));
			// The same weblog is cached under both its ID and its application key, so both entries
			// must be evicted or the other lookup path would keep returning stale data.
			WebCache.Remove(String.Format("Blog::ApplicationKey:{0}", w.ApplicationKey));

			return w.SectionID;
		}

		public static void Delete(Weblog w) {
			// Raise the OnBefore change event
			PostEvents.BeforeSectionChange(w, ObjectState.Delete, ApplicationType.Weblog);

			BlogDataProvider.Instance().DeleteSection(w.SectionID);

			// Delete the attachments from disk
			WeblogConfiguration.Instance().AttachmentSettings.DeleteSectionFromDisk(w.SectionID);

			// Raise the passed in event
			PostEvents.AfterSectionChange(w, ObjectState.Delete, ApplicationType.Weblog);

			// Remove from Cache
			WebCache.Remove(String.Format("Blog::SectionID:{0}", w.SectionID));
			// Both cache keys are evicted after the delete events, just as in Update.
			WebCache.Remove(String.Format("Blog::ApplicationKey:{0}", w.ApplicationKey));
		}

		public static Weblog GetWeblog(int sectionID) {
			return GetWeblog(sectionID, true);
		}

		public static Weblog GetWeblog(int sectionID, bool useCache) {
			return GetWeblog(sectionID, useCache, false);
		}

		public static Weblog GetWeblog(int sectionID, bool useCache, bool ignorePermissions) {
			string cacheKey = String.Format("Blog::SectionID:{0}", sectionID);
			Weblog weblog = null;

			if (useCache) {
				weblog = WebCache.Get(cacheKey) as Weblog;
			}

			if (weblog == null) {
				BlogDataProvider sqlProvider = BlogDataProvider.Instance();
				weblog = sqlProvider.GetBlogSection(sectionID);
				if (useCache) {
					WebCache.Insert(cacheKey, weblog, null, WebCache.MinuteFactor * 5, System.Web.Caching.CacheItemPriority.High);
				}
			}
			// The cached object is shared by all users, so permission filtering runs on every call
			// after the cache step rather than before caching.
			if (ignorePermissions) return weblog;
			else {
				SBContext ab = SBContext.Current;
				// if the blog is active
				if (weblog != null && (weblog.IsActive || ab.User.IsBlogAdministrator) && Permissions.ValidatePermissions(weblog, Permission.View, ab.User)) {
					return weblog;
				}
				return null;
			}
		}

		public static Weblog GetWeblog(string applicationKey) {
			return GetWeblog(applicationKey, true);
		}

		public static Weblog GetWeblog(string applicationKey, bool useCache) {
			return GetWeblog(applicationKey, useCache, false);
		}

		public static Weblog GetWeblog(string applicationKey, bool useCache, bool ignorePermissions) {
			// The context is read here even when ignorePermissions is true, unlike the ID
			// overload, which reads it only when needed.
			SBContext ab = SBContext.Current;
			string cacheKey = String.Format("Blog::ApplicationKey:{0}", applicationKey);
			Weblog weblog = null;

			if (useCache) {
				weblog = WebCache.Get(cacheKey) as Weblog;
			}

			if (weblog == null) {
				BlogDataProvider sqlProvider = BlogDataProvider.Instance();
				weblog = sqlProvider.GetBlogSection(applicationKey);
				if (useCache) {
					WebCache.Insert(cacheKey, weblog, null, WebCache.MinuteFactor * 5, System.Web.Caching.CacheItemPriority.High);
				}
			}
			if (ignorePermissions) return weblog;
			else {
				// if the blog is active
				if (weblog != null && (weblog.IsActive || ab.User.IsBlogAdministrator) && Permissions.ValidatePermissions(weblog, Permission.View, ab.User)) {
					return weblog;
				}
				return null;
			}
		}

		public static PagingDataSet<Weblog> GetWeblogs(BlogQuery query) {
			return GetWeblogs(query, true);
		}

		public static PagingDataSet<Weblog> GetWeblogs(BlogQuery query, bool useCache) {
			string cacheKey = query.CacheKey;
			// The cache is read even when useCache is false; the flag only stops new results from
			// being stored.
			PagingDataSet<Weblog> weblogs = WebCache.Get(cacheKey) as PagingDataSet<Weblog>;
			if (weblogs == null) {
				BlogDataProvider _blogProvider = BlogDataProvider.Instance();
				weblogs = _blogProvider.GetBlogSections(query);
				if (useCache) {
					// Results live for three minutes, compared with five for single weblogs; the
					// key from BlogQuery.CacheKey must cover every filter or different queries
					// would share results.
					WebCache.Insert(cacheKey, weblogs, WebCache.MinuteFactor * 3);
				}
			}
			return weblogs;
		} // End #GetWeblogs

	}
}
