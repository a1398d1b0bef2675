/*
 * Before a weblog post is saved, cleans the body and excerpt HTML of original posts and reposted
 * articles.
 */
using System.Xml;

using SpaceBuilder.Components;
using SpaceBuilder.Blogs.Configuration;
using SpaceBuilder.Blogs.Providers;
using SpaceBuilder.Posts.Components;
using TunyNet.Utils;

namespace SpaceBuilder.Blogs.Components {
	public class PostandArticleHtmlScrubbing : IPostModule {
		public PostandArticleHtmlScrubbing() {
		}

		public void Init(PostEventManager pa, XmlNode node) {
			pa.BeforPostChange += new SBPostEventHandler(pa_BeforeProcessPost);
		}

		void pa_BeforeProcessPost(Post post, GlobalEventArgs e) {
			if (e.ApplicationType == ApplicationType.Weblog) {
				// Only BlogThread instances are handled, so a plain BlogPost of these kinds passes
				// through unchanged; unlike comments and trackbacks, the excerpt is not
				// HTML-encoded afterwards.
				BlogThread thread = post as BlogThread;
				if (thread != null) {
					if (thread.BlogPostType == BlogPostType.Post || thread.BlogPostType == BlogPostType.Article) {
						thread.Body = HtmlScrubber.Clean(thread.Body, false, true);
						thread.Excerpt = HtmlScrubber.Clean(thread.Excerpt, false, true);
					}
				}
			}
		}
	}
}
