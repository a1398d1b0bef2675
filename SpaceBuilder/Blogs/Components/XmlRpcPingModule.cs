/*
 * After a weblog post or article is saved, sends XML-RPC update pings for its weblog when the post
 * is approved, not future-dated, and has pings enabled.
 */
using System.Xml;

using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Blogs.Components {
	/// <summary>
	/// Pings the weblog update services after a post or article is published
	/// </summary>
	public class XmlRpcPingModule : IPostModule {
		public XmlRpcPingModule() {
		}

		public void Init(PostEventManager pa, XmlNode node) {
			pa.AfterPostChange += new SBPostEventHandler(pa_AfterProcessPost);
		}

		void pa_AfterProcessPost(Post post, GlobalEventArgs e) {
			if (e.ApplicationType == ApplicationType.Weblog) {
				BlogThread thread = post as BlogThread;
				if (thread != null && (thread.BlogPostType == BlogPostType.Post || thread.BlogPostType == BlogPostType.Article)) {
					// The event state is not checked, so an already published post is pinged again
					// each time it is updated.
					if (thread.IsPostEnabled && thread.EnableXmlRpcPings) {
						XmlRpcPings.SendPings(thread.Weblog, true);
					}
				}
			}
		}
	}
}
