using System;
using System.Collections;
using System.Collections.Generic;

namespace TunyNet.ImageMetadata
{
    /// <summary>
    /// 元数据的目录：一组标签，按标签类型（编号）索引
    /// A directory of metadata: a set of tags by their type (number).
    /// </summary>
    [Serializable]
    public abstract class Directory
    {
        private SortedDictionary<int, Tag> tags = new SortedDictionary<int, Tag>();

        /// <summary>
        /// 目录的名称，例如 "Exif"
        /// The directory's name, such as "Exif".
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// 按标签类型排列的全部标签
        /// All the tags, in the order of their types.
        /// </summary>
        public IEnumerator GetTagIterator()
        {
            return tags.Values.GetEnumerator();
        }

        public int GetTagCount()
        {
            return tags.Count;
        }

        public bool ContainsTag(int tagType)
        {
            return tags.ContainsKey(tagType);
        }

        /// <summary>
        /// 标签的说明（可读的值），没有时为null
        /// The tag's description (its value as read by people), or null.
        /// </summary>
        public string GetDescription(int tagType)
        {
            Tag tag;
            return tags.TryGetValue(tagType, out tag) ? tag.Description : null;
        }

        /// <summary>
        /// 设置标签
        /// Sets a tag's name and description.
        /// </summary>
        public void SetDescription(int tagType, string tagName, string description)
        {
            tags[tagType] = new Tag(tagType, tagName, description, Name);
        }
    }
}
