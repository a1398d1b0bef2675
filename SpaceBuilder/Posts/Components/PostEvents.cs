/*
 * Gives callers static entry points that forward each post, section, attachment or
 * essential-thread change to the PostEventManager from PostEventManager.Instance(). The manager
 * raises the matching event for the post modules loaded from configuration. Each call wraps the
 * state and application type in a new GlobalEventArgs. Nothing happens when no module has
 * subscribed to that event.
 */
using System;
using SpaceBuilder.Components;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 触发帖子、版块和附件的事件
    /// Raises the events of posts, sections and attachments to the post modules.
    /// </summary>
    public static class PostEvents
    {
        /// <summary>
        /// A handler refuses the change by throwing. Neither this method nor the manager catches
        /// the exception, so it reaches the caller.
        /// </summary>
        public static void PrePostChange(Post post, ObjectState state, ApplicationType applicationType)
        {
            PostEventManager.Instance().ExecutePrePostChange(post, state, applicationType);
        }

        public static void BeforePostChange(Post post, ObjectState state, ApplicationType applicationType)
        {
            PostEventManager.Instance().ExecuteBeforePostChange(post, state, applicationType);
        }

        public static void AfterPostChange(Post post, ObjectState state, ApplicationType applicationType)
        {
            PostEventManager.Instance().ExecuteAfterPostChange(post, state, applicationType);
        }

        public static void BeforeSectionChange(Section section, ObjectState state, ApplicationType applicationType)
        {
            // Passing true makes the manager raise BeforeSectionChange; AfterSectionChange passes
            // false to get the after event.
            PostEventManager.Instance().ExecuteSectionChange(true, section, state, applicationType);
        }

        public static void AfterSectionChange(Section section, ObjectState state, ApplicationType applicationType)
        {
            PostEventManager.Instance().ExecuteSectionChange(false, section, state, applicationType);
        }

        public static void BeforeAttachmentChange(PostAttachment attachment, ObjectState state, ApplicationType applicationType)
        {
            // For an attachment whose post is not at hand, the post passed on is null, so handlers
            // must allow for a null post.
            BeforeAttachmentChange(null, attachment, state, applicationType);
        }

        public static void AfterAttachmentChange(PostAttachment attachment, ObjectState state, ApplicationType applicationType)
        {
            AfterAttachmentChange(null, attachment, state, applicationType);
        }

        /// <summary>
        /// 附件保存之前，附件所属的帖子已知
        /// Before an attachment of the given post is saved.
        /// </summary>
        public static void BeforeAttachmentChange(Post post, PostAttachment attachment, ObjectState state, ApplicationType applicationType)
        {
            PostEventManager.Instance().ExecuteAttachmentChange(true, post, attachment, state, applicationType);
        }

        public static void AfterAttachmentChange(Post post, PostAttachment attachment, ObjectState state, ApplicationType applicationType)
        {
            PostEventManager.Instance().ExecuteAttachmentChange(false, post, attachment, state, applicationType);
        }

        /// <summary>
        /// 主题被设为精华
        /// A thread was made essential.
        /// </summary>
        public static void SetEssential(Post post, ApplicationType applicationType)
        {
            // The manager always raises this event with ObjectState.Update; modules receive it
            // through PostSetEssential.
            PostEventManager.Instance().ExecuteSetEssential(post, applicationType);
        }
    }
}
