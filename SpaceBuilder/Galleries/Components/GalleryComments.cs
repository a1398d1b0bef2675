/*
 * Static service for picture comments. Creating a comment ties it to its picture's thread and
 * parent post, encodes the subject, and raises post events in order: pre-change and before-change,
 * then the database write, then after-change. Approve and delete act through the provider by post
 * ID. Their batch forms turn off cache clearing for each item and clear once after the loop.
 * Comment lists are cached under the query's CacheKey for five MinuteFactor units and are removed
 * by the section prefix of that key.
 */
using System.Collections.Generic;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using TunyNet.Caching;
using TunyNet.Data.Utils;
using TunyNet.Utils;

namespace SpaceBuilder.Galleries.Components
{
    public class GalleryComments
    {
        private GalleryComments() {}

        #region Comments

        public static GalleryComment CreateComment(int pictureID, GalleryComment comment)
        {
            // The thread and parent come from the picture, overwriting any values already on the
            // passed comment.
            Picture picture = Pictures.GetPicture(pictureID);
            comment.ThreadID = picture.ThreadID;
            comment.ParentID = picture.PostID;
            // Only the subject is encoded here.
            comment.Subject = WebUtils.HtmlEncode(comment.Subject);

            // Both pre-change events run before the write and the after-change event runs after
            // it; handlers see the comment in that order.
            PostEvents.PrePostChange(comment, ObjectState.Create, ApplicationType.Gallery);
            PostEvents.BeforePostChange(comment, ObjectState.Create, ApplicationType.Gallery);

            GalleryDataProvider.Instance().CreateComment(comment);
            
            PostEvents.AfterPostChange(comment, ObjectState.Create, ApplicationType.Gallery);

            // The cache is cleared with the picture's section ID, which matches the SectionID that
            // GetComments(Picture, bool) puts in its query.
            ClearCommentsCache(picture.SectionID);
            return comment;
        }        

        public static void ApproveComment(int sectionID, int postID, bool isApproved, bool isClearCache)
        {
            GalleryDataProvider.Instance().ApprovePost(postID, isApproved);

            if (isClearCache)
            {
                // Clears the given section and also section -1, which is the prefix of queries
                // that leave SectionID at its default.
                ClearCommentsCache(sectionID);
                ClearCommentsCache(-1);
            }
        }

        public static void ApproveComments(int sectionID, int[] postIDs, bool isApproved)
        {
            for (int i = 0; i < postIDs.Length; i++)
            {
                // Each item is called with clearing off, so the cache is cleared once after the
                // loop instead of once per comment.
                ApproveComment(sectionID, postIDs[i], isApproved, false);
            }
            // Only the given section's entries are cleared after a batch.
            ClearCommentsCache(sectionID);
        }

        public static void ApproveComments(int[] postIDs, bool isApproved)
        {
            // Passes -1, so the cache clear after the loop targets queries whose SectionID is -1.
            ApproveComments(-1, postIDs, isApproved);
        }

        public static void DeleteComment(int sectionID, int postID, bool isClearCache)
        {
            GalleryDataProvider.Instance().DeletePost(postID);

            if (isClearCache)
            {
                ClearCommentsCache(sectionID);
                ClearCommentsCache(-1);
            }
        }

        public static void DeleteComment(int postID)
        {
            // Uses section -1 with clearing on, so only the -1 prefix is cleared.
            DeleteComment(-1, postID, true);
        }

        public static void DeleteComments(int sectionID, int[] postIDs)
        {
            for (int i = 0; i < postIDs.Length; i++)
            {
                DeleteComment(sectionID, postIDs[i], false);
            }
            ClearCommentsCache(sectionID);
        }        

        public static IList<GalleryComment> GetComments(Picture picture, bool allowUnapproved)
        {
            GalleryCommentQuery query = new GalleryCommentQuery();
            // Everything comes back in one set: the page size is int.MaxValue and IgnorePaging is
            // true.
            query.PageSize = int.MaxValue;
            // Without unapproved comments only the approved ones are asked for; the query's
            // default ApproveStatus, null, asks for all.
            if (allowUnapproved)
                query.ApproveStatus = null;
            else
                query.ApproveStatus = ApprovalStatus.Approved;

            query.IgnorePaging = true;
            query.SectionID = picture.SectionID;
            query.ThreadID = picture.ThreadID;
            query.SortBy = GalleryCommentsSortBy.PostDate;
            query.SortOrder = SortOrder.Ascending;
            PagingDataSet<GalleryComment> comms = GetComments(query);

            // An empty list is returned instead of null, so callers can enumerate the result
            // without a null check.
            if (comms != null && comms.Records.Count > 0)
                return comms.Records;
            else
                return new List<GalleryComment>();
        }

        public static PagingDataSet<GalleryComment> GetComments(GalleryCommentQuery query)
        {
            return GetComments(query, true);
        }

        public static PagingDataSet<GalleryComment> GetComments(GalleryCommentQuery query, bool useCache)
        {
            // The key covers every query field, so a cached result is reused only for an identical
            // query.
            string cacheKey = query.CacheKey;
            PagingDataSet<GalleryComment> comms = null;

            if (useCache)
                comms = WebCache.Get(cacheKey) as PagingDataSet<GalleryComment>;

            if (comms == null)
            {
                comms = GalleryDataProvider.Instance().GetComments(query);
                if (useCache)
                    WebCache.Insert(cacheKey, comms, WebCache.MinuteFactor * 5);
            }

            return comms;
        }

        private static void ClearCommentsCache(int sectionID)
        {
            // Matches keys by their section prefix, e.g. section 7 gives
            // "GalleryComments::SectionID:7".
            WebCache.RemoveByPattern(string.Format("GalleryComments::SectionID:{0}", sectionID));
        }

        #endregion
    }
}
