/*
 * Turns a non-HTML forum post body into displayable HTML by encoding it, converting each newline
 * to <br /> and turning &quot; back into a literal double quote; HTML posts are left unchanged.
 */
using System;
using TunyNet.Utils;
using TunyNet.Common;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Forums.Components
{
    public class PlainTextModule : BaseForumFormattedBodyModule
    {
	    public PlainTextModule()
		{
		}

        protected override void Format(ForumPost post)
        {
            if (post.PostType != PostContentType.Html)
            {
                post.Body = WebUtils.HtmlEncode(post.Body);
                post.Body = post.Body.Replace("\n", "<br />");
                post.Body = post.Body.Replace("&quot;", "\"");
            }
        }
    }
}
