/*
 * Defines a module contract whose Init receives a BookmarkEventManager and an XmlNode.
 */
using System.Xml;

namespace SpaceBuilder.Bookmarks.Components
{
	public interface IBookmarkModule
	{
		void Init(BookmarkEventManager em, XmlNode node);
	}
}
