/*
 * Shows, in a user's space, either the clubs that user created or the clubs they take part in,
 * chosen by IsClubOwner. OnLoad hides the block when clubs are off, when the clubs menu is
 * disabled, or when privacy settings bar the viewer. In owner mode it also hides the block when
 * the user may not create clubs. Otherwise it attaches the child controls, which set the
 * repeater's sponsor or actor filter, and Bind then sets the heading and links.
 */
namespace SpaceBuilder.Clubs.Controls
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using SpaceBuilder.Clubs.Components;
    using SpaceBuilder.Clubs.Configuration;
    using SpaceBuilder.Components;
    using SpaceBuilder.Configuration;
    using SpaceBuilder.Controls;
    using SpaceBuilder.Controls.BaseClasses;
    using SpaceBuilder.Controls.Utils;
    using SpaceBuilder.Utils;
    using TunyNet.Data.Utils;
    using TunyNet.Web.UI;

    /// <summary>
    /// 我加入的圈子
    /// </summary>
    public class MyClubsBlock : UserDomainThemedControl
    {
        public MyClubsBlock()
        {
        }

        /// <summary>
        /// Captured at construction and read again in OnInit.
        /// </summary>
        private SBContext wlContext = SBContext.Current;

        protected override void OnInit(EventArgs e)
        {

            if (SkinName == null)
                SkinName = @"Clubs/Skin-MyClubsBlock.ascx";

            wlContext = SBContext.Current;

            base.OnInit(e);

            // The block's state is not stored in view state, so it is rebuilt from data on every
            // load, postbacks too.
            EnableViewState = false;
        }

        private ExpanderPanel myClubsExpanderPanel;
        private ClubRepeater myClubRepeater;
        private HyperLink createClub;
        private HyperLink more;
        protected override void AttachChildControls()
        {
            myClubsExpanderPanel = FindControl("MyClubsExpanderPanel") as ExpanderPanel;
            myClubRepeater = FindControl("MyClubRepeater") as ClubRepeater;
            createClub = FindControl("CreateClub") as HyperLink;
            more = FindControl("More") as HyperLink;

            // IsClubOwner must be set before EnsureChildControls runs in OnLoad, because the
            // filter is chosen here. The sponsor ID selects clubs created; the actor ID selects
            // clubs joined.
            if (IsClubOwner)
                myClubRepeater.SponsorUserID = CurrentDomainUser.UserID;
            else
                myClubRepeater.ActorUserID = CurrentDomainUser.UserID;
        }


        /// <summary>
        /// 是否发起者
        /// </summary>
        private bool _isClubOwner = false;

        public bool IsClubOwner
        {
            get { return _isClubOwner; }
            set { _isClubOwner = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!SBConfiguration.Instance().EnableClub || CurrentDomainUser.UserDomainMenuIsDisabled(UserDomainMenuType.Clubs)
                || !SpaceBuilder.Components.Privacys.ValidatePrivacys(CurrentDomainUser, PrivacyItem.ViewMyClub, SBContext.Current.User))
            {
                Visible = false;
            }
            else if (IsClubOwner && !CurrentDomainUser.IsClubAdministrator && CurrentDomainUser.Statistics.Rank < ClubDomainConfiguration.Instance().MinimumUserRankForCreateClub)
            {
                // Owner mode needs the space's user to be a club administrator or to have a rank
                // of at least MinimumUserRankForCreateClub.
                Visible = false;
            }
            else
            {
                // Children are attached before base.OnLoad and Bind, so the repeater filter and
                // link fields are in place when Bind sets them.
                EnsureChildControls();

                base.OnLoad(e);

                Bind();
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void Bind()
        {
            // Only non-anonymous person accounts get a heading and links; for any other user the
            // skin's defaults remain.
            if (CurrentDomainUser != null
                && !CurrentDomainUser.IsAnonymous
                && CurrentDomainUser.UserType == UserType.Person)
            {
                string prefix;
                prefix = string.Empty;
                if (IsUserDomainOwner)
                    prefix = "我";
                else
                {
                    // The cast relies on the Person check above. The owner sees 我; for others,
                    // female gives 她, and male, confidential or any other value gives 他.
                    switch (((PersonUser)CurrentDomainUser).Gender)
                    {
                        case Gender.Confidential:
                        case Gender.Male:
                            prefix = "他";
                            break;
                        case Gender.Female:
                            prefix = "她";
                            break;
                        default:
                            prefix = "他";
                            break;
                    }
                }
                if (IsClubOwner)
                {
                    myClubsExpanderPanel.Text = prefix + "创建的圈子";
                    // The create link appears only when the space's owner is the one viewing it;
                    // otherwise it is hidden.
                    if (CurrentDomainUser.UserID == wlContext.User.UserID)
                        createClub.NavigateUrl = ChannelUrls.Instance().CreateClub();
                    else
                        createClub.Visible = false;
                    // The flag passed to ManageMyClubs matches the mode: true for created clubs,
                    // false for joined ones.
                    more.NavigateUrl = UserUrls.Instance().ManageMyClubs(CurrentUserDomainName, true);
                }
                else
                {
                    myClubsExpanderPanel.Text = prefix + "参与的圈子";
                    createClub.Visible = false;
                    more.NavigateUrl = UserUrls.Instance().ManageMyClubs(CurrentUserDomainName, false);
                }
            }
        }
    }
}
