using TunyNet.Configuration;
using TunyNet.Utils;
using TunyNet.Common;

using SpaceBuilder.Configuration;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// Summary description for CensorshipModule.
    /// </summary>
    public class CensorshipModule : BaseForumFormattedBodyModule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CensorshipModule"/> class.
        /// </summary>
        public CensorshipModule() : base()
        {
        }

        /// <summary>
        /// Formats the body and subject of a post
        /// </summary>
        /// <param name="post">The post.</param>
        protected override void Format(ForumPost post)
        {
            //Censors
            if ( SiteSettingsManager.GetSiteSettings().EnableCensorship )
            {
                // The body and the subject both go through the censor, and only while the site
                // setting is on; with it off both stay unchanged.
                post.Body 		= Censors.CensorPost(post.Body);
                post.Subject	= Censors.CensorPost(post.Subject);
            }
        }
    }
}
