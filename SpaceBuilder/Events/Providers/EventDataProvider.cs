/*
 * Abstract data access for events, replies and categories. The static constructor reads the
 * provider entry named EventDataProvider from GlobalConfig and creates the concrete subclass
 * through DataProviders.CreateInstance. Instance then hands that one object to every caller, such
 * as the Events class. Subclasses supply the abstract members. The static Populate methods turn
 * the current row of a data reader into objects, and PopulateEventThreadFromIDataReader reads the
 * event columns and the post columns from the same row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TunyNet.Common;
using TunyNet.Configuration;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Events.Components;

namespace SpaceBuilder.Events.Providers
{
    /// <summary>
    /// 活动、活动回复和活动类别的数据提供者
    /// Abstract data access for events, their replies and their categories.
    /// </summary>
    public abstract class EventDataProvider
    {
        #region Instance

        /// <summary>
        /// This is the key under which the provider is looked up in GlobalConfig's Providers.
        /// </summary>
        public static readonly string EventDataProviderName = "EventDataProvider";

        private static EventDataProvider _defaultInstance = null;

        /// <summary>
        /// The static constructor runs once, before the class is first used. The result is cast
        /// with as, so a created object that is not an EventDataProvider leaves the instance null.
        /// An exception thrown here surfaces as TypeInitializationException on first use.
        /// </summary>
        static EventDataProvider()
        {
            GlobalConfig config = GlobalConfig.GetConfig();
            Provider eventDataProvider = (Provider)config.Providers[EventDataProviderName];
            _defaultInstance = DataProviders.CreateInstance(eventDataProvider) as EventDataProvider;
        }

        /// <summary>
        /// Instance returns the same object on every call; it was set by the static constructor, so
        /// no lock is taken here.
        /// </summary>
        public static EventDataProvider Instance()
        {
            return _defaultInstance;
        }

        #endregion

        #region Events

        /// <summary>
        /// 创建、更新或删除活动和它的内容；创建时写回 EventID 和 ThreadPost.PostID
        /// Creates, updates or deletes an event with its own text; a create sets EventID and
        /// ThreadPost.PostID on it.
        /// </summary>
        public abstract void CreateUpdateDeleteEventThread(EventThread eventThread, DataProviderAction action);

        /// <summary>
        /// 活动，含它的内容和全部回复
        /// The event with its own text and all its replies.
        /// </summary>
        public abstract EventThread GetEvent(int eventID);

        public abstract PagingDataSet<EventThread> GetEvents(EventQuery query);

        public abstract void SetEssential(int eventID, bool isEssential);

        #endregion

        #region Replies

        /// <summary>
        /// 保存回复，返回它的ID
        /// Stores a reply and returns its ID.
        /// </summary>
        public abstract int CreateEventPost(EventPost post);

        /// <summary>
        /// Events.DeleteEventPost calls this, then removes the reply's file on disk and the cached
        /// event itself.
        /// </summary>
        public abstract void DeleteEventPost(int eventID, int postID);

        /// <summary>
        /// The reply type travels with the status, so one call can set either a sign-up's approval
        /// or another kind of reply's status.
        /// </summary>
        public abstract void SetEventPostStatus(int eventID, int postID, EventReplyType replyType, EventReplyStatus status);

        public abstract PagingDataSet<EventPost> GetEventPosts(EventPostQuery query);

        #endregion

        #region Categories

        /// <summary>
        /// The result is typed as DeleteEventCategoryStatus for create and update as well as
        /// delete.
        /// </summary>
        public abstract DeleteEventCategoryStatus CreateUpdateDeleteEventCategory(EventCategory category, DataProviderAction action);

        public abstract List<EventCategory> GetEventCategories();

        #endregion

        #region Populate

        /// <summary>
        /// 从数据行读取活动和它的内容（活动的列和内容的列在同一行）
        /// Reads an event and its own text, whose columns share the row.
        /// </summary>
        public static EventThread PopulateEventThreadFromIDataReader(IDataReader dr)
        {
            // Columns are read by name. Convert.ToInt32, ToBoolean and ToDateTime throw
            // InvalidCastException on DBNull, while Convert.ToString turns DBNull into an empty
            // string.
            EventThread eventThread = new EventThread();
            eventThread.EventID = Convert.ToInt32(dr["EventID"]);
            eventThread.EventName = Convert.ToString(dr["EventName"]);
            eventThread.UserID = Convert.ToInt32(dr["UserID"]);
            eventThread.Sponsor = Convert.ToString(dr["Sponsor"]);
            eventThread.CategoryID = Convert.ToInt32(dr["CategoryID"]);
            eventThread.AreaID = Convert.ToInt32(dr["AreaID"]);
            eventThread.ClubID = Convert.ToInt32(dr["ClubID"]);
            // Integer columns are cast to enums without a range check, so an unknown number
            // becomes an undefined enum value rather than an error.
            eventThread.SecrecyType = (SecrecyType)Convert.ToInt32(dr["SecrecyType"]);
            eventThread.Status = (EventStatus)Convert.ToInt32(dr["Status"]);
            eventThread.StartTime = Convert.ToDateTime(dr["StartTime"]);
            eventThread.EndTime = Convert.ToDateTime(dr["EndTime"]);
            eventThread.SignEndTime = Convert.ToDateTime(dr["SignEndTime"]);
            eventThread.MemberCountLimit = Convert.ToInt32(dr["MemberCountLimit"]);
            eventThread.AllowPartner = Convert.ToBoolean(dr["AllowPartner"]);
            eventThread.LogoUrl = Convert.ToString(dr["LogoUrl"]);
            eventThread.IsEssential = Convert.ToBoolean(dr["IsEssential"]);
            eventThread.MemberCount = Convert.ToInt32(dr["MemberCount"]);
            eventThread.ReplyCount = Convert.ToInt32(dr["ReplyCount"]);
            eventThread.TotalViews = Convert.ToInt32(dr["TotalViews"]);
            eventThread.Points = Convert.ToInt32(dr["Points"]);
            eventThread.PublishDate = Convert.ToDateTime(dr["PublishDate"]);
            eventThread.LastUpdatedDate = Convert.ToDateTime(dr["LastUpdatedDate"]);
            // The same row is read again as a post, so a query for events must also return every
            // post column, including AttachmentFileName; EventID and EventName are read by both.
            eventThread.ThreadPost = PopulateEventPostFromIDataReader(dr);
            return eventThread;
        }

        public static EventPost PopulateEventPostFromIDataReader(IDataReader dr)
        {
            EventPost post = new EventPost();
            post.PostID = Convert.ToInt32(dr["PostID"]);
            post.EventID = Convert.ToInt32(dr["EventID"]);
            post.EventName = Convert.ToString(dr["EventName"]);
            post.ReplyType = (EventReplyType)Convert.ToInt32(dr["ReplyType"]);
            post.ReplyStatus = (EventReplyStatus)Convert.ToInt32(dr["ReplyStatus"]);
            post.ReplierUserID = Convert.ToInt32(dr["ReplierUserID"]);
            post.Replier = Convert.ToString(dr["Replier"]);
            post.Body = Convert.ToString(dr["Body"]);
            post.Gender = (Gender)Convert.ToInt32(dr["Gender"]);
            post.OtherActorCount = Convert.ToInt32(dr["OtherActorCount"]);
            post.LinkTel = Convert.ToString(dr["LinkTel"]);
            post.Email = Convert.ToString(dr["Email"]);
            post.Address = Convert.ToString(dr["Address"]);
            post.Charge = Convert.ToString(dr["Charge"]);
            post.ClubName = Convert.ToString(dr["ClubName"]);
            post.CreateDate = Convert.ToDateTime(dr["CreateDate"]);
            post.UpdateDate = Convert.ToDateTime(dr["UpdateDate"]);
            // A DBNull or empty AttachmentFileName gives the post no attachment here. For example,
            // "a.jpg" gives an attachment whose EventID, PostID and UserID are copied from the
            // post and whose FileName and FriendlyFileName are both "a.jpg".
            // EventAttachmentSettings builds the stored name from these. Content and IsLogo are
            // not set here.
            string fileName = Convert.ToString(dr["AttachmentFileName"]);
            if (fileName.Length > 0)
            {
                post.Attachment = new EventPostAttachment();
                post.Attachment.EventID = post.EventID;
                post.Attachment.PostID = post.PostID;
                post.Attachment.UserID = post.ReplierUserID;
                post.Attachment.FileName = fileName;
                post.Attachment.FriendlyFileName = fileName;
            }
            return post;
        }

        /// <summary>
        /// Depth feeds EventCategoryDropDownList, which indents by Depth−1 full-width spaces. A
        /// Depth of 3 gives two spaces, and a Depth below 1 makes that constructor throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static EventCategory PopulateEventCategoryFromIDataReader(IDataReader dr)
        {
            EventCategory category = new EventCategory();
            category.CategoryID = Convert.ToInt32(dr["CategoryID"]);
            category.ParentID = Convert.ToInt32(dr["ParentID"]);
            category.CategoryName = Convert.ToString(dr["CategoryName"]);
            category.Depth = Convert.ToInt32(dr["Depth"]);
            category.DisplayOrder = Convert.ToInt32(dr["DisplayOrder"]);
            category.CumulateCount = Convert.ToInt32(dr["CumulateCount"]);
            category.CumulatePublishedCount = Convert.ToInt32(dr["CumulatePublishedCount"]);
            return category;
        }

        #endregion
    }
}
