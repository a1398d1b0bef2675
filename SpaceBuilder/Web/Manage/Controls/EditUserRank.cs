/*
 * Shows an admin form that adds a user rank or edits one, with its point range and a title for
 * each of ten user rank types. The Rank query value, read in OnInit, chooses the mode: a positive
 * number edits that rank, and anything else adds a new one. BindData fills the ten type labels
 * from site settings and, in edit mode, fills the fields from the stored rank. saveButton_Click
 * writes the fields back through UserRanks and closes the modal page, or shows a message when
 * creation fails.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using TunyNet.Web.UI;
using SpaceBuilder.Configuration;
using SpaceBuilder.Components;


namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// 编辑用户等级
    /// </summary>
    public class EditUserRank : ManageBaseControl
    {
        #region 字段及属性

        private SBContext wlContext;

        /// <summary>
        /// Holds -1 when the query string has no Rank; zero or less selects add mode.
        /// </summary>
        private int rank;                                       //要修改的等级

        private Literal pageTitle;                              //表单标题

        private StatusMessage message;
        private TextBox rankTextBox;
        private TextBox pointUpper;
        private TextBox pointLower;

        private Button saveButton;
        private Button cancelButton;

        /// <summary>
        /// Ten labels naming the user rank types; label N shows NameOfUserRankTypes[N-1].
        /// </summary>
        private Literal UserRankType1;
        private Literal UserRankType2;
        private Literal UserRankType3;
        private Literal UserRankType4;
        private Literal UserRankType5;
        private Literal UserRankType6;
        private Literal UserRankType7;
        private Literal UserRankType8;
        private Literal UserRankType9;
        private Literal UserRankType10;

        /// <summary>
        /// Ten title boxes, one per rank type, in the same order as the labels above.
        /// </summary>
        private TextBox TitleOfUserRankType1;
        private TextBox TitleOfUserRankType2;
        private TextBox TitleOfUserRankType3;
        private TextBox TitleOfUserRankType4;
        private TextBox TitleOfUserRankType5;
        private TextBox TitleOfUserRankType6;
        private TextBox TitleOfUserRankType7;
        private TextBox TitleOfUserRankType8;
        private TextBox TitleOfUserRankType9;
        private TextBox TitleOfUserRankType10;

        #endregion



        #region 重载函数

        /// <summary>
        /// Rank is read here so it is set before BindData and the save handler run. SkinName falls
        /// back to the built-in user rank skin.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
                SkinName = @"Users/Skin-EditUserRank.ascx";
            wlContext = SBContext.Current;
            rank = wlContext.GetIntFromQueryString("Rank", -1);

            base.OnInit(e);
        }

        /// <summary>
        /// Runs the base checks first, then turns away any user who is not a member administrator.
        /// </summary>
        protected override void Authorize() 
        {
            base.Authorize();

            //只有管理员才能访问
            if (!SBContext.Current.User.IsMemberAdministrator)
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SpaceBuilder.Components.SBExceptionType.NoAdministratorPermission);
        }

        /// <summary>
        /// BindData runs only on the first request, because reloading on postback would overwrite
        /// what the user typed before the save handler reads it.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.EnsureChildControls();

            if (!Page.IsPostBack)
                BindData();


            SetPageTitle("编辑用户等级");

        }

        #endregion

        #region 绑定子控件
        /// <summary>
        /// Resolves controls by ID from the skin. The save and cancel buttons are dereferenced
        /// here, and BindData and saveButton_Click use pageTitle and the rank, point and title
        /// boxes unchecked, so the skin must supply them; only the ten labels are checked for null.
        /// </summary>
        protected override void AttachChildControls()
        {
            pageTitle = this.FindControl("PageTitle") as Literal;
            message = this.FindControl("StatusMessage") as StatusMessage;

            rankTextBox = this.FindControl("Rank") as TextBox;
            pointUpper = this.FindControl("PointUpper") as TextBox;
            pointLower = this.FindControl("PointLower") as TextBox;
            saveButton = this.FindControl("SaveButton") as Button;
            saveButton.Click += new EventHandler(saveButton_Click);
            cancelButton = this.FindControl("cancelButton") as Button;
            cancelButton.Click += new EventHandler(cancelButton_Click);

            UserRankType1 = this.FindControl("UserRankType1") as Literal;
            UserRankType2 = this.FindControl("UserRankType2") as Literal;
            UserRankType3 = this.FindControl("UserRankType3") as Literal;
            UserRankType4 = this.FindControl("UserRankType4") as Literal;
            UserRankType5 = this.FindControl("UserRankType5") as Literal;
            UserRankType6 = this.FindControl("UserRankType6") as Literal;
            UserRankType7 = this.FindControl("UserRankType7") as Literal;
            UserRankType8 = this.FindControl("UserRankType8") as Literal;
            UserRankType9 = this.FindControl("UserRankType9") as Literal;
            UserRankType10 = this.FindControl("UserRankType10") as Literal;

            TitleOfUserRankType1 = this.FindControl("TitleOfUserRankType1") as TextBox;
            TitleOfUserRankType2 = this.FindControl("TitleOfUserRankType2") as TextBox;
            TitleOfUserRankType3 = this.FindControl("TitleOfUserRankType3") as TextBox;
            TitleOfUserRankType4 = this.FindControl("TitleOfUserRankType4") as TextBox;
            TitleOfUserRankType5 = this.FindControl("TitleOfUserRankType5") as TextBox;
            TitleOfUserRankType6 = this.FindControl("TitleOfUserRankType6") as TextBox;
            TitleOfUserRankType7 = this.FindControl("TitleOfUserRankType7") as TextBox;
            TitleOfUserRankType8 = this.FindControl("TitleOfUserRankType8") as TextBox;
            TitleOfUserRankType9 = this.FindControl("TitleOfUserRankType9") as TextBox;
            TitleOfUserRankType10 = this.FindControl("TitleOfUserRankType10") as TextBox;
        }

        #endregion


        private void BindData()
        {
            SiteSettings siteSettings = SiteSettingsManager.GetSiteSettings();

            // Each label is set only when both the name and the label exist, so a skin may leave
            // out the labels for unused types. The indexes run up to 9, so the settings must hold
            // at least ten names; NameOfUserRankTypes[0] goes to UserRankType1.
            if (siteSettings.NameOfUserRankTypes[0] != null && UserRankType1 != null)
                UserRankType1.Text = siteSettings.NameOfUserRankTypes[0];
            if (siteSettings.NameOfUserRankTypes[1] != null && UserRankType2 != null)
                UserRankType2.Text = siteSettings.NameOfUserRankTypes[1];
            if (siteSettings.NameOfUserRankTypes[2] != null && UserRankType3 != null)
                UserRankType3.Text = siteSettings.NameOfUserRankTypes[2];
            if (siteSettings.NameOfUserRankTypes[3] != null && UserRankType4 != null)
                UserRankType4.Text = siteSettings.NameOfUserRankTypes[3];
            if (siteSettings.NameOfUserRankTypes[4] != null && UserRankType5 != null)
                UserRankType5.Text = siteSettings.NameOfUserRankTypes[4];
            if (siteSettings.NameOfUserRankTypes[5] != null && UserRankType6 != null)
                UserRankType6.Text = siteSettings.NameOfUserRankTypes[5];
            if (siteSettings.NameOfUserRankTypes[6] != null && UserRankType7 != null)
                UserRankType7.Text = siteSettings.NameOfUserRankTypes[6];
            if (siteSettings.NameOfUserRankTypes[7] != null && UserRankType8 != null)
                UserRankType8.Text = siteSettings.NameOfUserRankTypes[7];
            if (siteSettings.NameOfUserRankTypes[8] != null && UserRankType9 != null)
                UserRankType9.Text = siteSettings.NameOfUserRankTypes[8];
            if (siteSettings.NameOfUserRankTypes[9] != null && UserRankType10 != null)
                UserRankType10.Text = siteSettings.NameOfUserRankTypes[9];

            //添加或修改状态切换
            if (rank > 0)
            {
                // The heading and button switch to edit mode even when the rank is not found; in
                // that case the fields stay empty.
                pageTitle.Text = "修改用户等级";
                saveButton.Text = "修 改";

                UserRank userRank = UserRanks.GetUserRank(rank);
                if (userRank != null)
                {
                    rankTextBox.Text = userRank.Rank.ToString();
                    // Locked because saving takes the rank number from the query string, not from
                    // this box.
                    rankTextBox.ReadOnly = true;
                    pointUpper.Text = userRank.PointUpper.ToString();
                    pointLower.Text = userRank.PointLower.ToString();
                    TitleOfUserRankType1.Text = userRank.TitleOfUserRankType1;
                    TitleOfUserRankType2.Text = userRank.TitleOfUserRankType2;
                    TitleOfUserRankType3.Text = userRank.TitleOfUserRankType3;
                    TitleOfUserRankType4.Text = userRank.TitleOfUserRankType4;
                    TitleOfUserRankType5.Text = userRank.TitleOfUserRankType5;
                    TitleOfUserRankType6.Text = userRank.TitleOfUserRankType6;
                    TitleOfUserRankType7.Text = userRank.TitleOfUserRankType7;
                    TitleOfUserRankType8.Text = userRank.TitleOfUserRankType8;
                    TitleOfUserRankType9.Text = userRank.TitleOfUserRankType9;
                    TitleOfUserRankType10.Text = userRank.TitleOfUserRankType10;
                }
            }
            else
            {
                // The rank box stays editable in add mode because the new rank number is read from
                // it.
                pageTitle.Text = "添加用户等级";
                saveButton.Text = "添加";
            }
        }

        /// <summary>
        /// 保存按钮事件
        /// </summary>
        protected void saveButton_Click(object sender, System.EventArgs e)
        {
            // Stops when any validator on the page has failed.
            if (!Page.IsValid)
                return;

            if (rank > 0)
            {
                // Loads the stored rank and overwrites only its points and titles; Rank itself is
                // never read back from the locked box.
                UserRank userRank = UserRanks.GetUserRank(rank, true);
                // Convert.ToInt32 on the trimmed text throws FormatException for empty or
                // non-numeric input such as "" or "10a", while " 100 " becomes 100.
                userRank.PointLower = System.Convert.ToInt32(pointLower.Text.Trim());
                userRank.PointUpper = System.Convert.ToInt32(pointUpper.Text.Trim());
                userRank.TitleOfUserRankType1 = TitleOfUserRankType1.Text;
                userRank.TitleOfUserRankType2 = TitleOfUserRankType2.Text;
                userRank.TitleOfUserRankType3 = TitleOfUserRankType3.Text;
                userRank.TitleOfUserRankType4 = TitleOfUserRankType4.Text;
                userRank.TitleOfUserRankType5 = TitleOfUserRankType5.Text;
                userRank.TitleOfUserRankType6 = TitleOfUserRankType6.Text;
                userRank.TitleOfUserRankType7 = TitleOfUserRankType7.Text;
                userRank.TitleOfUserRankType8 = TitleOfUserRankType8.Text;
                userRank.TitleOfUserRankType9 = TitleOfUserRankType9.Text;
                userRank.TitleOfUserRankType10 = TitleOfUserRankType10.Text;

                UserRanks.UpdateUserRank(userRank);

                // Passes "true" to ModalHelper.ClosePage; cancel closes the page without that
                // value.
                ModalHelper.ClosePage(this.Page, "true");
            }
            else
            {
                UserRank userRank = new UserRank();
                userRank.Rank = System.Convert.ToInt32(rankTextBox.Text.Trim());
                userRank.PointLower = System.Convert.ToInt32(pointLower.Text.Trim());
                userRank.PointUpper = System.Convert.ToInt32(pointUpper.Text.Trim());
                userRank.TitleOfUserRankType1 = TitleOfUserRankType1.Text;
                userRank.TitleOfUserRankType2 = TitleOfUserRankType2.Text;
                userRank.TitleOfUserRankType3 = TitleOfUserRankType3.Text;
                userRank.TitleOfUserRankType4 = TitleOfUserRankType4.Text;
                userRank.TitleOfUserRankType5 = TitleOfUserRankType5.Text;
                userRank.TitleOfUserRankType6 = TitleOfUserRankType6.Text;
                userRank.TitleOfUserRankType7 = TitleOfUserRankType7.Text;
                userRank.TitleOfUserRankType8 = TitleOfUserRankType8.Text;
                userRank.TitleOfUserRankType9 = TitleOfUserRankType9.Text;
                userRank.TitleOfUserRankType10 = TitleOfUserRankType10.Text;
                
                // A negative result means the rank was not created. The message tells the user
                // that the rank already exists, and the page stays open so the number can be
                // changed.
                int Create = UserRanks.CreateUserRank(userRank);

                if (Create < 0)
                {
                    message.Visible = true;
                    message.Text = "不能重复添加等级,请修改等级级数";
                }
                else
                    ModalHelper.ClosePage(Page, "true");
            }
        }

        /// <summary>
        /// 取消按钮事件
        /// </summary>
        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            // Closes the page without saving anything.
            ModalHelper.ClosePage(this.Page);
        }
    }
}
