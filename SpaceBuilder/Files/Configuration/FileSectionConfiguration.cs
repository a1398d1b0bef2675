using System;
using System.Web;
using System.Configuration;
using System.Xml;
using TunyNet.Common;
using TunyNet.Serialization;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Files.Configuration;


namespace SpaceBuilder.Files.Configuration
{
	/// <summary>
	/// 文件库设置信息管理类
	/// </summary>
	public class FileSectionConfiguration : ApplicationKeyApplicationConfiguration
	{
		private static readonly Type thisType = typeof(FileSectionConfiguration);

		private FileSectionAttachmentSettings _fileSettings = null;


		

		/// <summary>
		/// 附件设置
		/// </summary>
		[ReadFromConfigurationFileOnly]
		public FileSectionAttachmentSettings AttachmentSettings
		{
			get
			{ 
				return _fileSettings;
			}

			set
			{
				_fileSettings = value;
			}
		}

		#region RssSeed属性
		/// <summary>
		/// Gets the RSS cache window in seconds.
		/// </summary>
		/// <value>The RSS cache window in seconds.</value>
		public int RssCacheWindowInSeconds
		{
			get{ return _RssCacheWindowInSeconds; }
			set{ _RssCacheWindowInSeconds = value; }
		}

		private int _RssCacheWindowInSeconds = 90;

		/// <summary>
		/// Gets the default thread count per feed.
		/// </summary>
		/// <value>The default thread count per feed.</value>
		public int RssDefaultThreadsPerFeed
		{
			get{ return _RssDefaultThreadsPerFeed; }
			set{ _RssDefaultThreadsPerFeed = value; }
		}
		private int _RssDefaultThreadsPerFeed = 15;


		#endregion
		#region 聚合属性
		/// <summary>
		/// Gets the aggregated post count.
		/// </summary>
		/// <value>The aggregated post count.</value>
		public int AggregatePostCount
		{
			get{ return aggregatePostCount; }
			set{ aggregatePostCount = value; }
		}
		private int aggregatePostCount = 25;
		#endregion
		#region 防刷贴属性


		/// <summary>
		/// 是否允许发重复的贴
		/// </summary>		
		public bool EnableDuplicatePosts
		{
			get
			{
				return _EnableDuplicatePosts;
			}

			set
			{
				_EnableDuplicatePosts = value;
			}

		}
		
		private  bool _EnableDuplicatePosts = false;

		/// <summary>
		/// 重复发帖间隔
		/// </summary>		
		public int DuplicatePostIntervalInMinutes
		{
			get
			{
				return _DuplicatePostIntervalInMinutes;
			}

			set
			{
				_DuplicatePostIntervalInMinutes = value;
			}
		}
		
		private int _DuplicatePostIntervalInMinutes = 15;
		#endregion

		/// <summary>
		/// 是否允许自动创建文件夹
		/// </summary>		
		public bool EnableAutoCreate
		{
			get
			{
				return _enableAutoCreate;
			}

			set
			{
				_enableAutoCreate = value;
			}

		}
		
		private bool _enableAutoCreate = true;

		/// <summary>
		/// 文件库设置构造函数
		/// </summary>
		public FileSectionConfiguration()
		{			
		}
		#region 单例模式

		/// <summary>
		/// 文件库设置获取方法
		/// </summary>
		/// <returns></returns>
		public static FileSectionConfiguration GetConfig()
		{
			return GetConfig(true);
		}

		/// <summary>
		/// 获取得文件库设置实例
		/// </summary>
		/// <returns></returns>
		public static FileSectionConfiguration Instance()
		{
			return GetConfig(true);
		}

		/// <summary>
		/// 获取得文件库设置实例
		/// </summary>
		/// <returns></returns>
		public static FileSectionConfiguration GetConfig(bool useCache)
		{
			// useCache is passed through to the shared configuration loader; false is expected to
			// reread the configuration rather than return the held instance.
			return ApplicationConfiguration.Instance(thisType, useCache) as FileSectionConfiguration;
		}
		#endregion


		#region 方法重载


		/// <summary>
		/// 配置节名称
		/// </summary>
		protected override string ConfigSection 
		{ 
			get 
			{ 
				// Path of the configuration section this class is loaded from.
				return "TunyNet/SpaceBuilder/FileGalleries"; 
			} 
		}
		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="node"></param>
		protected override void Initialize(XmlNode node)
		{
			base.Initialize(node);

			if (node != null)
			{
				// If no AttachmentSettings child exists, attachmentNode is null and
				// AttachmentSettings may end up null, which Delete in FileSections then uses.
				XmlNode attachmentNode = node.SelectSingleNode("AttachmentSettings");

				//初始化附件大小设置
				this.AttachmentSettings 
					= Serializer.ConvertToObject(attachmentNode, typeof(FileSectionAttachmentSettings))
					as FileSectionAttachmentSettings;

				XmlAttributeCollection attrs = node.Attributes;

				// Only aggregatePostCount is read from attributes here; other values come from the
				// base Initialize or keep their field defaults.
				if (attrs["aggregatePostCount"] != null)
				{
					// int.Parse throws on a non-numeric attribute, so a bad value fails
					// configuration loading instead of falling back to 25.
					aggregatePostCount = int.Parse( attrs["aggregatePostCount"].Value );
				}
			}
		}

		/// <summary>
		/// 应用程序类型
		/// </summary>
		public override ApplicationType ApplicationType
		{
			get
			{
				return ApplicationType.FileGallery;
			}
		}
		#endregion
	}
}
