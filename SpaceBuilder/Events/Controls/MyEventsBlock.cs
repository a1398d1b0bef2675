/*
 * Shows, in a user's space, the events that user sponsored or joined, by configuring an inner
 * event list and the panel title and links around it. IsEventOwner selects sponsor mode or
 * participant mode. It must be set before child controls are attached, because AttachChildControls
 * reads it to choose the filter. OnLoad hides the block when events are disabled, the space's
 * event menu is off, privacy rules deny the viewer, or, in sponsor mode, the space owner lacks the
 * rank to create events. Otherwise it attaches the child controls and sets texts and links.
 */
using System;
using TunyNet.Data;
using TunyNet.Utils;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Events.Configuration;
using SpaceBuilder.Configuration;
using SpaceBuilder.Utils;

namespace SpaceBuilder.Events.Controls

{
    /// <summary>
    /// 显示用户发起或参与的活动的控件
    /// </summary>
    public class MyEventsBlock : UserDomainThemedControl
    {
        #region UI控件

        /// <summary>
        /// “我的活动列表”的扩充面板
        /// </summary>
        private ExpanderPanel myEventsExpanderPanel;
        private EventRepeater myEventRepeater;

        private HyperLink createEvent;
        private HyperLink more;

        #endregion

        #region 事件处理

        /// <summary>
        /// 初始化 System.Web.UI.WebControls.TemplatedWebControl 控件。
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // A skin set from outside wins; only a null SkinName gets the default.
            if (this.SkinName == null)
                this.SkinName = "Events/Skin-MyEventsBlock.ascx";

            this.wlContext = SBContext.Current;

            base.OnInit(e);

            // View state is off, so anything set in Bind exists only in its own request; Bind runs
            // on every load, postbacks too.
            this.EnableViewState = false;
        }

        /// <summary>
        /// 结合子控件
        /// </summary>
        protected override void AttachChildControls()
        {
            this.myEventsExpanderPanel = this.FindControl("MyEventsExpanderPanel") as ExpanderPanel;
            this.myEventRepeater = this.FindControl("MyEventRepeater") as EventRepeater;
            this.createEvent = this.FindControl("CreateEvent") as HyperLink;
            this.more = this.FindControl("More") as HyperLink;

            // Sponsor mode filters the list by the space owner as sponsor, the other mode by the
            // space owner as participant; the list reads this filter when it renders.
            if (this.IsEventOwner)
                this.myEventRepeater.SponsorUserID = this.CurrentDomainUser.UserID;
            else
                this.myEventRepeater.ActorUserID = this.CurrentDomainUser.UserID;
        }

        protected override void OnLoad(EventArgs e)
        {
            bool isVisible = SBConfiguration.Instance().EnableEvent && !CurrentDomainUser.UserDomainMenuIsDisabled(UserDomainMenuType.Events)
                && Privacys.ValidatePrivacys(this.CurrentDomainUser, PrivacyItem.ViewEvents, SpaceBuilder.Components.SBContext.Current.User);

            if (!isVisible)
            {
                this.Visible = false;
                return;
            }

            // The rank test is made on the space's owner, not the viewer, and event administrators
            // skip it.
            if (this.IsEventOwner && !this.CurrentDomainUser.IsEventAdministrator && this.CurrentDomainUser.Statistics.Rank < EventConfiguration.Instance().MinimumUserRankForCreateEvent)
            {
                this.Visible = false;
                return;
            }

            base.OnLoad(e);

            // Attaches the template's controls before Bind uses them.
            this.EnsureChildControls();

            this.Bind();
        }

        private void Bind()
        {
            // Titles and links are only set for non-anonymous person users; other users keep the
            // template defaults.
            if (this.CurrentDomainUser != null && !this.CurrentDomainUser.IsAnonymous && this.CurrentDomainUser.UserType == UserType.Person)
            {
                string userName = string.Empty;

                if (IsUserDomainOwner)
                    userName = "我";
                else
                {
                    // Visitors see a pronoun chosen by gender: 她 for Female, 他 for Male, Private
                    // and any other value.
                    switch (((PersonUser)CurrentDomainUser).Gender)
                    {
                        case Gender.Private:
                        case Gender.Male:
                            userName = "他";
                            break;
                        case Gender.Female:
                            userName = "她";
                            break;
                        default:
                            userName = "他";
                            break;
                    }
                }

                if (this.IsEventOwner)
                {
                    this.myEventsExpanderPanel.Text = userName + "发起的活动";

                    // The create link is only offered when the viewer is the space's owner.
                    if (this.CurrentDomainUser.UserID == wlContext.User.UserID)
                        this.createEvent.NavigateUrl = ChannelUrls.Instance().CreateEvent();
                    else
                        this.createEvent.Visible = false;

                    // The boolean passed to ManageMyEvents is true in sponsor mode and false in
                    // participant mode.
                    this.more.NavigateUrl = UserUrls.Instance().ManageMyEvents(this.CurrentUserDomainName, true);
                }
                else
                {
                    this.myEventsExpanderPanel.Text = userName + "参与的活动";
                    this.createEvent.Visible = false;
                    this.more.NavigateUrl = UserUrls.Instance().ManageMyEvents(this.CurrentUserDomainName, false);
                }
            }
        }

        /// <summary>
        /// Also reassigned in OnInit; Bind compares its user against the space owner.
        /// </summary>
        private SBContext wlContext = SBContext.Current;

        #endregion

        #region 公共属性

        /// <summary>
        /// 是否为事件的拥有者
        /// </summary>
        private bool _isEventOwner = false;

        /// <summary>
        /// 是否为事件的拥有者
        /// </summary>
        public bool IsEventOwner
        {
            get { return _isEventOwner; }
            set { _isEventOwner = value; }
        }

        #endregion
    }
}
