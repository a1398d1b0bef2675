/*
 * Rewrites a forum post's body in place by passing it through BBCodeTransforms.BBQuoteCodeToHtml
 * and then BBCodeTransforms.BBcodeToHtml, each step taking the previous step's output.
 */
using TunyNet.Utils;

namespace SpaceBuilder.Forums.Components
{
    public class BBcodeToHtmlModule : BaseForumFormattedBodyModule
    {
        public BBcodeToHtmlModule() { }

        protected override void Format(ForumPost post)
        {
            post.Body = BBCodeTransforms.BBQuoteCodeToHtml(post.Body);
            post.Body = BBCodeTransforms.BBcodeToHtml(post.Body);
        }
    }
}
