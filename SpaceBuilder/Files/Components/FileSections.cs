/*
 * Creates, updates, deletes and looks up file sections, keeping the web cache consistent with the
 * data provider. Writes clean the name and description with HtmlScrubber and, when site censorship
 * is on, pass them through Censors before FileDataProvider stores them. Each write then evicts the
 * single-section entries keyed by SectionID and ApplicationKey. Update and Delete also drop every
 * cached list whose key starts with "FileSections::", the prefix of FileSectionQuery.CacheKey.
 * Reads look in the cache first and, on a miss, load from the provider and cache the result for
 * two MinuteFactor units.
 */
using System;
using System.Collections.Generic;
using TunyNet.Utils;
using TunyNet.Common;
using TunyNet.Caching;
using TunyNet.Data.Utils;
using SpaceBuilder.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Providers;
using SpaceBuilder.Posts.Configuration;
using SpaceBuilder.Files.Configuration;
using SpaceBuilder.Files.Providers;
namespace SpaceBuilder.Files.Components
{
	/// <summary>
	/// 文件夹操作类(新增，修改，创建及其他)
	/// </summary>
	public class FileSections
	{
		/// <summary>
		/// Private constructor, so the class is used only through its static methods.
		/// </summary>
		private FileSections()
		{
		}
		#region 新增及修改操作
		/// <summary>
		/// 创建文件夹。
		/// </summary>
		/// <param name="section"></param>
		/// <returns></returns>
		public static int Create(FileSection section)
		{
			section.CreateDate = System.DateTime.Now;

			section.SectionName = HtmlScrubber.Clean(section.SectionName, false, true);

			section.Description = HtmlScrubber.Clean(section.Description, false, true);


			if ( SiteSettingsManager.GetSiteSettings().EnableCensorship )
			{
				section.SectionName = Censors.CensorPost( section.SectionName );

				section.Description = Censors.CensorPost(section.Description);
			}

			// SectionID is read back after this call to evict its cache entry and to be the return
			// value.
			FileDataProvider.Instance().CreateUpdateSection(section, DataProviderAction.Create);

			// Remove the cache
			WebCache.Remove(string.Format( "FileSection-SectionID:{0}", section.SectionID));

			WebCache.Remove(string.Format( "FileSection-ApplicationKey:{0}",  section.ApplicationKey));

			return section.SectionID;


		}
		/// <summary>
		/// 更新文件夹
		/// </summary>
		/// <param name="section"></param>
		/// <returns></returns>
		public static int Update(FileSection section)
		{
			section.SectionName = HtmlScrubber.Clean(section.SectionName, false, true);

			section.Description = HtmlScrubber.Clean(section.Description, false, true);

			if ( SiteSettingsManager.GetSiteSettings().EnableCensorship )
			{
				section.SectionName = Censors.CensorPost( section.SectionName );

				section.Description = Censors.CensorPost(section.Description);
			}

			FileDataProvider.Instance().CreateUpdateSection(section, DataProviderAction.Update);

			WebCache.Remove(string.Format( "FileSection-SectionID:{0}", section.SectionID));

			WebCache.Remove(string.Format( "FileSection-ApplicationKey:{0}", section.ApplicationKey));

			WebCache.RemoveByPattern( "FileSections::");

			return section.SectionID;
		}
		/// <summary>
		/// 删除文件夹
		/// </summary>
		/// <param name="sectionID"></param>
		public static void Delete(int sectionID)
		{
			// Reads past the cache so the deletion works on the stored record rather than a cached
			// copy.
			FileSection filesection = GetSection(sectionID, false);

			FileSectionAttachmentSettings fileSettings = FileSectionConfiguration.GetConfig().AttachmentSettings;



			// A failure removing the folder from disk is only logged, so the database row and
			// cache entries are still removed below.
			try
			{
				fileSettings.DeleteSectionFromDisk(filesection.SectionID);
			}
			catch (Exception ex)
			{
				new SBException( SBExceptionType.UnknownError, 
					"An error occured while deleting a folder.", 
					ex ).Log();
			}
			
			

			FileDataProvider.Instance().DeleteSection(filesection.SectionID);

			WebCache.Remove(string.Format( "FileSection-SectionID:{0}", filesection.SectionID));

			WebCache.Remove(string.Format( "FileSection-ApplicationKey:{0}", filesection.ApplicationKey ));

			// Clears every cached section list, whatever its filter, sort or page.
			WebCache.RemoveByPattern( "FileSections::");
		}
		#endregion

		#region 获取文件夹		



		/// <summary>
		/// 根据文件夹编号获取 FileSection 实例。
		/// </summary>
		/// <param name="sectionID"></param>
		/// <returns></returns>
		public static FileSection GetSection(int sectionID)
		{
			return GetSection(sectionID, true);
		}
		/// <summary>
		/// 根据文件夹编号获取 FileSection 实例。
		/// </summary>
		/// <param name="sectionID"></param>
		/// <param name="userCache"></param>
		/// <returns></returns>
		public static FileSection GetSection(int sectionID, bool userCache)
		{
			// Same key format that Create, Update and Delete evict, so a change to one must be
			// matched in the others.
			string cachekey = string.Format( "FileSection-SectionID:{0}", sectionID);

			FileSection section = null;

			// With userCache false the cache is neither read nor filled, so a caller gets fresh
			// data without disturbing cached entries.
			if ( userCache )
				section = WebCache.Get(cachekey) as FileSection;
 
			if ( section == null )
			{
				section = FileDataProvider.Instance().GetSection(sectionID);

				if ( userCache )
					WebCache.Insert(cachekey, section, WebCache.MinuteFactor * 2);
			}
			return section;
		}


	
		/// <summary>
		/// 根据应用程序相关信息获取 FileSection 实例。
		/// </summary>
		/// <param name="applicationKey">应用程序相关信息(与某个应用程序对应的信息)</param>
		/// <returns></returns>
		public static FileSection GetSection(string applicationKey)
		{
			return GetSection(applicationKey, true);
		}


		/// <summary>
		/// 根据应用程序相关信息获取 FileSection 实例。
		/// </summary>
		/// <param name="applicationKey">应用程序相关信息(与某个应用程序对应的信息)</param>
		/// <returns></returns>
		public static FileSection GetSection(string applicationKey, bool userCache)
		{
			
			// Key format matches the ApplicationKey entries removed by the write methods.
			string cachekey = string.Format( "FileSection-ApplicationKey:{0}", applicationKey);

			FileSection section = null;

			if ( userCache )
				section = WebCache.Get(cachekey) as FileSection;
 
			if ( section == null )
			{
				section = FileDataProvider.Instance().GetSection(applicationKey);

				if ( userCache )
					WebCache.Insert(cachekey, section, WebCache.MinuteFactor * 2);
			}
			return section;
		}

		public static PagingDataSet<FileSection> GetSections(
			FileSectionQuery query)
		{
			return GetSections(query, true);
		}

		public static PagingDataSet<FileSection> GetSections(FileSectionQuery query, bool userCache)
		{
			// The key encodes club, active status, content filter, sort field, sort order, page
			// index, page size and paging flag, so each page of each query is cached separately,
			// e.g. page 0 and page 1 with size 20 are two entries.
			string cacheKey = query.CacheKey;

            PagingDataSet<FileSection> ds = null;

			
			if( userCache )
				ds = WebCache.Get(cacheKey) as PagingDataSet<FileSection>;

			if( ds == null )
			{
				FileDataProvider provider = FileDataProvider.Instance();

				ds = provider.GetSections( query );
	
				if( userCache )
					WebCache.Insert( cacheKey, ds , WebCache.MinuteFactor * 2);
			}

			return ds;
		}



		#endregion
	}


}
