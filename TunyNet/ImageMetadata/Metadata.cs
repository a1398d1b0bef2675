using System;
using System.Collections.Generic;

namespace TunyNet.ImageMetadata
{
    /// <summary>
    /// 图片的元数据：按种类分的目录（例如 Exif），每种一个
    /// An image's metadata: its directories (Exif, say), one of each kind.
    /// </summary>
    [Serializable]
    public class Metadata
    {
        private List<Directory> directoryList = new List<Directory>();

        /// <summary>
        /// 全部目录
        /// All the directories.
        /// </summary>
        public List<Directory> DirectoryList
        {
            get { return directoryList; }
        }

        public int GetDirectoryCount()
        {
            return directoryList.Count;
        }

        /// <summary>
        /// 某种目录，没有时创建并加入
        /// The directory of the given kind, made and added when there is none.
        /// </summary>
        public Directory GetDirectory(Type type)
        {
            Directory directory = directoryList.Find(d => d.GetType() == type);
            if (directory == null)
            {
                directory = (Directory)Activator.CreateInstance(type);
                directoryList.Add(directory);
            }
            return directory;
        }
    }
}
