namespace SpaceBuilder.Forums.Components
{
    using System;
    using SpaceBuilder.Components;
    using SpaceBuilder.Posts.Components;

    /// <summary>
    /// Specify settings saved in current user's options column
    /// </summary>
    public class ForumUserOptions
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="settings"></param>
        public ForumUserOptions(string settings)
        {
            // Null and empty both mean no stored preference, so HasSettings stays false and the
            // defaults apply.
            if (settings != null && settings != string.Empty)
            {
                // Set before parsing, so it is true even when the string is malformed and the
                // defaults remain.
                HasSettings = true;

                try
                {
                    // Expected format is "sortBy:sortOrder" as integer enum values, for example
                    // "2:0".
                    string[] sets = settings.Split(new char[] { ':' });
                    // If the first part parses but the second fails or is missing, SortBy keeps
                    // the parsed value and SortOrder keeps its default.
                    SortBy = (SortThreadsBy)int.Parse(sets[0]);
                    // The integer casts are not range-checked, so unknown numbers become undefined
                    // enum values.
                    SortOrder = (SortOrder)int.Parse(sets[1]);
                }
                catch { }
            }
        }

        /// <summary>
        /// Show forum posts sorted by LastRepliedDate descending
        /// </summary>
        public SortThreadsBy SortBy = SortThreadsBy.LastRepliedDate;

        /// <summary>
        /// Order of forum posts sorted, default is descending
        /// </summary>
        public SortOrder SortOrder = SortOrder.Descending;

        public bool HasSettings = false;
    }
}
