using System;

namespace TunyNet.Data.Utils
{
    /// <summary>
    /// 搜索结果：当前页的记录、全部记录数和搜索用时
    /// One page of search results, with the count of all results and the time the search took.
    /// </summary>
    [Serializable]
    public class SearchResultDataSet<T> : PagingDataSet<T>
    {
        private double searchDuration = 0;
        /// <summary>
        /// 搜索用时（秒）
        /// How long the search took, in seconds.
        /// </summary>
        public double SearchDuration
        {
            get { return searchDuration; }
            set { searchDuration = value; }
        }
    }
}
