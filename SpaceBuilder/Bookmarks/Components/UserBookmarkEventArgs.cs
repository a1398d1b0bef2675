/*
 * Declares the handler shape for user bookmark events, taking the UserBookmark and
 * GlobalEventArgs.
 */
using System.Data.SqlClient;
using TunyNet.Common;
using SpaceBuilder.Components;

namespace SpaceBuilder.Bookmarks.Components
{
	public delegate void UserBookmarkEventHandler(UserBookmark userBookmark, GlobalEventArgs e);
}
