/*
 * Rewrites a forum post's body in place with Formatter.FormatIrcCommands, which receives both the
 * body and the post's author.
 */
using SpaceBuilder.Utils;

namespace SpaceBuilder.Forums.Components
{
    public class IrcCommandsModule : BaseForumFormattedBodyModule
    {
        public IrcCommandsModule() { }

        protected override void Format(ForumPost post)
        {
            post.Body = Formatter.FormatIrcCommands(post.Body, post.Author);
        }
    }
}
