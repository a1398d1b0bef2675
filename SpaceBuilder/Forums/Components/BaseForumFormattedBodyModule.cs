/*
 * Reformats the body of forum posts through the post event manager's BeforPostChange event: Init
 * subscribes the handler, which passes each created or updated ForumPost to the abstract Format
 * that subclasses implement.
 */
using System.Xml;
using TunyNet.Common;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    public abstract class BaseForumFormattedBodyModule : IPostModule
    {
        public BaseForumFormattedBodyModule()
		{

		}

        #region IPostModule Members

        public void Init(SpaceBuilder.Posts.Components.PostEventManager csa, System.Xml.XmlNode node)
        {
            csa.BeforPostChange += new SBPostEventHandler(csa_BeforeProcessPost);
        }

        private void csa_BeforeProcessPost(Post post, GlobalEventArgs e)
        {
            // Deletes and posts of other applications are left unformatted, as are posts that are
            // not ForumPost instances.
            if ((e.ApplicationType == ApplicationType.ForumApplication)
                 && (e.State == ObjectState.Create || e.State == ObjectState.Update))
            {
                ForumPost forumPost = post as ForumPost;

                if (forumPost != null)
                {
                    Format(forumPost);
                }
            }
        }

        protected abstract void Format(ForumPost post);

        #endregion
    }
}
