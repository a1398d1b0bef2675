/*
 * Holds the folders of the search indexes. An attribute of the TunyNet/SpaceBuilder/Search section
 * replaces each default path, and each getter maps a path that starts with "~/" onto the
 * configuration folder.
 */
using System;
using System.IO;
using System.Xml;
using TunyNet.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Configuration;

namespace SpaceBuilder.LuceneSearch.Configuration
{
    /// <summary>
    /// 全文搜索的设置：索引目录，读取 TunyNet.config 中的 TunyNet/SpaceBuilder/Search 配置节
    /// The full-text search's settings, its index folders, read from TunyNet/SpaceBuilder/Search
    /// in TunyNet.config.
    /// </summary>
    [Serializable]
    public class SearchConfiguration : ApplicationConfiguration
    {
        private static readonly Type thisType = typeof(SearchConfiguration);

        public static SearchConfiguration Instance()
        {
            // Always asks for the cached instance; there is no overload that bypasses the cache.
            return ApplicationConfiguration.Instance(thisType, true) as SearchConfiguration;
        }

        private string postIndexDirectory = "~/App_Data/Index/Post";
        /// <summary>
        /// 帖子索引的目录（物理路径）
        /// The posts' index folder, as a physical path.
        /// </summary>
        public string PostIndexDirectory
        {
            // Mapped on every read, so the stored value keeps its "~/" form.
            get { return MapPath(postIndexDirectory); }
        }

        private string personUserIndexDirectory = "~/App_Data/Index/PersonUser";
        /// <summary>
        /// 会员索引的目录（物理路径）
        /// The members' index folder, as a physical path.
        /// </summary>
        public string PersonUserIndexDirectory
        {
            get { return MapPath(personUserIndexDirectory); }
        }

        private static string MapPath(string path)
        {
            // For example, "~/App_Data/Index/Post" becomes Path.Combine(ConfigFolder,
            // "App_Data/Index/Post"); a path without "~/" is returned unchanged.
            return path.StartsWith("~/") ? Path.Combine(GlobalConfig.ConfigFolder, path.Substring(2)) : path;
        }

        protected override string ConfigSection
        {
            get { return "TunyNet/SpaceBuilder/Search"; }
        }

        protected override void Initialize(XmlNode node)
        {
            // With no section, both folders keep their defaults.
            if (node == null)
                return;
            // An attribute that is absent leaves that folder's default in place.
            if (node.Attributes["postIndexDirectory"] != null)
                postIndexDirectory = node.Attributes["postIndexDirectory"].Value;
            if (node.Attributes["personUserIndexDirectory"] != null)
                personUserIndexDirectory = node.Attributes["personUserIndexDirectory"].Value;
        }

        public override ApplicationType ApplicationType
        {
            get { return ApplicationType.Unknown; }
        }
    }
}
