/*
 * Enumerations for forum kinds, organize options, post sorting and display locations, with
 * explicit numeric values.
 */
namespace SpaceBuilder.Forums.Components {
	public enum ForumType { Normal = 0, Announcement = 100, }

	public enum ForumsOrganizeOption { None = 1, Embed = 2, Indented = 4 }

	public enum SortPostsBy { PostDate = 0 }

	public enum ForumDisplayLocation { All = -1, None = 0, Pend = 1, Forum = 2, Club = 3, ClubPlacard = 4, News = 5 }

}
