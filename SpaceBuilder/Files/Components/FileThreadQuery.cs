using SpaceBuilder.Components;
using TunyNet.Utils;

namespace SpaceBuilder.Files.Components
{
  /// <summary>
  /// Describes one file-list query. Every filter and paging field belongs in CacheKey, otherwise
  /// two different queries would share cached results.
  /// </summary>
  public class FileThreadQuery
  {
    // Section ID
    public int SectionID = -1;
    // Category ID
    public int CategoryID = 0;
    // User ID thread was created by
    public int UserID = 0;
    // Only get files already published and not expired?
    public bool OnlyApproved = true;
    // Only get file threads from sections that are enabled?
    public bool IsFileSectionEnabled = true;
    // Return only uncategorized files ?
    public bool UncategorizedOnly = false;    
    // Filter by tag name
    private string tagName = string.Empty;
    /// <summary>
    /// The value is cleaned on every read, so CacheKey and the data layer both see the cleaned
    /// text.
    /// </summary>
    public string TagName
    {
      get { return StringUtils.StripSQLInjection(tagName); }
      set { tagName = value; }
    }
    // Filter by subject keywords
    private string subjectKeywords = string.Empty;
    public string SubjectKeywords
    {
      get { return StringUtils.StripSQLInjection(subjectKeywords); }
      set { subjectKeywords = value; }
    }
    //
    // Additional values used for filtering...
    // Page Index (0-based)
    public int PageIndex = 0;
    // Page Size
    public int PageSize = 20;
    // Sort order
    public SortOrder SortOrder = SortOrder.Descending;
    // Column to sort by
    public FileThreadsSortBy SortBy = FileThreadsSortBy.PostDate;
    // Ignore Paging?
    public bool IgnorePaging = false;
    // Max records to return... -1 returns all records
    public int MaxRecords = -1;
    // Include thread tags?
    public bool IncludeTags = false;
    // Is query part of aggregate/search
    public bool IsAggregate = false;
    
    /// <summary>
    /// IsAggregate is not part of the key, so queries that differ only by that flag share a cache
    /// entry.
    /// </summary>
    public string CacheKey
    {
      get
      {
        string keyFormat = "FileThreads::SectionID:{0}-CategoryID:{1}-UserID:{2}-OnlyApproved:{3}-IsFileSectionEnabled:{4}-UncategorizedOnly:{5}-TagName:{6}-SubjectKeywords:{7}-PI:{8}-PS:{9}-SO:{10}-SB:{11}-IP:{12}-MaxRecords:{13}-IncludeTags:{14}";

        return string.Format(keyFormat, SectionID, CategoryID, UserID, OnlyApproved, IsFileSectionEnabled, UncategorizedOnly, TagName, SubjectKeywords, PageIndex, PageSize, (int)SortOrder, (int)SortBy, IgnorePaging, MaxRecords, IncludeTags);

      }

    }


  }
}
