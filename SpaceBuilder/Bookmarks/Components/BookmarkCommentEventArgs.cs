/*
 * Declares the handler shape for bookmark comment events, taking the comment and GlobalEventArgs.
 */
using System.Data.SqlClient;
using TunyNet.Common;
using SpaceBuilder.Components;

namespace SpaceBuilder.Bookmarks.Components
{
	public delegate void BookmarkCommentEventHandler(BookmarkComment bookmarkComment, GlobalEventArgs e);
}
