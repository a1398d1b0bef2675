using System;

namespace SpaceBuilder.Blogs.Components
{
    /// <summary>
    /// 归档统计：某月（或某日）发表的文章数
    /// An archive count: the articles published in a month, or on a day.
    /// </summary>
    [Serializable]
    public class ArchiveDataItem
    {
        private DateTime date;
        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }

        private int count;
        public int Count
        {
            get { return count; }
            set { count = value; }
        }
    }
}
