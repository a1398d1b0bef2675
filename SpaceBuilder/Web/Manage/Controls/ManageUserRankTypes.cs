/*
 * Lets a member administrator rename the ten user rank types and decide how ranks are assigned,
 * then saves the choices to the site settings. One yes/no switch picks the mode: users choose from
 * a checked subset of types, or the administrator sets one default type. OnLoad sets the switch
 * from the settings on the first request, before BindData. BindData fills the ten name boxes and
 * shows the checkbox row or the radio row to match the switch. The save handler writes the names
 * and the mode-specific value back and saves the settings.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using TunyNet.Utils;
using SpaceBuilder.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Posts;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Communications;
using SpaceBuilder.Forums;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Controls;


namespace SpaceBuilder.Web.Manage.Controls
{
	/// <summary>
    /// 用户等级类别管理
    /// </summary>
	public class ManageUserRankTypes : ManageBaseControl
	{
        SBContext sbContext;

        /// <summary>
        /// Loaded once per control instance. OnLoad, BindData and Cancel all read it; Save fetches
        /// the settings again before writing.
        /// </summary>
        SiteSettings settings = SiteSettingsManager.GetSiteSettings();
        LinkButton cancelButton;

        /// <summary>
        /// Index 0 means users may select their rank type and shows the checkbox row. Index 1 means
        /// an administrator default and shows the radio row.
        /// </summary>
        protected YesNoRadioButtonList enableUserSelectRankType;
        LinkButton saveButton;
        protected HtmlTableRow setUserDefaultRankRegion;
        protected HtmlTableRow setUserSelectRankRegion;

        /// <summary>
        /// TypeName1 through TypeName10 map in order to NameOfUserRankTypes[0] through [9].
        /// </summary>
        TextBox typeName1;
        TextBox typeName10;
        TextBox typeName2;
        TextBox typeName3;
        TextBox typeName4;
        TextBox typeName5;
        TextBox typeName6;
        TextBox typeName7;
        TextBox typeName8;
        TextBox typeName9;
        /// <summary>
        /// Both lists are bound to the same name array, so item i stands for rank type i + 1.
        /// </summary>
        protected CheckBoxList userRankTypes_che;
        protected RadioButtonList userRankTypes_rad;
        StatusMessage statusMessage;

        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null) 
                SkinName = "Users/Skin-ManageUserRankTypes.ascx";
            sbContext = SBContext.Current;
            base.OnInit(e);
        }

        /// <summary>
        /// After the base checks, only member administrators may use this page; anyone else is
        /// redirected or gets a NoPermission exception.
        /// </summary>
        protected override void Authorize()
        {
            base.Authorize();

            if (!SBContext.Current.User.IsMemberAdministrator)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.NoPermission);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureChildControls();

            if (!Page.IsPostBack)
            {
                // The switch must be set before BindData, which reads SelectedIndex to decide
                // which row to show and bind.
                if (settings.EnableSelectUserRankType)
                {
                    this.enableUserSelectRankType.SelectedIndex = 0;
                }
                else
                {
                    this.enableUserSelectRankType.SelectedIndex = 1;
                }

                BindData();
            }

            // The title is set on every request, postbacks included.
            SetPageTitle("站点用户等级类别管理");
        }

        protected override void AttachChildControls()
        {
            statusMessage = this.FindControl("StatusMessage") as StatusMessage;
            typeName1 = this.FindControl("TypeName1") as TextBox;
            typeName2 = this.FindControl("TypeName2") as TextBox;
            typeName3 = this.FindControl("TypeName3") as TextBox;
            typeName4 = this.FindControl("TypeName4") as TextBox;
            typeName5 = this.FindControl("TypeName5") as TextBox;
            typeName6 = this.FindControl("TypeName6") as TextBox;
            typeName7 = this.FindControl("TypeName7") as TextBox;
            typeName8 = this.FindControl("TypeName8") as TextBox;
            typeName9 = this.FindControl("TypeName9") as TextBox;
            typeName10 = this.FindControl("TypeName10") as TextBox;

            saveButton = this.FindControl("SaveButton") as LinkButton;
            saveButton.Click += new EventHandler(saveButton_Click);

            cancelButton = this.FindControl("CancelButton") as LinkButton;
            cancelButton.Click += new EventHandler(cancelButton_Click);
            enableUserSelectRankType = this.FindControl("EnableUserSelectRankType") as YesNoRadioButtonList;
            enableUserSelectRankType.SelectedIndexChanged += new EventHandler(enableUserSelectRankType_SelectedIndexChanged);
            setUserDefaultRankRegion = this.FindControl("SetUserDefaultRankRegion") as HtmlTableRow;

            userRankTypes_rad = this.FindControl("UserRankTypes_rad") as RadioButtonList;
            // Both lists lay out their ten names in two rows of five columns.
            this.userRankTypes_rad.RepeatDirection = RepeatDirection.Horizontal;
            this.userRankTypes_rad.RepeatColumns = 5;

            setUserSelectRankRegion = this.FindControl("SetUserSelectRankRegion") as HtmlTableRow;
            userRankTypes_che = this.FindControl("UserRankTypes_che") as CheckBoxList;
            this.userRankTypes_che.RepeatDirection = RepeatDirection.Horizontal;
            this.userRankTypes_che.RepeatColumns = 5;
        }

        /// <summary>
        /// Flipping the switch swaps the visible row. It then rebinds so the newly shown list is
        /// filled and preselected from the stored settings.
        /// </summary>
        void enableUserSelectRankType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.enableUserSelectRankType.SelectedIndex == 0)
            {
                this.setUserDefaultRankRegion.Visible = false;
                this.setUserSelectRankRegion.Visible = true;
            }
            else
            {
                this.setUserDefaultRankRegion.Visible = true;
                this.setUserSelectRankRegion.Visible = false;
            }
            BindData();
        }

        /// <summary>
        /// 绑定用户等级类别
        /// </summary>
        private void BindData()
        {
            // Once the name array is non-empty, indexes 0 to 9 are read directly, so it must hold
            // at least ten names.
            if (settings != null && settings.NameOfUserRankTypes.Length > 0)
            {
                this.typeName1.Text = settings.NameOfUserRankTypes[0];
                this.typeName2.Text = settings.NameOfUserRankTypes[1];
                this.typeName3.Text = settings.NameOfUserRankTypes[2];
                this.typeName4.Text = settings.NameOfUserRankTypes[3];
                this.typeName5.Text = settings.NameOfUserRankTypes[4];
                this.typeName6.Text = settings.NameOfUserRankTypes[5];
                this.typeName7.Text = settings.NameOfUserRankTypes[6];
                this.typeName8.Text = settings.NameOfUserRankTypes[7];
                this.typeName9.Text = settings.NameOfUserRankTypes[8];
                this.typeName10.Text = settings.NameOfUserRankTypes[9];

                // The visible row follows the switch's current position, not the stored flag. A
                // changed switch therefore shows the other list even before saving.
                if (this.enableUserSelectRankType.SelectedIndex == 0)
                {
                    this.setUserSelectRankRegion.Visible = true;
                    this.setUserDefaultRankRegion.Visible = false;

                    this.userRankTypes_che.DataSource = settings.NameOfUserRankTypes;
                    this.userRankTypes_che.DataBind();

                    // The stored subset is a comma list of 1-based type numbers. For example,
                    // "1,3" checks the first and third boxes. Each piece must parse as an integer
                    // for Convert.ToInt32 to succeed.
                    string rankTypeForUserSelect = settings.UserRankTypesForUserSelect;
                    if (!string.IsNullOrEmpty(rankTypeForUserSelect))
                    {
                        string[] s;
                        s = rankTypeForUserSelect.Split(',');
                        int[] v;
                        v = new int[s.Length];
                        for (int j = 0; j < s.Length; ++j)
                        {
                           v[j]= Convert.ToInt32(s[j]);
                        }

                        if (v != null && v.Length > 0)
                        {
                            for (int i = 0; i < v.Length; ++i)
                            {
                                // Numbers 1 to 10 check box number − 1, and any other number is
                                // ignored.
                                switch (v[i])
                                {
                                    case 1:
                                        this.userRankTypes_che.Items[0].Selected = true;
                                        break;
                                    case 2:
                                        this.userRankTypes_che.Items[1].Selected = true;
                                        break;
                                    case 3:
                                        this.userRankTypes_che.Items[2].Selected = true;
                                        break;
                                    case 4:
                                        this.userRankTypes_che.Items[3].Selected = true;
                                        break;
                                    case 5:
                                        this.userRankTypes_che.Items[4].Selected = true;
                                        break;
                                    case 6:
                                        this.userRankTypes_che.Items[5].Selected = true;
                                        break;
                                    case 7:
                                        this.userRankTypes_che.Items[6].Selected = true;
                                        break;
                                    case 8:
                                        this.userRankTypes_che.Items[7].Selected = true;
                                        break;
                                    case 9:
                                        this.userRankTypes_che.Items[8].Selected = true;
                                        break;
                                    case 10:
                                        this.userRankTypes_che.Items[9].Selected = true;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    this.setUserSelectRankRegion.Visible = false;
                    this.setUserDefaultRankRegion.Visible = true;
                    this.userRankTypes_rad.DataSource = settings.NameOfUserRankTypes;
                    this.userRankTypes_rad.DataBind();

                    // Each default type Type1 to Type10 selects the radio button at its position
                    // minus one. Any other value leaves the selection unchanged.
                    switch (settings.DefaultUserRankType)
                    {
                        case UserRankType.Type1:
                            this.userRankTypes_rad.SelectedIndex = 0;
                            break;
                        case UserRankType.Type2:
                            this.userRankTypes_rad.SelectedIndex = 1;
                            break;
                        case UserRankType.Type3:
                            this.userRankTypes_rad.SelectedIndex = 2;
                            break;
                        case UserRankType.Type4:
                            this.userRankTypes_rad.SelectedIndex = 3;
                            break;
                        case UserRankType.Type5:
                            this.userRankTypes_rad.SelectedIndex = 4;
                            break;
                        case UserRankType.Type6:
                            this.userRankTypes_rad.SelectedIndex = 5;
                            break;
                        case UserRankType.Type7:
                            this.userRankTypes_rad.SelectedIndex = 6;
                            break;
                        case UserRankType.Type8:
                            this.userRankTypes_rad.SelectedIndex = 7;
                            break;
                        case UserRankType.Type9:
                            this.userRankTypes_rad.SelectedIndex = 8;
                            break;
                        case UserRankType.Type10:
                            this.userRankTypes_rad.SelectedIndex = 9;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the saveButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void saveButton_Click(object sender, EventArgs e)
        {
            // The names and the mode value are written into the settings object first. The save
            // happens only if the page validates.
            SiteSettings si = SiteSettingsManager.GetSiteSettings();
            si.NameOfUserRankTypes[0] = this.typeName1.Text;
            si.NameOfUserRankTypes[1] = this.typeName2.Text;
            si.NameOfUserRankTypes[2] = this.typeName3.Text;
            si.NameOfUserRankTypes[3] = this.typeName4.Text;
            si.NameOfUserRankTypes[4] = this.typeName5.Text;
            si.NameOfUserRankTypes[5] = this.typeName6.Text;
            si.NameOfUserRankTypes[6] = this.typeName7.Text;
            si.NameOfUserRankTypes[7] = this.typeName8.Text;
            si.NameOfUserRankTypes[8] = this.typeName9.Text;
            si.NameOfUserRankTypes[9] = this.typeName10.Text;
            if (this.enableUserSelectRankType.SelectedIndex == 0)
            {
                si.EnableSelectUserRankType = true;
                string strRankTypes = string.Empty;
                // Rebuilds the comma list from the first ten checkboxes as 1-based numbers. For
                // example, boxes 0 and 2 give "1,3", and no boxes checked gives an empty string.
                for (int i = 0; i < 10; i++)
                {
                    if (this.userRankTypes_che.Items[i].Selected)
                    {
                        if (String.IsNullOrEmpty(strRankTypes) == true)
                        {
                            strRankTypes = Convert.ToString(i + 1);
                        }
                        else 
                        {
                            strRankTypes = strRankTypes + string.Format(",{0}", Convert.ToString(i + 1));
                        }

                        
                    }
                }
                si.UserRankTypesForUserSelect = strRankTypes;
            }
            else
            {
                si.EnableSelectUserRankType = false;
                // The zero-based radio index is cast to the enum and then has one added. For
                // example, the third button (index 2) is stored with underlying value 3, and no
                // selection (index −1) gives 0.
                si.DefaultUserRankType = (UserRankType)this.userRankTypes_rad.SelectedIndex + 1;
            }
            // When validation fails, nothing is saved and no status message is shown.
            if (this.Page.IsValid)
            {
                SiteSettingsManager.Save(si);
                this.statusMessage.Text = "用户等级设置保存成功！";
                this.statusMessage.MessageType = StatusMessageType.Success;
                this.statusMessage.Visible = true;
            }
        }

        /// <summary>
        /// Cancel only rebinds from the settings loaded with this control. Typed names and
        /// selections are replaced by those stored values.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            BindData();
        }
		
	}
}
