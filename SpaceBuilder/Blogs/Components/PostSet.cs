/*
 * Holds one page of a thread view: the thread, its replies, and the paging values, with the page
 * size defaulting to 15.
 */
using System.Collections.Generic;

namespace SpaceBuilder.Blogs.Components {
	public class PostSet {
		private int totalRecords = 0;
		public int TotalRecords {
			get { return totalRecords; }
			set { totalRecords = value; }
		}

		private int pageSize = 15;
		public int PageSize {
			get { return pageSize; }
			set { pageSize = value; }
		}

		private int pageIndex = 0;
		public int PageIndex {
			get { return pageIndex; }
			set { pageIndex = value; }
		}

		private BlogThread thread = null;
		public BlogThread Thread {
			get { return thread; }
			set { thread = value; }
		}

		/// <summary>
		/// Null until assigned, so callers must check before iterating.
		/// </summary>
		private IList<BlogPost> replies = null;
		public IList<BlogPost> Replies {
			get { return replies; }
			set { replies = value; }
		}
	}
}
