/*
 * Before a weblog post is saved, scrubs the HTML of comments and trackbacks in the body and
 * excerpt.
 */
using System.Xml;

using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using TunyNet.Utils;

namespace SpaceBuilder.Blogs.Components {
	public class FeedbackHtmlFormatting : IPostModule {
		public FeedbackHtmlFormatting() {
		}

		public void Init(PostEventManager pa, XmlNode node) {
			pa.BeforPostChange += new SBPostEventHandler(pa_BeforeProcessPost);
		}

		void pa_BeforeProcessPost(Post post, GlobalEventArgs e) {
			if (e.ApplicationType == ApplicationType.Weblog) {
				BlogPost thread = post as BlogPost;
				if (thread != null) {
					if (thread.BlogPostType == BlogPostType.Comment || thread.BlogPostType == BlogPostType.Trackback) {
						thread.Body = HtmlScrubber.Clean(thread.Body, false, true);
						thread.Excerpt = HtmlScrubber.Clean(thread.Excerpt, false, true);
						// After cleaning, the excerpt is also HTML-encoded, so any markup the
						// scrubber left shows as text; the body is not encoded.
						thread.Excerpt = WebUtils.HtmlEncode(thread.Excerpt);
					}
				}
			}
		}
	}
}
