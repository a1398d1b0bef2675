/*
 * Holds one metadata tag's number, name, readable description and directory name, all fixed when
 * it is made. Tags compare first by directory name, ordinally, then by number, and print as
 * "[directory] name - description".
 */
using System;

namespace TunyNet.ImageMetadata
{
    /// <summary>
    /// 元数据的标签：类型（编号）、名称和说明；按目录名和类型排序
    /// A tag of metadata: its type (number), name and description; tags sort by directory name,
    /// then type.
    /// </summary>
    [Serializable]
    public class Tag : IComparable
    {
        private int tagType;
        private string tagName;
        private string description;
        private string directoryName;

        public Tag(int tagType, string tagName, string description, string directoryName)
        {
            this.tagType = tagType;
            this.tagName = tagName;
            this.description = description;
            this.directoryName = directoryName;
        }

        public int TagType
        {
            get { return tagType; }
        }

        public string TagName
        {
            get { return tagName; }
        }

        public string Description
        {
            get { return description; }
        }

        public string DirectoryName
        {
            get { return directoryName; }
        }

        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException when obj is not a Tag.
            Tag other = (Tag)obj;
            int byDirectory = string.CompareOrdinal(directoryName, other.directoryName);
            // Example: Exif tags numbered 0x0110 and 0x829A tie on directory name at 0, so 0x0110
            // sorts first by number.
            return byDirectory != 0 ? byDirectory : tagType.CompareTo(other.tagType);
        }

        public override string ToString()
        {
            return string.Format("[{0}] {1} - {2}", directoryName, tagName, description);
        }
    }
}
