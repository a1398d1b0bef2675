/*
 * Lets an administrator view and change the settings of the person user named by the userID query
 * string: account status, avatar approval and display, forced login, member-list visibility, and
 * ban period and reason. OnLoad resolves the user into userToEdit on every request, leaving it
 * null unless the account is a person user. The form is filled through Bind only on the first
 * load. Changing the account status posts back at once and shows or hides the ban table.
 * Save_Click copies the form back onto userToEdit, turning the chosen ban period into a
 * BannedUntil date, then Users.UpdateUser saves the user and the modal window closes.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using SpaceBuilder.Components;
using SpaceBuilder.Controls;
using SpaceBuilder.Posts;
using SpaceBuilder.Configuration;
using SpaceBuilder.Forums;
using SpaceBuilder.Utils;
using TunyNet.Web.UI;
using TunyNet.Utils;
using System.Drawing;
namespace SpaceBuilder.Web.Manage.Controls
{
    public class EditPersonUser : ManageBaseControl
    {
        #region Private Fileds

        private SBContext sbContext;
        private Literal userID;
        private Literal passwordFormat;
        private AccountStatusDropDownList accountStatus;
        private YesNoRadioButtonList isAvatarApproved;
        private YesNoRadioButtonList forceLogin;
        private YesNoRadioButtonList yesNoRadioButtonForHide;
        private YesNoRadioButtonList yesNoRadioButtonForAuatar;
        private HtmlTable userBanTable;
        private UserBanDropDownList userBanPeriod;
        private UserBanReasonDropDownList userBanReason;
        private Label bannedUntilDate;
        private Literal username;
        private LinkButton save;
        private LinkButton cancel;
        /// <summary>
        /// Reloaded in every OnLoad, so Save_Click works on the stored user and not on an object
        /// kept from the first request.
        /// </summary>
        private PersonUser userToEdit;
        /// <summary>
        /// -1 means no user; it is replaced from the query string on every load.
        /// </summary>
        private int currentUserID = -1;
        #endregion

        #region Overridden Methods

        protected override void Authorize()
        {
            base.Authorize();

            // The base login and control-panel check runs first, then this adds the
            // member-administrator requirement. The base constructor calls it.
            if (!SBContext.Current.User.IsMemberAdministrator)
                Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);
        }

        protected override void OnInit(EventArgs e)
        {
            // The default skin is used only when none was already set.
            if (base.SkinName == null) base.SkinName = "Users/Skin-EditPersonUser.ascx";
            sbContext = SBContext.Current;
            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {

            userID = FindControl("UserID") as Literal;
            username = FindControl("Username") as Literal;
            passwordFormat = FindControl("PasswordFormat") as Literal;
            accountStatus = FindControl("AccountStatus") as AccountStatusDropDownList;
            isAvatarApproved = FindControl("IsAvatarApproved") as YesNoRadioButtonList;
            forceLogin = FindControl("ForceLogin") as YesNoRadioButtonList;
            yesNoRadioButtonForHide = FindControl("YesNoRadioButtonForHide") as YesNoRadioButtonList;
            yesNoRadioButtonForAuatar = FindControl("YesNoRadioButtonForAuatar") as YesNoRadioButtonList;
            userBanTable = FindControl("UserBanTable") as HtmlTable;
            userBanPeriod = FindControl("UserBanPeriod") as UserBanDropDownList;
            userBanReason = FindControl("userBanReason") as UserBanReasonDropDownList;
            bannedUntilDate = FindControl("BannedUntilDate") as Label;
            save = FindControl("Save") as LinkButton;
            cancel = FindControl("Cancel") as LinkButton;
            save.Click += new EventHandler(Save_Click);
            cancel.Click += new EventHandler(Cancel_Click);
            // AutoPostBack makes a status change post back immediately, so AccountStatus_Changed
            // can show or hide the ban table without saving.
            accountStatus.AutoPostBack = true;
            accountStatus.SelectedIndexChanged += new EventHandler(AccountStatus_Changed);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Makes sure the child control tree exists before the fields are used.
            this.EnsureChildControls();

            CurrentUserID = sbContext.GetIntFromQueryString("userID", -1);

            if (CurrentUserID > 0)
            {
                User u = Users.GetUser(CurrentUserID, false);
                // Only person users are edited; any other UserType leaves userToEdit null, and
                // Bind then disables the Save link.
                if (u.UserType == UserType.Person)
                {
                    userToEdit = (PersonUser)u;
                }
                else
                {
                    userToEdit = null;
                }
            }
            else
            {
                userToEdit = null;
            }


            if (!Page.IsPostBack)
            {
                // Binding only on the first load keeps posted-back form values from being
                // overwritten before Save_Click reads them.
                Bind();
            }
            SetPageTitle("修改个人用户信息");
        }
        #endregion

        /// <summary>
        /// 通过指定的用户编号获取用户对象，并且绑定信息到表单中
        /// </summary>
        private void Bind()
        {

            if (userToEdit != null)
            {
                username.Text = userToEdit.UserName; // 用户名
                userID.Text = userToEdit.UserID.ToString(); // 用户编号
                passwordFormat.Text = userToEdit.PasswordFormat.ToString();
                isAvatarApproved.SelectedValue = userToEdit.IsAvatarApproved; // 是否通过头像认证
                accountStatus.SelectedValue = userToEdit.AccountStatus; // 帐户状态
                forceLogin.SelectedValue = userToEdit.ForceLogin;
                yesNoRadioButtonForHide.SelectedValue = userToEdit.EnableDisplayInMemberList;
                yesNoRadioButtonForAuatar.SelectedValue = userToEdit.EnableAvatar;

                // 封禁信息
                userBanTable.Visible = userToEdit.AccountStatus == UserAccountStatus.Banned; // 如果帐户状态是在封禁中，那么显示封禁表格
                // GetRemainingBannedDays returns Forever for a ban that has already ended, so the
                // drop-down then shows Forever.
                userBanPeriod.SelectedValue = GetRemainingBannedDays(userToEdit.BannedUntil); // 封禁天数
                userBanReason.SelectedValue = userToEdit.BanReason; // 封禁理由
                bannedUntilDate.Text = GetBannedDateValue(ref userToEdit); // 解封日期

                // A ban that is still flagged but whose end date has passed is marked as expired
                // in red. For example, BannedUntil is yesterday while IsBanned is still true.
                if (userToEdit.IsBanned && DateTime.Now > userToEdit.BannedUntil)
                {
                    bannedUntilDate.Text += "(已过期!)";
                    bannedUntilDate.ForeColor = Color.Red;
                }
            }
            else
            {
                // 不可保存
                save.Enabled = false;
            }
        }

        /// <summary>
        /// 当用户单击保存时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void Save_Click(object sender, EventArgs e)
        {
            User thisUser = sbContext.User;
            // Form values are copied only for a site, user-domain or member administrator;
            // UpdateUser below runs in either case.
            if (thisUser.IsAdministrator || thisUser.IsUserDomainAdministrator || thisUser.IsMemberAdministrator)
            {
                userToEdit.AccountStatus = accountStatus.SelectedValue;
                userToEdit.IsAvatarApproved = isAvatarApproved.SelectedValue;
                userToEdit.ForceLogin = forceLogin.SelectedValue;
                userToEdit.EnableAvatar = yesNoRadioButtonForAuatar.SelectedValue;
                userToEdit.EnableDisplayInMemberList = yesNoRadioButtonForHide.SelectedValue;
                // For Banned, the chosen period's integer value is added as days to the current
                // time, so saving restarts the ban from now rather than keeping the old end date.
                // Any other status sets BannedUntil to now, which ends the ban.
                if (accountStatus.SelectedValue == UserAccountStatus.Banned)
                {
                    // 修改封禁信息
                    userToEdit.BannedUntil = DateTime.Now.AddDays((int)userBanPeriod.SelectedValue);
                    userToEdit.BanReason = userBanReason.SelectedValue;
                }
                else
                    userToEdit.BannedUntil = DateTime.Now;
            }

            Users.UpdateUser(userToEdit);
            // Closes without an argument, the same as Cancel_Click.
            ModalHelper.ClosePage(this.Page); // 关闭编辑用户模态窗口
        }

        /// <summary>
        /// 帐户状态变化时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void AccountStatus_Changed(object sender, EventArgs e)
        {
            // Guards against a skin without UserBanTable. Visibility follows the newly selected
            // status, not the saved one.
            if (this.userBanTable != null)
            {
                this.userBanTable.Visible = (this.accountStatus.SelectedValue == UserAccountStatus.Banned);
            }
        }

        /// <summary>
        /// 当用户单击取消时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void Cancel_Click(object sender, EventArgs e)
        {
            ModalHelper.ClosePage(this.Page); // 关闭编辑用户模态窗口
        }

        /// <summary>
        /// Gets or sets the account status prior to account set as banned.
        /// it used for restore account status when banned expired.
        /// </summary>
        [DefaultValue(UserAccountStatus.Normal)]
        public virtual UserAccountStatus PrevAccountStatus
        {
            get
            {
                // View state keeps the value across postbacks; with nothing stored, the getter
                // falls back to Normal, matching the DefaultValue attribute.
                object stausAsObject = this.ViewState["PrevAccountStatus"];
                if (stausAsObject != null)
                    return (UserAccountStatus)stausAsObject;

                return UserAccountStatus.Normal;
            }
            set { this.ViewState["PrevAccountStatus"] = value; }

        }

        /// <summary>
        /// get banned remaining days in UserBanPeroid format
        /// </summary>
        /// <param name="bannedUntil"></param>
        /// <returns></returns>
        private UserBanPeriod GetRemainingBannedDays(DateTime bannedUntil)
        {
            UserBanPeriod banPeriod = UserBanPeriod.Forever;
            // A ban end in the past returns Forever straight away.
            if (DateTime.Now > bannedUntil) return banPeriod;

            // TimeSpan.Days drops the partial day. For example, 1 day 23 hours left gives 1 and so
            // OneDay, and 10 days gives TwoWeeks.
            int lastDays = (bannedUntil - DateTime.Now).Days;

            if (lastDays <= 1)
            {
                banPeriod = UserBanPeriod.OneDay;
            }
            else if (lastDays > 1 && lastDays <= 3)
            {
                banPeriod = UserBanPeriod.ThreeDays;
            }
            else if (lastDays > 3 && lastDays <= 5)
            {
                banPeriod = UserBanPeriod.FiveDays;
            }
            else if (lastDays > 5 && lastDays <= 7)
            {
                banPeriod = UserBanPeriod.OneWeek;
            }
            else if (lastDays > 7 && lastDays <= 14)
            {
                banPeriod = UserBanPeriod.TwoWeeks;
            }
            else if (lastDays > 14 && lastDays <= 30)
            {
                banPeriod = UserBanPeriod.OneMonth;
            }
            else if (lastDays > 30 && lastDays <= 365)
            {
                banPeriod = UserBanPeriod.Forever;
            }
            // More than 365 days matches no branch and keeps the initial Forever, the same result
            // as the 31 to 365 range.
            return banPeriod;
        }

        /// <summary>
        /// get banned date value
        /// </summary>
        /// <param name="userToEdit"></param>
        /// <returns>return banned date in string format</returns>
        private string GetBannedDateValue(ref PersonUser userToEdit)
        {
            // A null user, or one who isn't banned, shows the localized NotSet text instead of a
            // date.
            if (userToEdit == null || !userToEdit.IsBanned)
                return ResourceManager.GetString("NotSet");

            return Formatter.FormatDate(userToEdit.BannedUntil, true);
        }

        /// <summary>
        /// UserID to being edited
        /// </summary>
        public int CurrentUserID
        {
            get { return currentUserID; }
            set { currentUserID = value; }
        }
    }
}
