using TunyNet.Configuration;
using TunyNet.Utils;
using SpaceBuilder.Configuration;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    /// <summary>
    /// Scrubs the HTML in the body of a post.
    /// </summary>
    public class HtmlScrubbingModule : BaseForumFormattedBodyModule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlScrubbingModule"/> class.
        /// </summary>
        public HtmlScrubbingModule() : base()
        {
        }

        /// <summary>
        /// Formats the body of a post
        /// </summary>
        /// <param name="post">The post.</param>
        protected override void Format(ForumPost post)
        {
            // The body is replaced in place with the scrubbed result, so any module running after
            // this one sees the cleaned text.
            post.Body = HtmlScrubber.Clean(post.Body, false, true);
        }
    }
}
