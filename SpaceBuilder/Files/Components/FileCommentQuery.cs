using TunyNet.Utils;
using SpaceBuilder.Components;

namespace SpaceBuilder.Files.Components
{
  /// <summary>
  /// Describes one comment-list query. Every field that changes the results must also appear in
  /// CacheKey.
  /// </summary>
  public class FileCommentQuery
  {
    // Section ID
    public int SectionID = -1;
    // ThreadID posts are assigned to
    public int ThreadID = -1;		 
    // Post approval status 
    public ApprovalStatus? ApproveStatus = null;
    // User ID
    public int UserID = -1;
    // String of keywords to filter Body
    private string bodyKeywords = string.Empty;
    public string BodyKeywords
    {
      get { return StringUtils.StripSQLInjection(bodyKeywords);  }
      set { bodyKeywords = value; }
    }
    //
    // Additional values used for filtering...
    // Page Index (0-based)
    public int PageIndex = 0;
    // Page Size
    public int PageSize = 20;
    // Sort by column
    public FileCommentsSortBy SortBy = FileCommentsSortBy.PostDate;
    // Sort order
    public SortOrder SortOrder = SortOrder.Descending;
    // Ignore Paging?
    public bool IgnorePaging = true;
    // Max records to return... -1 returns all records
    public int MaxRecords = -1;
    
    public string CacheKey
    {
      get
      {
        string keyFormat = "FileComments::SectionID:{0}-ThreadID:{1}-ApproveStatus:{2}-UserID:{3}-BodyKeywords:{4}-PI:{5}-PS:{6}-SB:{7}-SO:{8}-IP:{9}-MaxRecords:{10}";

        // A null ApproveStatus is written as -1 in the key, so it is never confused with a real
        // status value.
        return string.Format(keyFormat, SectionID, ThreadID, ApproveStatus.HasValue ? (int)ApproveStatus.Value : -1, UserID, BodyKeywords, PageIndex, PageSize, (int)SortBy, (int)SortOrder, IgnorePaging, MaxRecords);

      }

    }
  }
}
