/*
 * Extends the generic post with blog data: an excerpt, a source URL for reposted content, the post
 * kind and a trackback title kept in the extended attributes.
 */
using System;
using System.Xml.Serialization;

using SpaceBuilder.Posts.Components;
using SpaceBuilder.Components;

namespace SpaceBuilder.Blogs.Components {
	public class BlogPost : Post {
		private string excerpt = String.Empty;
		/// <summary>
		/// 引用的摘要文字 
		/// </summary>
		public string Excerpt {
			get { return excerpt; }
			set { excerpt = value; }
		}

		private string titleUrl = String.Empty;
		/// <summary>
		/// 若内容为转贴文章，此为原始来源
		/// </summary>
		public string TitleUrl {
			get { return titleUrl; }
			set { titleUrl = value; }
		}

		private BlogPostType blogPostType = BlogPostType.Post;
		/// <summary>
		/// 贴子类型。目前有5类：原创文章贴（Post），转贴文章（Article），读者反馈留言贴（Comment），TrackBack（Trackback），Pingback（Pingback）
		/// </summary>
		public BlogPostType BlogPostType {
			get { return blogPostType; }
			set { blogPostType = value; }
		}

		/// <summary>
		/// TrackBack标题
		/// </summary>
		public string TrackBackName {
			// Stored in the post's extended attributes under "trackbackName" rather than in a
			// field.
			get { return GetExtendedAttribute("trackbackName"); }
			set { SetExtendedAttribute("trackbackName", value); }
		}

		/// <summary>
		/// 获取贴子的文本标识
		/// </summary>
		public string BlogPostTypeText {
			get {
				// Any kind without a case here falls through to an empty string.
				switch (BlogPostType) {
					case BlogPostType.Post:
						return "原创";
					case BlogPostType.Article:
						return "转贴";
					case BlogPostType.Comment:
						return "评论";
					case BlogPostType.Trackback:
						return "Trackback";
				}
				return string.Empty;
			}
		}

		public override Section Section {
			get {
				// Looks up the owning weblog by SectionID with caching on and permission checks
				// skipped, so the result does not depend on the current user's view rights.
				return Weblogs.GetWeblog(SectionID, true, true);
			}
		}

		public bool HasTitleUrl {
			get { return TitleUrl != null && TitleUrl.Length > 0; }
		}
	}

}
