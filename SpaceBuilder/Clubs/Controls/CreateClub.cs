/*
 * Renders and processes a form that lets a signed-in user create a club. On the first request
 * DataBind checks login and rank, fills in defaults and builds the address prefix and suffix shown
 * around the domain-name box. On postback the wired button handlers do the work instead.
 * SaveButton_Click repeats the permission check, runs ValidateInput, rejects a domain name that is
 * taken, and creates the club and a default forum section. It then uploads an optional logo and
 * photo and writes their URLs back onto the stored club. CheckDomainNameButton_Click applies the
 * same domain-name rules but only reports whether the name is free.
 */
using System;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using SpaceBuilder.Components;
using SpaceBuilder.Configuration;
using SpaceBuilder.Controls;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Controls.Editor;
using SpaceBuilder.Posts.Configuration;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Clubs.Configuration;
using SpaceBuilder.Galleries.Configuration;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
    /// Child controls come from the skin chosen in OnInit, so every control field below stays null
    /// until AttachChildControls runs.
    /// </summary>
    public class CreateClub : TemplatedWebControl
    {
        #region private fields
        SBContext wlContext = SBContext.Current;
        HtmlContainerControl adminClubDiv;//显示创建圈子成功后管理圈子的链接
        HyperLink adminClubButton;//管理圈子的链接
        //创建圈子的控件
        TextBox clubName;//圈子名称
        TextBox brief;//圈子口号
        ClubCategoryDropDownList clubCategory;//圈子分类
        AjaxAreaDropDownList ajaxAreaDropDownList;//圈子地域
        ClubSecrecyRadioButtonList secrecy;//公开类型
        Editor aboutUs;//圈子描述
        CustomValidator aboutUsCustomValidator;//圈子描述验证
        TextBox joinNotice;//加入须知
        TextBox domainName;//圈子个性名称
        CustomValidator domainNameCustomValidator;//检查域名是否存在
        LinkButton checkDomainNameButton;//检查个性名称
        HtmlInputFile logoUpload;//圈子标志
        CustomValidator logoUploadCustomValidator;//圈子标志验证
        HtmlInputFile photoUpload;//自定义图片
        CustomValidator photoUploadCustomValidator;//自定义图片验证
        LinkButton saveButton;//保存按钮
        //执行的状态显示
        StatusMessage statusMessage;
        HtmlGenericControl createContent;
        HtmlTableRow clubTypeSetTr;
        ForumGroupTypeDropDownList clubTypeSet;
        #endregion

        #region override functions
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e">事件参数</param>
        protected override void OnInit(EventArgs e)
        {
            // A SkinName set on the control takes precedence; otherwise the default club-creation
            // skin is loaded.
            if ( SkinName == null )
                ExternalSkinFileName = "Clubs/Skin-CreateClub.ascx";
            else
                ExternalSkinFileName = SkinName;

            // The context field is read again before the base class loads the skin and attaches
            // children.
            wlContext = SBContext.Current;

            base.OnInit(e);
        }

        /// <summary>
        /// 读取当前Control的子Control
        /// </summary>
        protected override void AttachChildControls()
        {
            clubTypeSet = FindControl("ClubTypeSet") as ForumGroupTypeDropDownList;
            clubTypeSetTr = FindControl("ClubTypeSetTr") as HtmlTableRow;
            adminClubDiv = FindControl("AdminClubDiv") as HtmlContainerControl;
            adminClubButton = FindControl("AdminClubButton") as HyperLink;
            clubName = FindControl("ClubName") as TextBox;
            brief = FindControl("Brief") as TextBox;
            clubCategory = FindControl("ClubCategory") as ClubCategoryDropDownList;
            ajaxAreaDropDownList = FindControl("AjaxAreaList") as AjaxAreaDropDownList;
            secrecy = FindControl("Secrecy") as ClubSecrecyRadioButtonList;
            aboutUs = FindControl("AboutUs") as Editor;
            aboutUsCustomValidator = FindControl("AboutUsCustomValidator") as CustomValidator;
            joinNotice = FindControl("JoinNotice") as TextBox;
            domainName = FindControl("DomainName") as TextBox;
            domainNameCustomValidator = FindControl("DomainNameCustomValidator") as CustomValidator;
            checkDomainNameButton = FindControl("CheckDomainNameButton") as LinkButton;
            // Both buttons are dereferenced right away to wire their Click handlers, so the skin
            // has to supply a LinkButton under each of these IDs; other lookups simply yield null
            // when the ID or type doesn't match.
            checkDomainNameButton.Click += new EventHandler(CheckDomainNameButton_Click);
            logoUpload = FindControl("LogoUpload") as HtmlInputFile;
            logoUploadCustomValidator = FindControl("LogoUploadCustomValidator") as CustomValidator;
            photoUpload = FindControl("PhotoUpload") as HtmlInputFile;
            photoUploadCustomValidator = FindControl("PhotoUploadCustomValidator") as CustomValidator;
            saveButton = FindControl("SaveButton") as LinkButton;
            saveButton.Click += new EventHandler(SaveButton_Click);
            statusMessage = FindControl("StatusMessage") as StatusMessage;
            createContent = FindControl("CreateContent") as HtmlGenericControl;
            DomainNamePrefix = FindControl("DomainNamePrefix") as Literal;
            DomainNamePostfix = FindControl("DomainNamePostfix") as Literal;
            helpiconDomainName = FindControl("helpiconDomainName") as HelpIcon;
        }
        /// <summary>
        /// These are looked up last and may be null if the skin leaves them out; DataBind checks
        /// each one before writing its text.
        /// </summary>
        Literal DomainNamePrefix;
        Literal DomainNamePostfix;
        HelpIcon helpiconDomainName;
        /// <summary>
        /// 初始化每次请求
        /// </summary>
        /// <param name="e">事件参数</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Defaults and address literals are set only on the first request; postbacks keep them
            // through view state and go straight to the button handlers.
            if ( !Page.IsPostBack )
                DataBind();
            // The page title is added on every request, postbacks included.
            SpaceBuilder.Controls.Header.AddTitle("创建圈子 - " + Globals.SiteName, wlContext.Context);
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();

            //必须要登录
            if (wlContext.User.IsAnonymous)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.UserNotLogin);

            //检查是否有创建圈子的权限
            if ( !wlContext.User.IsClubAdministrator
                && wlContext.User.Statistics.Rank < ClubDomainConfiguration.Instance().MinimumUserRankForCreateClub
                )
            {
                // Club administrators pass regardless of rank; others need a rank at least equal
                // to the configured minimum. With a minimum of 3, a rank 3 user sees the form,
                // while a rank 2 user gets this error and the whole form is hidden.
                statusMessage.Visible = true;
                createContent.Visible = false;
                statusMessage.MessageType = StatusMessageType.Error;
                statusMessage.Text = string.Format("对不起，只有{0}级以上用户才能创建圈子，您现在的级别是{1}"
                    , ClubDomainConfiguration.Instance().MinimumUserRankForCreateClub
                    , wlContext.User.RankName);
            }
            else
            {
                // Public is the preselected privacy type for anyone allowed to create a club.
                secrecy.SelectedValue = ClubSecrecyType.Public;
                statusMessage.Visible = false;
            }
            // The forum-group type selector is optional in the skin. Its row is shown only to club
            // administrators, and the selection starts at None, stored as that enum member's
            // integer in string form.
            if ( clubTypeSet != null )
            {
                if ( wlContext.User.IsClubAdministrator )
                {
                    if ( clubTypeSetTr != null )
                    {
                        clubTypeSetTr.Visible = true;
                    }
                }
                clubTypeSet.SelectedItemValue = Convert.ToString( Convert.ToInt32(ForumGroupOption.None) );
            }

            //域名
            bool useFriendlyUrl = ClubDomainConfiguration.Instance().UseFriendlyUrl;
            if ( useFriendlyUrl )
            {
                string postfix = ClubDomainConfiguration.Instance().FriendlyUrlPattern;
                if ( !string.IsNullOrEmpty(postfix) )
                {
                    // With friendly URLs the configured pattern is split at its {0} placeholder so
                    // the domain-name box sits where the name will appear. For a pattern
                    // "ab{0}cd", mod is 2, the prefix is "ab" and the postfix starts at 2 + 3 (the
                    // length of "{0}"), giving "cd". An empty pattern or one without {0} leaves
                    // both literals as the skin set them.
                    int mod = postfix.IndexOf("{0}");
                    if ( mod != -1 )
                    {
                        if ( DomainNamePrefix != null )
                        {
                            DomainNamePrefix.Text = postfix.Substring(0, mod);
                        }
                        if ( DomainNamePostfix != null )
                        {
                            DomainNamePostfix.Text = postfix.Substring(mod + 3);
                        }
                    }
                }
            }
            else
            {
                // Without friendly URLs the address is shown as a path under the site's Club
                // folder that ends in the default page.
                if ( DomainNamePrefix != null )
                {
                    DomainNamePrefix.Text = string.Format("http://{0}/Club/", wlContext.SiteUrl);
                }
                if ( DomainNamePostfix != null )
                {
                    DomainNamePostfix.Text = "/default.aspx";
                }
            }
        }
        #endregion

        #region private function
        /// <summary>
        /// This runs on postback, where DataBind isn't called, so the login and rank checks from
        /// DataBind are repeated before anything is saved.
        /// </summary>
        public void SaveButton_Click(object sender, EventArgs e)
        {
            //必须要登录
            if (wlContext.User.IsAnonymous)
                PermissionBase.RedirectOrExcpetion(SBExceptionType.UserNotLogin);

            //检查是否有创建圈子的权限
            if ( !wlContext.User.IsClubAdministrator
                && wlContext.User.Statistics.Rank < ClubDomainConfiguration.Instance().MinimumUserRankForCreateClub
                )
            {
                statusMessage.Visible = true;
                createContent.Visible = false;
                statusMessage.MessageType = StatusMessageType.Error;
                statusMessage.Text = string.Format("对不起，只有{0}级以上用户才能创建圈子，您现在的级别是{1}"
                    , ClubDomainConfiguration.Instance().MinimumUserRankForCreateClub
                    , wlContext.User.RankName);

                // Returning here keeps the form hidden and creates nothing.
                return;
            }

            // ValidateInput flags the matching validator and trims the domain name in place, so
            // the later Trim calls on it see already-trimmed text.
            if ( !ValidateInput() )
                return;

            // A result from the check button isn't carried into this request, so availability is
            // tested again at save time.
            if ( SpaceBuilder.Clubs.Components.Clubs.DomainNameIsExist(domainName.Text.Trim()) )
            {
                statusMessage.Visible = true;
                statusMessage.MessageType = StatusMessageType.Error;
                statusMessage.Text = "抱歉，您填写的圈子个性网址已经存在，请用其他名称";

                return;
            }

            // The button is disabled before the create call and is re-enabled only when creation
            // fails, so after a success the rendered button can't submit again.
            saveButton.Enabled = false;

            #region 创建圈子对象
            Club club = new Club();
            club.ClubName = clubName.Text.Trim();
            club.DomainName = domainName.Text.Trim();
            club.Brief = brief.Text;
            // int.Parse throws if the selected category value isn't numeric.
            club.CategoryID = int.Parse(clubCategory.SelectedValue);
            club.AreaID = ajaxAreaDropDownList.SelectedValue;
            club.Secrecy = secrecy.SelectedValue;
            // The selector's value is read for every user and then overridden below for
            // non-administrators.
            club.ForumGroupOption = (ForumGroupOption)Convert.ToInt32(clubTypeSet.SelectedValue);
            club.AboutUs = aboutUs.Text;
            club.JoinNotice = joinNotice.Text;

            if ( !wlContext.User.IsClubAdministrator )//如果不是管理员创建的圈子
            {
                // Groups created by other users always start with forum grouping off, overriding
                // the selection.
                club.ForumGroupOption = ForumGroupOption.None;//默认关闭论坛分组
            }

            // When approval is required, clubs from non-administrators get Created status;
            // otherwise the status is whatever a new Club already carries.
            if ( ClubDomainConfiguration.Instance().NeedApprove && !wlContext.User.IsClubAdministrator )
            {
                club.ClubStatus = ClubStatus.Created;
            }
            #endregion
            #region 保存提交
            // A positive ID means the club was stored; zero or less goes to the failure branch,
            // which lets the user retry.
            int clubID = SpaceBuilder.Clubs.Components.Clubs.CreateClub(wlContext.User, club);
            if ( clubID > 0 )
            {

                #region 创建默认的论坛版块
                // Each club created here gets one forum section, named as the default section and
                // tied to the new ID.
                Forums.Components.Forum section = new Forums.Components.Forum();
                section.ClubID = clubID;
                section.SectionName = "默认版块";
                Forums.Components.Forums.Create(section);
                #endregion

                statusMessage.Visible = true;
                statusMessage.MessageType = StatusMessageType.Success;
                statusMessage.Text = "圈子创建成功；您可以进入圈子的管理界面对圈子进行管理";

                // The success message redirects to the club's update page, and the admin link
                // points to the club's management home.
                statusMessage.EnableRedirect = true;
                statusMessage.RedirectUrl = ClubUrls.Instance().ManageUpdateClub(club.DomainName);

                adminClubDiv.Visible = true;
                adminClubButton.NavigateUrl = ClubUrls.Instance().ManageHome(club.DomainName);

                #region 上传图片
                // Uploads run only after the club exists because they need its ID. A bad or
                // failing image only downgrades the message to a warning and never undoes the
                // creation.
                bool uploaded = false;
                string logo = string.Empty;
                string photo = string.Empty;

                #region 上传圈子标志
                // A missing or zero-length file skips the logo entirely.
                if ( logoUpload.PostedFile != null && logoUpload.PostedFile.ContentLength > 0 )
                {
                    // Only the file name is matched against the gallery attachment regex, not the
                    // file's content.
                    if ( !GalleryConfiguration.Instance().AttachmentSettings.ValidationRegex.IsMatch(logoUpload.PostedFile.FileName) )
                    {
                        statusMessage.Visible = true;
                        statusMessage.MessageType = StatusMessageType.Warning;
                        statusMessage.Text = "圈子创建成功，但是由于圈子标志格式不正确，未能上传；您可以到圈子的管理界面重新上传圈子标志";
                    }
                    else
                    {
                        try
                        {
                            logo = SpaceBuilder.Clubs.Components.Clubs.UploadLogo(clubID, logoUpload.PostedFile.InputStream);
                            uploaded = true;
                        }
                        catch
                        {
                            // Any exception from the upload becomes this warning, and logo stays
                            // empty.
                            statusMessage.Visible = true;
                            statusMessage.MessageType = StatusMessageType.Warning;
                            statusMessage.Text = "圈子创建成功，但是上传圈子标志过程中出现错误；您可以到圈子的管理界面重新上传圈子标志";
                        }
                    }
                }
                #endregion

                #region 上传自定义图片
                if ( photoUpload.PostedFile != null && photoUpload.PostedFile.ContentLength > 0 )
                {
                    if ( !GalleryConfiguration.Instance().AttachmentSettings.ValidationRegex.IsMatch(photoUpload.PostedFile.FileName) )
                    {
                        // A photo warning replaces any logo warning or success text, so when both
                        // images fail only the photo message is shown.
                        statusMessage.Visible = true;
                        statusMessage.MessageType = StatusMessageType.Warning;
                        statusMessage.Text = "圈子创建成功，但是由于圈子个性图标格式不正确，未能上传；您可以到圈子的管理界面重新上传圈子个性图标";
                    }
                    else
                    {
                        try
                        {
                            photo = SpaceBuilder.Clubs.Components.Clubs.UploadCustomizedPhoto(clubID, photoUpload.PostedFile.InputStream);
                            uploaded = true;
                        }
                        catch
                        {
                            statusMessage.Visible = true;
                            statusMessage.MessageType = StatusMessageType.Warning;
                            statusMessage.Text = "圈子创建成功，但是上传圈子个性图标过程中出现错误；您可以到圈子的管理界面重新上传圈子个性图标";
                        }
                    }
                }
                #endregion

                // uploaded is true if either image succeeded. The club is then reloaded and both
                // URLs are written, so an image that wasn't uploaded is stored as an empty string.
                if ( uploaded )
                {
                    Club clubNew = SpaceBuilder.Clubs.Components.Clubs.GetClub(clubID);
                    clubNew.LogoUrl = logo;
                    clubNew.PhotoUrl = photo;
                    SpaceBuilder.Clubs.Components.Clubs.UpdateClub(clubNew);
                }
                #endregion
            }
            else
            {
                statusMessage.Visible = true;
                statusMessage.MessageType = StatusMessageType.Error;
                statusMessage.Text = "圈子创建失败；您可以重新尝试";
                // Only this branch turns saving back on.
                saveButton.Enabled = true;
            }
            #endregion

        }
        #region 检查域名
        /// <summary>
        /// Applies the same length, pattern and application-key rules as ValidateInput, without the
        /// description check. It reports availability through the status message, returns nothing
        /// and never blocks or performs a save.
        /// </summary>
        protected void CheckDomainNameButton_Click(object sender, EventArgs e)
        {
            //输入参数验证
            domainName.Text = domainName.Text.Trim(); 
            // Length is checked after trimming and is inclusive from 2 to 25; for example " ab "
            // becomes "ab" and passes.
            if ( domainName.Text.Length < 2 || domainName.Text.Length > 25 )
            {
                domainNameCustomValidator.IsValid = false;
            }
            else
            {
                //特殊字符的问题
                Regex rgx = new Regex(SiteSettingsManager.GetSiteSettings().UserNameRegex);
                // The site's user-name pattern is reused for domain names. IsMatch succeeds on a
                // match anywhere in the text unless the pattern itself is anchored.
                if ( !rgx.IsMatch(domainName.Text) )
                {
                    domainNameCustomValidator.IsValid = false;
                }
                else
                {
                    string matched = null;
                    // Globals.ValidateApplicationKey has to accept the name; its matched output is
                    // filled by reference but not read here.
                    if ( !Globals.ValidateApplicationKey(domainName.Text, ref matched) )
                    {
                        domainNameCustomValidator.IsValid = false;
                    }
                    else
                    {

                        // This is reached only when every format rule has passed; the extra Trim
                        // changes nothing because the text was trimmed above.
                        if ( SpaceBuilder.Clubs.Components.Clubs.DomainNameIsExist(domainName.Text.Trim()) )
                        {
                            statusMessage.Visible = true;
                            statusMessage.MessageType = StatusMessageType.Error;
                            statusMessage.Text = "抱歉，您填写的圈子个性网址已经存在，请用其他名称";
                        }
                        else
                        {
                            statusMessage.Visible = true;
                            statusMessage.MessageType = StatusMessageType.Success;
                            statusMessage.Text = "恭喜，您填写的圈子个性网址可以注册"; 
                        }
                    }
                }
            }

        }
        #endregion
        /// <summary>
        /// Checks run in order and stop at the first failure, so at most one validator is flagged
        /// per save. True means the description and domain name passed the format rules, not that
        /// the name is free.
        /// </summary>
        private bool ValidateInput()
        {
            // A description of exactly 5000 characters still passes.
            if ( aboutUs.Text.Length > 5000 )
            {
                aboutUsCustomValidator.IsValid = false;
                return false;
            }

            // Because the trimmed text is written back, the trimmed name is what the form
            // re-renders and what SaveButton_Click stores.
            domainName.Text = domainName.Text.Trim();

            //格式验证
            if ( domainName.Text.Length < 2 || domainName.Text.Length > 25 )
            {
                domainNameCustomValidator.IsValid = false;
                return false;
            }
            Regex rgx = new Regex(SiteSettingsManager.GetSiteSettings().UserNameRegex);
            if ( !rgx.IsMatch(domainName.Text) )
            {
                domainNameCustomValidator.IsValid = false;
                return false;
            }

            string matched = null;
            if ( !Globals.ValidateApplicationKey(domainName.Text, ref matched) )
            {
                domainNameCustomValidator.IsValid = false;
                return false;
            }
            return true;
        }
        #endregion
    }
}
