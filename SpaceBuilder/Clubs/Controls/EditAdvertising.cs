/*
 * Adds or edits one club advertisement of script, image or Flash type, and chooses the advertising
 * positions it appears in. AttachChildControls finds the skin controls, fills the type list and
 * wires the events. On first load BindData fills the position checkboxes and, for an existing ad,
 * its stored fields. SaveButton_Click checks the upload against the chosen type, creates or
 * updates the record, and stores the resource under a name built from the ad ID. It then syncs the
 * position mappings and redirects to the list. An AdvertisingID query value of 0 means a new ad.
 */
namespace SpaceBuilder.Clubs.Controls
{
    using System;
    using System.Collections;
    using System.Web.UI;
    using System.Text;
    using System.Web.UI.WebControls;
    using SpaceBuilder.Clubs.Components;
    using SpaceBuilder.Components;
    using SpaceBuilder.Controls;
    using SpaceBuilder.Controls.Utils;
    using TunyNet.Utils;
    using SpaceBuilder.Configuration;
    using TunyNet.Web.UI;

    [ParseChildren(true)]
    public class EditAdvertising : ClubAdminControl
    {
        #region Child Controls

        private ArrayList usedAdvertisingPosition = null;
        /// <summary>
        /// Kept from OnInit so BindData, UsedAdvertisingPosition and SaveButton_Click read the
        /// AdvertisingID query value from the same context.
        /// </summary>
        private SBContext wlContext;
        private Literal pageTitle;
        private Button saveButton;
        private TextBox advertisingName;
        private TextBox script;
        private TextBox description;
        private Repeater usedAdvertisingPositionRepeater;
        private StatusMessage statusMessage;
        private DropDownList ddlAdvertisingType;
        private Image ImageDisplay;
        private FileUpload FileUploadImage;
        private FileUpload FileUploadFlash;
        private Literal litFlashPlayer;
        private DatePickerCalendar EffectiveDateFrom;
        private DatePickerCalendar EffectiveDateTo;
        private TextBox tbxRedirectURLImage;

        #endregion

        /// <summary>
        /// After the base checks, anyone who is not the club's owner is sent through
        /// RedirectOrExcpetion with the ClubManage exception type before the form is built.
        /// </summary>
        protected override void Authorize(Club club)
        {
            base.Authorize(club);
            if (!ClubMembers.IsClubOwner(SBContext.Current.User, club.ClubID))
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.ClubManage);
        }

        protected override void OnInit(EventArgs e)
        {
            // A skin set in markup wins; only an unset SkinName falls back to the admin skin.
            if (SkinName == null)
                SkinName = "Admin/Skin-EditAdvertising.ascx";

            wlContext = SBContext.Current;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            EnsureChildControls();

            // Binding runs only on the first request, so on a postback the posted values stay in
            // the fields and are not replaced by the stored record before SaveButton_Click reads
            // them.
            if (!Page.IsPostBack)
                DataBind();

            SetPageTitle("广告");
        }

        public override void DataBind()
        {
            base.DataBind();
            BindData();
        }

        protected override void AttachChildControls()
        {
            pageTitle = FindControl("PageTitle") as Literal;

            statusMessage = FindControl("StatusMessage") as StatusMessage;

            advertisingName = FindControl("AdvertisingName") as TextBox;
            script = FindControl("Script") as TextBox;
            description = FindControl("Description") as TextBox;
            usedAdvertisingPositionRepeater = FindControl("UsedAdvertisingPositionRepeater") as Repeater;
            // The handler is wired before BindData binds the repeater, so every position row gets
            // its checkbox value and checked state during that bind.
            usedAdvertisingPositionRepeater.ItemDataBound += new RepeaterItemEventHandler(UsedAdvertisingPositionRepeater_ItemDataBound);

            //2009-3-16 广告添加
            ddlAdvertisingType = FindControl("ddlAdvertisingType") as DropDownList;
            if (ddlAdvertisingType != null)
            {
                // The item values Script, Image and Flash are the strings that both switches in
                // SaveButton_Click test, and the item order makes Script index 0, which BindData
                // falls back to.
                ListItem ScriptItem = new ListItem("脚本", "Script");
                ddlAdvertisingType.Items.Add(ScriptItem);

                ListItem ImageItem = new ListItem("图片", "Image");
                ddlAdvertisingType.Items.Add(ImageItem);

                ListItem FlashItem = new ListItem("Flash", "Flash");
                ddlAdvertisingType.Items.Add(FlashItem);

                // Changing the type calls the page script ChangeAdvertisingType so the inputs for
                // that type are shown on the client.
                ddlAdvertisingType.Attributes["onChange"] = String.Format("javascript:ChangeAdvertisingType()");
            }
            EffectiveDateFrom = FindControl("EffectiveDateFrom") as DatePickerCalendar;
            EffectiveDateTo = FindControl("EffectiveDateTo") as DatePickerCalendar;
            if (EffectiveDateTo != null)
            {
                // A new ad defaults to ending 30 days after today; BindData replaces this with the
                // stored date when an existing ad is edited.
                EffectiveDateTo.SelectedDateTime = DateTime.Today.AddDays(30);
            }
            litFlashPlayer = FindControl("litFlashPlayer") as Literal;

            ImageDisplay = FindControl("ImageDisplay") as Image;
            FileUploadImage = FindControl("FileUploadImage") as FileUpload;
            FileUploadFlash = FindControl("FileUploadFlash") as FileUpload;
            tbxRedirectURLImage = FindControl("tbxRedirectURLImage") as TextBox;

            saveButton = FindControl("SaveButton") as Button;
            saveButton.Click += new EventHandler(SaveButton_Click);
        }

        /// <summary>
        /// Fills the position list for club ads and, for an ID above 0, loads the ad and copies its
        /// fields into the form. With ID 0 it sets up the blank add form instead.
        /// </summary>
        void BindData()
        {
            int advertisingID = wlContext.GetIntFromQueryString("AdvertisingID", 0);

            // All positions available to club ads are listed; the ad's own positions are checked
            // row by row in UsedAdvertisingPositionRepeater_ItemDataBound.
            usedAdvertisingPositionRepeater.DataSource = AdvertisingPositions.GetAdvertisingPositionsByOwnerType(AdvertisingOwnerType.Club);
            usedAdvertisingPositionRepeater.DataBind();

            if (advertisingID > 0)
            {
                pageTitle.Text = "修改广告";
                saveButton.Text = "修改";

                // The ad is looked up by its ID together with the current club's ID. A null result
                // leaves the fields empty while the title and button still read as an edit.
                Advertising advertising = AdvertisingsManager.GetAdvertisings(AdvertisingOwnerType.Club).GetAdvertisingByOwner(advertisingID, CurrentClub.ClubID);

                if (advertising != null)
                {
                    advertisingName.Text = advertising.AdvertisingName;
                    script.Text = advertising.Script.ToString();
                    description.Text = advertising.Description;

                    // Any exception from assigning a stored date is swallowed, leaving the picker
                    // at its current value, which is the 30-day default for the end date.
                    try
                    {
                        EffectiveDateFrom.SelectedDateTime = advertising.EffectiveDateFrom;
                    }
                    catch
                    {
                    }

                    try
                    {
                        EffectiveDateTo.SelectedDateTime = advertising.EffectiveDateTo;
                    }
                    catch
                    {
                    }

                    switch (advertising.AdvertisingType)
                    {
                        //2009-3-16 :绑定Flash
                        case AdvertisingType.Flash:
                            {
                                // The preview URL is the configured advertising resource path
                                // joined with the stored file name, resolved relative to this
                                // control.
                                String ResourcePath = ResolveUrl(SBConfiguration.Instance().AdvertisingResourcePath + advertising.ResourceURL);
                                StringBuilder strBuilder = new StringBuilder();
                                // The stored file is embedded once as the object's movie parameter
                                // and once as the embed source. The markup is shown only when the
                                // skin has the literal.
                                strBuilder.AppendLine("<div align=\"center\">");
                                strBuilder.AppendLine("<object classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" codebase=\"http://download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=6,0,29,0\" >");
                                strBuilder.AppendFormat(" <param name=\"movie\" value=\"{0}\">", ResourcePath);
                                strBuilder.AppendLine();
                                strBuilder.AppendLine("<param name=\"quality\" value=\"high\">");
                                strBuilder.AppendLine("<param name=\"SCALE\" value=\"exactfit\">");
                                strBuilder.AppendFormat("<embed src=\"{0}\" quality=\"high\" pluginspage=\"http://www.macromedia.com/go/getflashplayer\"", ResourcePath);
                                strBuilder.AppendLine("　type=\"application/x-shockwave-flash\" scale=\"exactfit\"></embed>");
                                strBuilder.AppendLine("</object>");
                                strBuilder.AppendLine("</div>");
                                if (litFlashPlayer != null)
                                {
                                    litFlashPlayer.Text = strBuilder.ToString();
                                }

                                break;
                            }
                        //2009-3-16 ：绑定Image
                        case AdvertisingType.Image:
                            {
                                String ResourcePath = ResolveUrl(SBConfiguration.Instance().AdvertisingResourcePath + advertising.ResourceURL);
                                if (ImageDisplay != null)
                                {
                                    ImageDisplay.ImageUrl = ResourcePath;
                                }

                                if (tbxRedirectURLImage != null)
                                {
                                    tbxRedirectURLImage.Text = advertising.ResourceRedirectURL;
                                }
                                break;
                            }
                        // Unknown types share the script branch, which sets the script text again.
                        default:
                        case AdvertisingType.Script:
                            {
                                script.Text = advertising.Script.ToString();
                                break;
                            }
                    }

                    try
                    {
                        // If the converted type matches no list item, setting SelectedValue throws
                        // and the catch selects index 0, the script type.
                        ddlAdvertisingType.SelectedValue = AdvertisingTypeConvert.ConvertValueToText(advertising.AdvertisingType);
                    }
                    catch
                    {
                        ddlAdvertisingType.SelectedIndex = 0;
                    }

                    // The startup script runs ChangeAdvertisingType once the page loads, so the
                    // inputs for the loaded type are shown. The same key is used in
                    // SaveButton_Click, so only one such script is registered per request.
                    if (!Page.IsPostBack)
                    {
                        String SetType;
                        SetType = String.Format("<script type='text/javascript'>ChangeAdvertisingType()</script>");
                        Page.ClientScript.RegisterStartupScript(this.GetType(), "SpaceBuilder_RegChangeAdvertisingType", SetType);
                    }
                }
            }
            else
            {
                // The add form hides both previews and requires the skin to provide ImageDisplay
                // and litFlashPlayer.
                ImageDisplay.Visible = false;
                litFlashPlayer.Visible = false;
                pageTitle.Text = "增加广告";
                saveButton.Text = "增加";
            }
        }

        /// <summary>
        /// Lazily loads the positions used by the ad in the query string, at most once per request,
        /// and reuses the list for every repeater row.
        /// </summary>
        ArrayList UsedAdvertisingPosition
        {
            get
            {
                if (usedAdvertisingPosition == null)
                {
                    usedAdvertisingPosition = AdvertisingPositions.GetAdvertisingPositionsByAdvertisingID(wlContext.GetIntFromQueryString("AdvertisingID", 0));
                }
                return usedAdvertisingPosition;
            }
        }

        void UsedAdvertisingPositionRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows carry a position; header, footer and separator rows are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                AdvertisingPosition advertisingPosition = e.Item.DataItem as AdvertisingPosition;
                if (advertisingPosition != null)
                {
                    CheckBox Selector = e.Item.FindControl("Selector") as CheckBox;
                    if (Selector != null)
                    {
                        // The checkbox carries the position code in its value attribute;
                        // SaveButton_Click reads it back with Convert.ToInt32 to build the
                        // mappings.
                        Selector.Attributes["value"] = advertisingPosition.PositionCode.ToString();
                        // The row is checked when any of the ad's positions has the same code; the
                        // loop stops at the first match.
                        for (int i = 0; i < UsedAdvertisingPosition.Count; i++)
                        {
                            if ((UsedAdvertisingPosition[i] as AdvertisingPosition).PositionCode == advertisingPosition.PositionCode)
                            {
                                Selector.Checked = true;
                                break;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Uploads the file for the chosen type and returns the name that UploadResource gives
        /// back. Script and any other type upload nothing and return an empty string.
        /// </summary>
        String SaveResourceFile(int advertisingID, int clubDomainID, AdvertisingType advertisingType)
        {
            String ResourceFileName = String.Empty;
            // The base name combines the given club ID and the ad ID; club 7 and ad 12 give
            // AD_club7_12. The ad must therefore already have its ID, so this runs after the
            // record is created.
            String adFileName = String.Format("AD_club{0}_{1}", clubDomainID, advertisingID);
            switch (advertisingType)
            {
                case AdvertisingType.Flash:
                    {
                        ResourceFileName = Advertisings.UploadResource(adFileName, FileUploadFlash);
                        break;
                    }
                case AdvertisingType.Image:
                    {
                        ResourceFileName = Advertisings.UploadResource(adFileName, FileUploadImage);
                        break;
                    }
            }
            return ResourceFileName;
        }

        /// <summary>
        /// Validates the chosen type against the uploaded file, saves the ad, stores any uploaded
        /// resource, then updates the position mappings and redirects to the list.
        /// </summary>
        protected void SaveButton_Click(object sender, EventArgs e)
        {
            //2009-3-16：资源类型必须与给出的文件名一致
            bool IsRight = true;
            // Script and unknown values need no file. Image and Flash need an uploaded file with a
            // matching extension on every save, including edits.
            switch (ddlAdvertisingType.SelectedValue)
            {
                default:
                case "Script":
                    IsRight = true;
                    break;
                case "Image":
                    IsRight = IsImage();
                    break;
                case "Flash":
                    IsRight = IsFlash();
                    break;
            }
            // On a mismatch nothing is saved. The error is shown, and the type script is
            // registered again so the fields for the chosen type reappear after the postback.
            if (!IsRight)
            {
                //上传文件类型不正确
                statusMessage.Text = "请选择正确的文件格式，进行上传。";
                statusMessage.MessageType = StatusMessageType.Error;
                statusMessage.Visible = true;
                String SetType;
                SetType = String.Format("<script type='text/javascript'>ChangeAdvertisingType()</script>");
                Page.ClientScript.RegisterStartupScript(this.GetType(), "SpaceBuilder_RegChangeAdvertisingType", SetType);
                return;
            }
            int advertisingID = wlContext.GetIntFromQueryString("AdvertisingID", 0);
            bool isSuccess = false;
            Advertising advertising = null;
            if (advertisingID == 0)
            {
                advertising = new Advertising();
            }
            else
            {
                // An existing ad is loaded first, so fields the form does not set, such as
                // ResourceURL when no new file is uploaded, keep their stored values.
                advertising = AdvertisingsManager.GetAdvertisings(AdvertisingOwnerType.Club).GetAdvertising(advertisingID, true, false);
            }

            advertising.AdvertisingName = advertisingName.Text;
            advertising.Description = description.Text;
            // Date read errors are swallowed, keeping the loaded value for an edit or the new
            // object's value for an add.
            try
            {
                advertising.EffectiveDateFrom = EffectiveDateFrom.SelectedDateTime;
            }
            catch
            { }
            try
            {
                advertising.EffectiveDateTo = EffectiveDateTo.SelectedDateTime;
            }
            catch
            { }

            if (String.IsNullOrEmpty(advertising.ResourceURL))
            {
                //避免保存为null
                advertising.ResourceURL = "";
            }

            switch (ddlAdvertisingType.SelectedValue)
            {
                case "Script":
                default:
                    advertising.Script = script.Text;
                    advertising.AdvertisingType = AdvertisingType.Script;
                    break;
                case "Image":
                    advertising.AdvertisingType = AdvertisingType.Image;
                    // Only Image takes a redirect URL from the form. Flash clears it, and Script
                    // leaves whatever was loaded.
                    advertising.ResourceRedirectURL = tbxRedirectURLImage.Text;
                    break;
                case "Flash":
                    advertising.AdvertisingType = AdvertisingType.Flash;
                    advertising.ResourceRedirectURL = String.Empty;
                    break;
            }

            // An update is judged by UpdateAdvertising's result. A create is judged only by the
            // object having a positive AdvertisingID after CreateAdvertising.
            if (advertisingID > 0)
            {
                advertising.AdvertisingID = advertisingID;
                isSuccess = AdvertisingsManager.GetAdvertisings(AdvertisingOwnerType.Club).UpdateAdvertising(advertising, CurrentClub.ClubID);
            }
            else
            {
                // A new ad is tied to the current club before creation.
                advertising.OwnerID = CurrentClub.ClubID;
                advertising.OwnerType = AdvertisingOwnerType.Club;
                AdvertisingsManager.GetAdvertisings(AdvertisingOwnerType.Club).CreateAdvertising(advertising);

                if (advertising.AdvertisingID > 0)
                {
                    isSuccess = true;
                }
            }
            //2009-3-16:上传资源文件
            String ResourceFileName = SaveResourceFile(advertising.AdvertisingID, CurrentClub.ClubID, advertising.AdvertisingType);
            // A non-empty name means a file was stored, and a second update saves its name as the
            // ResourceURL. Script ads never take this step.
            if (!String.IsNullOrEmpty(ResourceFileName))
            {
                advertising.ResourceURL = ResourceFileName;
                AdvertisingsManager.GetAdvertisings(AdvertisingOwnerType.Club).UpdateAdvertising(advertising, CurrentClub.ClubID);
            }

            // Mappings change only after a successful save. Every position row is sent with its
            // checked state, so unchecked positions are passed as false.
            if (isSuccess)
            {
                foreach (RepeaterItem item in usedAdvertisingPositionRepeater.Items)
                {
                    CheckBox Selector = item.FindControl("Selector") as CheckBox;
                    if (Selector != null)
                    {
                        AdvertisingsManager.GetAdvertisings(AdvertisingOwnerType.Club).CreateDeleteAdvertisingMapping(advertising.AdvertisingID, Convert.ToInt32(Selector.Attributes["value"]), Selector.Checked, CurrentClub.ClubID);
                    }
                }
            }

            // The redirect to the list runs whether or not the save succeeded, and the true
            // argument ends the response.
            Context.Response.Redirect(ClubUrls.Instance().ManageAdvertisings(CurrentClubDomainName), true);
        }

        /// <summary>
        /// The lower-cased upload name must end in one of the listed image extensions. A missing
        /// control or an empty name gives false.
        /// </summary>
        bool IsImage()
        {
            if (FileUploadImage != null)
            {
                String[] Exts = new String[] { ".jpg", ".jpeg", ".bmp", ".gif", ".png" };
                String FileName = FileUploadImage.FileName.ToLower();
                for (int i = 0; i < Exts.Length; i++)
                {
                    if (FileName.EndsWith(Exts[i]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Accepts only a non-empty upload name ending in .swf, compared in lower case.
        /// </summary>
        bool IsFlash()
        {
            if (FileUploadFlash != null)
            {
                if (!String.IsNullOrEmpty(FileUploadFlash.FileName))
                {
                    if (FileUploadFlash.FileName.ToLower().EndsWith(".swf"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
