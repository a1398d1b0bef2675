/*
 * Rewrites code blocks in each created or updated forum post body through
 * SourceCodeTransforms.EncodeCodeBlocks, whatever the post's content type.
 */
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    public class SourceCodeModule : BaseForumFormattedBodyModule
    {
        public SourceCodeModule()
		{
		}

        protected override void Format(ForumPost post)
        {
            post.Body = TunyNet.Utils.SourceCodeTransforms.EncodeCodeBlocks(post.Body);
        }
    }
}
