/*
 * Registers a handler on the post event manager's before-change event. For gallery posts being
 * created or updated, the handler runs the subject and body through Censors.CensorPost, but only
 * when the site settings enable censorship. Other applications, deletes and disabled censorship
 * leave the post untouched.
 */
using TunyNet.Utils;
using TunyNet.Caching;
using TunyNet.Common;

using SpaceBuilder.Components;

using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Configuration;
using SpaceBuilder.Posts.Providers;

using System.Xml;

namespace SpaceBuilder.Galleries.Components
{
    public class CensorPictureModule : IPostModule
    {
        public void Init(PostEventManager csa, XmlNode node)
        {
            csa.BeforPostChange += new SBPostEventHandler(csa_BeforeProcessPost);
        }

        private void csa_BeforeProcessPost(Post post, GlobalEventArgs e)
        {
            if (e.ApplicationType == ApplicationType.Gallery && (e.State == ObjectState.Create || e.State == ObjectState.Update))
            {
                if (SpaceBuilder.Configuration.SiteSettingsManager.GetSiteSettings().EnableCensorship)
                {
                    // Both fields are replaced in place on the post object the event carries, so
                    // whatever saves that post afterwards stores the censored text.
                    post.Subject = Censors.CensorPost(post.Subject);
                    post.Body = Censors.CensorPost(post.Body);
                }
            }
        }
    }
}
