/*
 * For gallery posts being created or updated, a handler on the before-change event rewrites the
 * body with HtmlScrubber.Clean. The subject is left alone, and other applications and deletes pass
 * through.
 */
using TunyNet.Utils;
using TunyNet.Caching;

using SpaceBuilder.Components;

using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Configuration;
using SpaceBuilder.Posts.Providers;
using SpaceBuilder.Galleries.Configuration;

using System.Xml;

namespace SpaceBuilder.Galleries.Components
{
    public class HtmlScrubberModule : IPostModule
    {
        public void Init(PostEventManager csa, XmlNode node)
        {
            csa.BeforPostChange += new SBPostEventHandler(csa_BeforeProcessPost);
        }

        private void csa_BeforeProcessPost(Post post, GlobalEventArgs e)
        {
            if (e.ApplicationType == ApplicationType.Gallery && (e.State == ObjectState.Create || e.State == ObjectState.Update))
            {
                // Runs on every gallery create and update with both flags set to true; no site
                // setting switches it off.
                post.Body = TunyNet.Utils.HtmlScrubber.Clean(post.Body, true, true);
            }
        }
    }
}
