using System;
using System.Xml;
using SpaceBuilder.Components;

namespace SpaceBuilder.Posts.Components
{
    /// <summary>
    /// 帖子变化事件的处理方法
    /// Handles a change of a post.
    /// </summary>
    public delegate void SBPostEventHandler(Post post, GlobalEventArgs e);

    /// <summary>
    /// 版块变化事件的处理方法
    /// Handles a change of a section.
    /// </summary>
    public delegate void SBSectionEventHandler(Section section, GlobalEventArgs e);

    /// <summary>
    /// 附件变化事件的处理方法：附件所属的帖子（可以为null）和附件
    /// Handles a change of a post attachment: the post it belongs to (may be null) and the
    /// attachment.
    /// </summary>
    public delegate void SBPostAttachmentEventHandler(Post post, PostAttachment attachment, GlobalEventArgs e);

    /// <summary>
    /// 帖子模块：在 TunyNet.config 的 TunyNet/SpaceBuilder/PostModules 中注册
    /// A post module, registered in TunyNet/SpaceBuilder/PostModules of TunyNet.config.
    /// </summary>
    public interface IPostModule
    {
        void Init(PostEventManager pa, XmlNode node);
    }

    /// <summary>
    /// 帖子事件管理器：加载帖子模块，模块在这里订阅事件
    /// The post event manager: it loads the post modules, which subscribe to its events.
    /// </summary>
    public class PostEventManager
    {
        internal static PostEventManager Instance()
        {
            return ModuleConfiguration.GetManager<PostEventManager, IPostModule>("TunyNet/SpaceBuilder/PostModules", (module, manager, node) => module.Init(manager, node));
        }

        #region 事件 Events

        /// <summary>
        /// 保存之前，检查是否允许（处理程序抛出异常即拒绝）
        /// Before a post is saved, to refuse it: a handler refuses by throwing.
        /// </summary>
        public event SBPostEventHandler PrePostChange;

        /// <summary>
        /// 保存之前，可以修改帖子
        /// Before a post is saved, to change it.
        /// </summary>
        public event SBPostEventHandler BeforPostChange;

        /// <summary>
        /// 保存之后
        /// After a post is saved.
        /// </summary>
        public event SBPostEventHandler AfterPostChange;

        public event SBSectionEventHandler BeforeSectionChange;

        public event SBSectionEventHandler AfterSectionChange;

        public event SBPostAttachmentEventHandler BeforAttachmentChange;

        public event SBPostAttachmentEventHandler AfterAttachmentChange;

        #endregion

        #region 触发 Raising

        internal void Execute(SBPostEventHandler handler, Post post, ObjectState state, ApplicationType applicationType)
        {
            if (handler != null)
                handler(post, new GlobalEventArgs(state, applicationType));
        }

        internal void ExecutePrePostChange(Post post, ObjectState state, ApplicationType applicationType)
        {
            Execute(PrePostChange, post, state, applicationType);
        }

        internal void ExecuteBeforePostChange(Post post, ObjectState state, ApplicationType applicationType)
        {
            Execute(BeforPostChange, post, state, applicationType);
        }

        internal void ExecuteAfterPostChange(Post post, ObjectState state, ApplicationType applicationType)
        {
            Execute(AfterPostChange, post, state, applicationType);
        }

        internal void ExecuteSectionChange(bool before, Section section, ObjectState state, ApplicationType applicationType)
        {
            SBSectionEventHandler handler = before ? BeforeSectionChange : AfterSectionChange;
            if (handler != null)
                handler(section, new GlobalEventArgs(state, applicationType));
        }

        internal void ExecuteAttachmentChange(bool before, Post post, PostAttachment attachment, ObjectState state, ApplicationType applicationType)
        {
            SBPostAttachmentEventHandler handler = before ? BeforAttachmentChange : AfterAttachmentChange;
            if (handler != null)
                handler(post, attachment, new GlobalEventArgs(state, applicationType));
        }

        #endregion

        #region 精华 Essential

        /// <summary>
        /// 主题被设为精华之后
        /// After a thread was made essential.
        /// </summary>
        public event SBPostEventHandler PostSetEssential;

        internal void ExecuteSetEssential(Post post, ApplicationType applicationType)
        {
            Execute(PostSetEssential, post, ObjectState.Update, applicationType);
        }

        #endregion
    }
}
