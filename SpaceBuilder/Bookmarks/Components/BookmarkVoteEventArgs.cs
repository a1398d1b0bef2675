/*
 * Declares the handler shape for bookmark vote events, taking the vote and GlobalEventArgs.
 */
using System.Data.SqlClient;
using TunyNet.Common;
using SpaceBuilder.Components;

namespace SpaceBuilder.Bookmarks.Components
{
	public delegate void BookmarkVoteEventHandler(BookmarkVote bookmarkVote, GlobalEventArgs e);
}
