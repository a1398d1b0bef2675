/*
 * Lets a manager create or edit a club record that can act as a forum section group, a club, or
 * both, depending on the selected ForumGroupOption. AttachChildControls looks up the skin's
 * controls and wires their events. OnLoad reads ForumGroupID from the query string into
 * forumGroupID, which every later handler relies on. A positive ID loads the existing club into
 * the form on the first request; any other value starts an empty form for creation. OnPreRender
 * and the type dropdown's change handler show or hide the domain, category and sort-order rows by
 * type. The save handler copies the form back into the club and then either updates or creates it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;

using TunyNet.Utils;

using SpaceBuilder.Components;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Configuration;

using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Clubs.Controls;

namespace SpaceBuilder.Web.Manage.Controls
{
	/// <summary>
    /// 编辑圈子及其板块组基础设置
	/// </summary>
	public class EditForumGroup : ForumBaseControl
	{
        /// <summary>
        /// Set in OnLoad on every request, which runs before any postback event handler; a value
        /// not above zero means a new record is being created.
        /// </summary>
        private int forumGroupID = -1;
        /// <summary>
        /// Captured in OnInit, then read in OnLoad for the query string and, on creation, passed
        /// with the new club as the current user.
        /// </summary>
        SBContext sbContext;

        #region Control是所有控件

        /// <summary>
        /// 页面标题
        /// </summary>
        Literal pageTitle;

        /// <summary>
        /// 版块组名称
        /// </summary>
        TextBox forumGroupName;

        /// <summary>
        /// 圈子类型
        /// </summary>
        ForumGroupTypeDropDownList groupTypeDropDownList;

        /// <summary>
        /// 域名
        /// </summary>
        TextBox domainName;

        /// <summary>
        /// 简介
        /// </summary>
        TextBox brief;
       

        /// <summary>
        /// 类别
        /// </summary>
        ClubCategoryDropDownList clubCategory;

        /// <summary>
        /// 保存按钮
        /// </summary>
        LinkButton saveButton;

        /// <summary>
        /// 取消按钮
        /// </summary>
        LinkButton cancelButton;

        /// <summary>
        /// “检查域名是否被占用按钮”
        /// </summary>
        LinkButton checkDomainNameButton;

        /// <summary>
        /// 域名输入框旁边出现的验证错误提示
        /// </summary>
        CustomValidator domainNameCustomValidator;

        /// <summary>
        /// 状态提示框
        /// </summary>
        StatusMessage statusMessage;

        /// <summary>
        /// 圈子状态
        /// </summary>
        ClubStatusDropDownList clubStatusSet;

        /// <summary>
        /// Read only for the two types that include a forum section group, where it must parse as
        /// an integer.
        /// </summary>
        TextBox sortOrder;

        //需要动态隐藏的 表格行
        HtmlTableRow domainNameSet, clubCategorySet, sortOrderInForumGroup;
        #endregion


        /// <summary>
        /// OnInit override
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // A skin set elsewhere wins; only an unset SkinName falls back to the default skin
            // path.
            if (SkinName == null)
            {
                SkinName = "Forums/Skin-EditForumGroup.ascx";
            }


            sbContext = SBContext.Current;
            base.OnInit(e);
        }

        /// <summary>
        /// AttachChildControls override
        /// </summary>
        protected override void AttachChildControls()
        {
            // Every lookup uses as, so a control missing from the skin or of another type yields
            // null; controls used later without a null check (group type, buttons, table rows,
            // domain, category, name, brief) must exist in the skin.
            pageTitle = FindControl("PageTitle") as Literal;
            forumGroupName = FindControl("ForumGroupName") as TextBox;
            groupTypeDropDownList = FindControl("GroupTypeDropDownList") as ForumGroupTypeDropDownList;
            //重载圈子类型改变事件
            groupTypeDropDownList.AutoPostBack = true;
            // With AutoPostBack on, each selection change posts back so this handler can toggle
            // rows on the server.
            groupTypeDropDownList.SelectedIndexChanged += new EventHandler(groupTypeDropDownList_SelectedIndexChanged);

            domainName = FindControl("DomainName") as TextBox;
            brief = FindControl("Brief") as TextBox;
            clubCategory = FindControl("ClubCategory") as ClubCategoryDropDownList;

            saveButton = FindControl("SaveButton") as LinkButton;
            saveButton.Click += new EventHandler(saveButton_Click);

            cancelButton = FindControl("CancelButton") as LinkButton;
            cancelButton.Click += new EventHandler(cancelButton_Click);

            checkDomainNameButton = FindControl("CheckDomainNameButton") as LinkButton;
            checkDomainNameButton.Click += new EventHandler(checkDomainNameButton_Click);

            domainNameCustomValidator = FindControl("DomainNameCustomValidator") as CustomValidator;

            statusMessage = FindControl("StatusMessage") as StatusMessage;

            clubStatusSet = FindControl("ClubStatusSet") as ClubStatusDropDownList;
            // The status dropdown may be absent from the skin; when present, it also posts back on
            // change.
            if (clubStatusSet != null)
                clubStatusSet.AutoPostBack = true;

            sortOrder = FindControl("SortOrder") as TextBox;

            // These rows wrap the type-dependent inputs and are shown or hidden as a whole.
            domainNameSet = FindControl("DomainNameSet") as HtmlTableRow;
            clubCategorySet = FindControl("ClubCategorySet") as HtmlTableRow;
            sortOrderInForumGroup = FindControl("SortOrderInForumGroup") as HtmlTableRow;

        }

        /// <summary>
        /// OnLoad override, setup the UI to display the post
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // EnsureChildControls guarantees AttachChildControls has run, so the fields below are
            // set before use.
            base.OnLoad(e);

            // Generates the child controls
            EnsureChildControls();

            // A missing ID gives the default -1; it is read again on postbacks because fields are
            // not kept between requests.
            forumGroupID = sbContext.GetIntFromQueryString("ForumGroupID", -1);

            // The form is filled only on the first request; on postbacks the controls keep their
            // posted values.
            if (!Page.IsPostBack)
            {
                BindData();

                // For a new record the three rows start hidden; OnPreRender skips its toggling on
                // this request because it is neither a postback nor an existing ID.
                if (forumGroupID < 0)
                {
                    domainNameSet.Visible = false;
                    clubCategorySet.Visible = false;
                    sortOrderInForumGroup.Visible = false;
                }
            }

        }

        //从数据库中的绑定数据
        private void BindData()
        {
            // A positive ID means edit mode: load the club and copy its fields into the form;
            // otherwise only the page titles are set.
            if (forumGroupID > 0)
            {
                string pageTitleString = "编辑版块组";
                if (pageTitle != null)
                    pageTitle.Text = pageTitleString;
                SetPageTitle(pageTitleString);

                Club club = SpaceBuilder.Clubs.Components.Clubs.GetClub(forumGroupID);

                // An unknown ID stops the page with an exception instead of showing an empty form.
                if (club == null)
                {
                    throw new SBException(SBExceptionType.ForumGroupUndefined, string.Format("ForumGroup {0} is not found!", sbContext.PostID));
                }

                if (forumGroupName != null)
                {
                    forumGroupName.Text = club.ClubName;
                }

                if (brief != null)
                {
                    brief.Text = club.Brief;
                }
             

                // Domain and category apply only to types other than a pure section group; an
                // existing domain is shown read-only and the availability check is disabled, so
                // editing cannot change it.
                if (club.ForumGroupOption != ForumGroupOption.ForumSectionGroup)
                {
                    if (domainName != null)
                    {
                        domainName.Text = club.DomainName;
                        domainName.Enabled = false;

                        if (checkDomainNameButton != null)
                            checkDomainNameButton.Enabled = false;
                    }
                    if (clubCategory != null)
                    {
                        clubCategory.SelectedItemValue = Convert.ToString(club.CategoryID);
                    }

                }

                //设置圈子类型 
                if (groupTypeDropDownList != null)
                {
                    // Selection is by the enum's numeric value as a string, matching how the save
                    // handler converts it back.
                    groupTypeDropDownList.SelectedItemValue = Convert.ToString((int)club.ForumGroupOption);
                }

                if (clubStatusSet != null)
                {
                    clubStatusSet.SelectedItemValue = Convert.ToString((int)club.ClubStatus);

                }

                // Display order is loaded only for the two types that include a forum section
                // group.
                if ((club.ForumGroupOption == ForumGroupOption.ForumSectionGroup || club.ForumGroupOption == ForumGroupOption.ClubForumSectionGroup) && sortOrder != null)
                {
                    sortOrder.Text = Convert.ToString(club.DisplayOrder);
                }
                
            }
            else
            {
                string pageTitleString = "添加版块组";
                if (pageTitle != null)
                    pageTitle.Text = pageTitleString;
                
                SetPageTitle(pageTitleString);

            }   
        }

        /// <summary>
        /// Runs after all postback events, so the visibility set here overrides what the change
        /// handler set. Section group shows only sort order, club-only shows domain and category,
        /// and the combined type shows all three; a value matching none of them leaves the rows as
        /// they were.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // 根据版块组类型显示或隐藏个性域名、圈子类别和排序
            if (Page.IsPostBack || forumGroupID > 0)
            {
                if(groupTypeDropDownList.SelectedValue == Convert.ToString((int)ForumGroupOption.ForumSectionGroup))
                {
                    domainNameSet.Visible = false;
                    clubCategorySet.Visible = false;
                    sortOrderInForumGroup.Visible = true;
                }
                else if (groupTypeDropDownList.SelectedValue == Convert.ToString((int)ForumGroupOption.ClubOnly))
                {
                    domainNameSet.Visible = true;
                    clubCategorySet.Visible = true;
                    sortOrderInForumGroup.Visible = false;
                }
                else if (groupTypeDropDownList.SelectedValue == Convert.ToString((int)ForumGroupOption.ClubForumSectionGroup))
                {
                    domainNameSet.Visible = true;
                    clubCategorySet.Visible = true;
                    sortOrderInForumGroup.Visible = true;
                }
            }
            base.OnPreRender(e);
        }

        /// <summary>
        /// Only the domain and category rows are toggled here; OnPreRender runs after this handler
        /// and sets all three rows again.
        /// </summary>
        private void groupTypeDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 仅为版块组时隐藏个性域名和圈子类别域
            if (groupTypeDropDownList.SelectedValue == Convert.ToString((int)ForumGroupOption.ForumSectionGroup))
            {
                domainNameSet.Visible = false;
                clubCategorySet.Visible = false;
            }
            else
            {
                domainNameSet.Visible = true;
                clubCategorySet.Visible = true;
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: length, the site's user-name regex,
        /// the application-key check, then whether the domain is already used. The first three
        /// failures only mark the validator invalid; the last step reports through the status
        /// message. The save handler does not repeat these checks.
        /// </summary>
        private void checkDomainNameButton_Click(object sender, EventArgs e)
        {
            // The box shows the trimmed value, so what is checked below is what the user sees.
            domainName.Text = domainName.Text.Trim();

            //判断用户输入的域名位数是否合法
            if (domainName.Text.Length < 2 || domainName.Text.Length > 25)
            {
                domainNameCustomValidator.IsValid = false;
            }
            else
            {
                //首先进行用户名规则过滤
                Regex diaplyNameRegex = new Regex(SiteSettingsManager.GetSiteSettings().UserNameRegex);
                if (!diaplyNameRegex.IsMatch(domainName.Text))
                {
                    domainNameCustomValidator.IsValid = false;
                }
                else
                {
                    //判断用户上传域名是否合法（域名不能与业务关键字重名）
                    string messageOut = null;

                    if (!Globals.ValidateApplicationKey(domainName.Text, ref messageOut))
                    {
                        domainNameCustomValidator.IsValid = false;
                    }

                    else
                    {
                        //检验用户上传的域名是否已经被使用
                        if (SpaceBuilder.Clubs.Components.Clubs.DomainNameIsExist(domainName.Text.Trim()))
                        {
                            statusMessage.Visible = true;
                            statusMessage.MessageType = StatusMessageType.Error;
                            statusMessage.Text = "抱歉，您填写的圈子个性网址已经存在，请用其他名称";
                        }
                        else
                        {
                            statusMessage.Visible = true;
                            statusMessage.MessageType = StatusMessageType.Information;
                            statusMessage.Text = "恭喜，您填写的圈子个性网址可以注册";
                        }

                    }
                }

            }
        }

        /// <summary>
        /// Loads the existing club for a positive ID or starts a new one, then copies fields by
        /// type: section group takes only the sort order; the combined type takes sort order,
        /// category and domain; any other type takes category and domain. A sort order that is not
        /// an integer stops the save before anything is written.
        /// </summary>
        private void saveButton_Click(object sender, EventArgs e)
        {
            Club club = null;
            if (forumGroupID > 0)
                club = SpaceBuilder.Clubs.Components.Clubs.GetClub(forumGroupID);
            else
                club = new Club();

            // GetClub can return null for an ID with no club; then nothing is saved and no message
            // is shown.
            if (club != null)
            {

                if (groupTypeDropDownList.SelectedValue == Convert.ToString((int)ForumGroupOption.ForumSectionGroup))
                {
                    // Non-numeric sort order text is reported and nothing is saved.
                    int displayOrder;
                    if (!TryReadSortOrder(out displayOrder))
                        return;
                    club.DisplayOrder = displayOrder;
                }
                else if (groupTypeDropDownList.SelectedValue == Convert.ToString((int)ForumGroupOption.ClubForumSectionGroup))
                {
                    // Same integer rule as the section-group branch; this type also stores
                    // category and domain.
                    int displayOrder;
                    if (!TryReadSortOrder(out displayOrder))
                        return;
                    club.DisplayOrder = displayOrder;
                    club.CategoryID = Convert.ToInt32(clubCategory.SelectedValue);
                    club.DomainName = domainName.Text;
                }
                else
                {
                    // Any other type value, including club-only, leaves DisplayOrder as loaded, or
                    // at the new object's value.
                    club.CategoryID = Convert.ToInt32(clubCategory.SelectedValue);
                    club.DomainName = domainName.Text;
                }
                
                club.ClubName = forumGroupName.Text;
                club.Brief = brief.Text;
                // Type and status are stored as enum casts of their dropdowns' integer values.
                club.ForumGroupOption = (ForumGroupOption)Convert.ToInt32(groupTypeDropDownList.SelectedValue);
                club.ClubStatus = (ClubStatus)Convert.ToInt32(clubStatusSet.SelectedValue);

            }
            else
            {
                return;
            }


            // On the edit path, a type other than pure section group with a blank domain returns
            // without saving and without a message.
            if (forumGroupID > 0)
            {
                //仅为版块组时不需要设置域名
                if (club.ForumGroupOption != ForumGroupOption.ForumSectionGroup  && ValueHelper.IsNullOrEmpty(club.DomainName.Trim()))
                    return;

                SpaceBuilder.Clubs.Components.Clubs.UpdateClub(club);

                // With a status message, the page shows a confirmation that redirects to section
                // management, and the save button is disabled against a second submit; without
                // one, it redirects at once.
                if (statusMessage!=null)
                {
                    statusMessage.MessageType = StatusMessageType.Information;
                    statusMessage.Text = "版块组修改成功，但是因为缓存或者需要审核，可能并不会立即被显示";
                    statusMessage.Visible = true;
                    statusMessage.EnableRedirect = true;
                    statusMessage.RedirectUrl = ForumUrls.Instance().Manage_ManageForumSections();

                    saveButton.Enabled = false;
                }
                else
                {
                    this.Context.Response.Redirect(ForumUrls.Instance().Manage_ManageForumSections());
                }

              
            }
            else
            {
                //仅为版块组时不需要设置域名
                if (groupTypeDropDownList.SelectedValue != Convert.ToString((int)ForumGroupOption.ForumSectionGroup) && ValueHelper.IsNullOrEmpty(domainName.Text.Trim()))
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), GetType().FullName, "alert('缺少版块组域名(DomainName)，创建类型为“仅为圈子”或者“圈子板块组”时必须设置其DomainName！');", true);
                else
                {
                    // Reached only when the type is a pure section group or a domain was entered;
                    // a blank domain for the other types gets only the client alert above and
                    // nothing is created.
                    SpaceBuilder.Clubs.Components.Clubs.CreateClub(sbContext.User, club);
                    if (statusMessage != null)
                    {
                        statusMessage.MessageType = StatusMessageType.Information;
                        statusMessage.Text = "创建版块组成功，但是因为缓存或者需要审核，可能并不会立即被显示";
                        statusMessage.Visible = true;
                        statusMessage.EnableRedirect = true;
                        statusMessage.RedirectUrl = ForumUrls.Instance().Manage_ManageForumSections();

                        saveButton.Enabled = false;
                    }
                }
            }

            
        }

        /// <summary>
        /// Parses the trimmed text and returns true on success, e.g. " 5 " gives 5. On failure,
        /// e.g. "5a", it shows an error when a status message exists and returns false with
        /// displayOrder set to 0.
        /// </summary>
        private bool TryReadSortOrder(out int displayOrder)
        {
            if (int.TryParse(sortOrder.Text.Trim(), out displayOrder))
                return true;
            if (statusMessage != null)
            {
                statusMessage.Visible = true;
                statusMessage.MessageType = StatusMessageType.Error;
                statusMessage.Text = "排序必须填写整数";
            }
            return false;
        }

        /// <summary>
        /// Leaves without saving anything.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Context.Response.Redirect(ForumUrls.Instance().Manage_ManageForumSections());
        }
	}
}
