using System;
using System.Collections.Generic;

namespace TunyNet.Data.Utils
{
    /// <summary>
    /// 分页的数据集：当前页的记录和全部记录数
    /// One page of records, with the count of all records.
    /// </summary>
    [Serializable]
    public class PagingDataSet<T>
    {
        private List<T> records = new List<T>();
        /// <summary>
        /// 当前页的记录
        /// The records of this page.
        /// </summary>
        public List<T> Records
        {
            get { return records; }
            set { records = value; }
        }

        private int totalRecords = 0;
        /// <summary>
        /// 全部记录数
        /// The count of all records on every page.
        /// </summary>
        public int TotalRecords
        {
            get { return totalRecords; }
            set { totalRecords = value; }
        }

        private int pageIndex = 0;
        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }

        private int pageSize = 20;
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }
    }
}
