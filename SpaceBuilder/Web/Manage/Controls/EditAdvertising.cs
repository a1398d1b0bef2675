/*
 * Adds or edits a site-wide advertisement from the admin area; a missing or zero AdvertisingID
 * query value means a new ad. On the first request BindData lists every site advertising position
 * with a checkbox, ticking those already linked to the ad. For an existing ad it also fills the
 * form and previews the stored image or Flash file. On save the file type is checked and the ad is
 * created or updated. Any uploaded file is then stored under a name built from the ad's ID and
 * written back with a second update. Finally the position checkboxes become mapping calls and the
 * browser returns to the advertising list.
 */
using System;
using System.Text;
using System.Collections;

using System.Web.UI;
using System.Web.UI.WebControls;

using SpaceBuilder.Controls.Utils;
using TunyNet.Web.UI;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Controls;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class EditAdvertising : ManageBaseControl
    {
        /// <summary>
        /// Cache behind UsedAdvertisingPosition, filled on first read, so the per-row repeater
        /// handler looks up this ad's positions only once per request.
        /// </summary>
        ArrayList usedAdvertisingPosition = null;
        SpaceBuilder.Components.SBContext wlContext;

        Literal pageTitle;
        StatusMessage statusMessage;
        TextBox advertisingName;
        TextBox script;
        TextBox description;

        Repeater usedAdvertisingPositionRepeater;
        Button saveButton;
        Button cancelButton;

        DropDownList ddlAdvertisingType;

        Image ImageDisplay;

        FileUpload FileUploadImage;
        FileUpload FileUploadFlash;
        Literal litFlashPlayer;

        DatePickerCalendar EffectiveDateFrom;
        DatePickerCalendar EffectiveDateTo;

        TextBox tbxRedirectURLImage;

        /// <summary>
        /// The base checks run first; beyond them, only administrators may use this page.
        /// </summary>
        protected override void Authorize()
        {
            base.Authorize();

            if (!SpaceBuilder.Components.SBContext.Current.User.IsAdministrator)
                PermissionBase.RedirectOrExcpetion(Components.SBExceptionType.ManagementAccessDenied);
        }

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
                this.SkinName = "Others/Skin-EditAdvertising.ascx";

            wlContext = SpaceBuilder.Components.SBContext.Current;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Form fields are filled only on the first request, so on postback they keep what the
            // user entered.
            if (!Page.IsPostBack)
            {
                DataBind();

            }


        }

        public override void DataBind()
        {
            base.DataBind();
            BindData();
        }

        protected override void AttachChildControls()
        {
            pageTitle = this.FindControl("PageTitle") as Literal; ;
            // Starts with the "add" title; BindData replaces it with the edit title when an
            // existing ad is found.
            pageTitle.Text = "增加广告";

            statusMessage = this.FindControl("StatusMessage") as StatusMessage;
            advertisingName = this.FindControl("AdvertisingName") as TextBox;
            script = this.FindControl("Script") as TextBox;
            description = this.FindControl("Description") as TextBox;

            usedAdvertisingPositionRepeater = this.FindControl("UsedAdvertisingPositionRepeater") as Repeater;

            // Hooked up before BindData binds the repeater, so each row's checkbox and icons are
            // set during binding.
            usedAdvertisingPositionRepeater.ItemDataBound += new RepeaterItemEventHandler(UsedAdvertisingPositionRepeater_ItemDataBound);

            ddlAdvertisingType = this.FindControl("ddlAdvertisingType") as DropDownList;
            if (ddlAdvertisingType != null)
            {
                ListItem ScriptListItem = new ListItem("脚本", "Script");
                ddlAdvertisingType.Items.Add(ScriptListItem);
                ListItem ImageListItem = new ListItem("图片", "Image");
                ddlAdvertisingType.Items.Add(ImageListItem);
                ListItem FlashListItem = new ListItem("Flash", "Flash");
                ddlAdvertisingType.Items.Add(FlashListItem);
                // The client function shows the inputs for the chosen type. The option values
                // "Script", "Image" and "Flash" are the strings SaveButton_Click switches on.
                ddlAdvertisingType.Attributes["onChange"] = string.Format("javascript:ChangeAdvertisingType()");
            }
            EffectiveDateFrom = this.FindControl("EffectiveDateFrom") as DatePickerCalendar;

            EffectiveDateTo = this.FindControl("EffectiveDateTo") as DatePickerCalendar;
            if (EffectiveDateTo != null)
            {
                // A new ad ends 30 days from today by default; for an existing ad BindData
                // overwrites this with the stored end date.
                EffectiveDateTo.SelectedDateTime = System.DateTime.Today.AddDays(30);
            }

            litFlashPlayer = this.FindControl("litFlashPlayer") as Literal;


            ImageDisplay = this.FindControl("ImageDisplay") as Image;

            FileUploadImage = this.FindControl("FileUploadImage") as FileUpload;

            FileUploadFlash = this.FindControl("FileUploadFlash") as FileUpload;

            tbxRedirectURLImage = this.FindControl("tbxRedirectURLImage") as TextBox;

            saveButton = this.FindControl("SaveButton") as Button;
            cancelButton = this.FindControl("CancelButton") as Button;
            saveButton.Click += new System.EventHandler(this.SaveButton_Click);
            cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
        }

        private void BindData()
        {
            int advertisingID = wlContext.GetIntFromQueryString("AdvertisingID", 0);

            // Every site advertising position is listed, not only the ones this ad uses; whether a
            // row is ticked is decided in the row handler from UsedAdvertisingPosition.
            usedAdvertisingPositionRepeater.DataSource = Components.AdvertisingPositions.GetAdvertisingPositionsByOwnerType(Components.AdvertisingOwnerType.SiteAd);
            usedAdvertisingPositionRepeater.DataBind();

            if (advertisingID > 0)
            {
                // The ad is looked up with the current user's ID as owner. If nothing comes back,
                // the form stays in add mode even though an ID was given.
                Components.Advertising advertisingInfo = Components.AdvertisingsManager.GetAdvertisings(Components.AdvertisingOwnerType.SiteAd).GetAdvertisingByOwner(advertisingID, wlContext.UserID);

                if (advertisingInfo != null)
                {
                    pageTitle.Text = "修改广告";
                    saveButton.Text = "修 改";


                    advertisingName.Text = advertisingInfo.AdvertisingName;

                    description.Text = advertisingInfo.Description;

                    // A failure to assign a stored date is swallowed, leaving the picker's current
                    // value (for the end date, the 30-day default).
                    try
                    {
                        EffectiveDateFrom.SelectedDateTime = advertisingInfo.EffectiveDateFrom;
                    }
                    catch
                    { }

                    try
                    {
                        EffectiveDateTo.SelectedDateTime = advertisingInfo.EffectiveDateTo;
                    }
                    catch
                    { }

                    switch (advertisingInfo.AdvertisingType)
                    {
                        case Components.AdvertisingType.Flash:
                            // Stored resource paths are relative to the configured advertising
                            // resource folder, so the two are joined before the URL is resolved.
                            string strFlashUrl = ResolveUrl(Configuration.SBConfiguration.Instance().AdvertisingResourcePath + advertisingInfo.ResourceURL);
                            StringBuilder strBFlash = new StringBuilder();
                            // Builds an object tag with an embed fallback, so the stored Flash
                            // file plays as a preview stretched with exactfit.
                            strBFlash.AppendLine("<div align=\"center\">");
                            strBFlash.AppendLine("<object classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" codebase=\"http://download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=6,0,29,0\" >");
                            strBFlash.AppendFormat(" <param name=\"movie\" value=\"{0}\">", strFlashUrl);
                            strBFlash.AppendLine();
                            strBFlash.AppendLine("<param name=\"quality\" value=\"high\">");
                            strBFlash.AppendLine("<param name=\"SCALE\" value=\"exactfit\">");

                            strBFlash.AppendFormat("<embed src=\"{0}\" quality=\"high\" pluginspage=\"http://www.macromedia.com/go/getflashplayer\"", strFlashUrl);

                            strBFlash.AppendLine("　type=\"application/x-shockwave-flash\" scale=\"exactfit\"></embed>");
                            strBFlash.AppendLine("</object>");
                            strBFlash.AppendLine("</div>");
                            if (litFlashPlayer != null)
                            {
                                litFlashPlayer.Text = strBFlash.ToString();
                            }
                            break;
                        case Components.AdvertisingType.Image:
                            string strImageUrl = ResolveUrl(Configuration.SBConfiguration.Instance().AdvertisingResourcePath + advertisingInfo.ResourceURL);

                            if (ImageDisplay != null)
                            {
                                ImageDisplay.ImageUrl = strImageUrl;
                            }

                            if (tbxRedirectURLImage != null)
                            {
                                tbxRedirectURLImage.Text = advertisingInfo.ResourceRedirectURL;
                            }
                            break;
                        default:
                            // Script ads, and any type not handled above, show the stored script
                            // text.
                            script.Text = advertisingInfo.Script.ToString();
                            break;
                    }

                    try
                    {
                        // If the converted type text matches no option, the list falls back to its
                        // first entry, Script.
                        ddlAdvertisingType.SelectedValue = Components.AdvertisingTypeConvert.ConvertValueToText(advertisingInfo.AdvertisingType);
                    }
                    catch
                    {
                        ddlAdvertisingType.SelectedIndex = 0;
                    }
                    if (!Page.IsPostBack)
                    {
                        // Runs the client type switch after the page loads, so the visible inputs
                        // match the type just selected on the server.
                        string script = string.Format("<script type='text/javascript'>ChangeAdvertisingType()</script>");
                        Page.ClientScript.RegisterStartupScript(this.GetType(), "SpaceBuilder_RegChangeAdvertisingType", script);
                    }
                }
            }
            else
            {
                // With no ID there is nothing to preview, so both preview elements are hidden.
                ImageDisplay.Visible = false;
                litFlashPlayer.Visible = false;
            }
        }

        private ArrayList UsedAdvertisingPosition
        {
            get
            {
                if (usedAdvertisingPosition == null)
                {
                    // Looked up with the same AdvertisingID query value the page was opened with.
                    usedAdvertisingPosition = Components.AdvertisingPositions.GetAdvertisingPositionsByAdvertisingID(wlContext.GetIntFromQueryString("AdvertisingID", 0));
                }
                return usedAdvertisingPosition;
            }
        }

        private void UsedAdvertisingPositionRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Components.AdvertisingPosition advertisingPosition = e.Item.DataItem as Components.AdvertisingPosition;
                if (advertisingPosition != null)
                {
                    CheckBox selector = e.Item.FindControl("Selector") as CheckBox;

                    if (selector != null)
                    {
                        // The position code is carried in the checkbox's value attribute;
                        // SaveButton_Click reads it back to build the mappings.
                        selector.Attributes["value"] = advertisingPosition.PositionCode.ToString();
                        // Scans the used positions for a matching PositionCode. For example, if
                        // the used codes are 3 and 7, the row for code 7 is ticked on the second
                        // comparison.
                        for (int i = 0; i < UsedAdvertisingPosition.Count; i++)
                        {
                            if ((UsedAdvertisingPosition[i] as Components.AdvertisingPosition).PositionCode == advertisingPosition.PositionCode)
                            {
                                selector.Checked = true;
                                break;
                            }
                        }
                    }
                }

                // Three icons show whether the position accepts system, club and user ads, each as
                // a true or false icon with a matching tooltip.
                Image imageAllowSystem = e.Item.FindControl("AllowSystem") as Image;
                if (imageAllowSystem != null)
                {
                    if (advertisingPosition.IsAllowSystem)
                    {
                        imageAllowSystem.ImageUrl = "~/Utility/Icons/icon_true.gif";
                        imageAllowSystem.ToolTip = "允许";
                    }
                    else
                    {
                        imageAllowSystem.ImageUrl = "~/Utility/Icons/icon_false.gif";
                        imageAllowSystem.ToolTip = "不允许";
                    }
                }

                Image imageAllowClub = e.Item.FindControl("AllowClub") as Image;
                if (imageAllowClub != null)
                {
                    if (advertisingPosition.IsAllowClub)
                    {
                        imageAllowClub.ImageUrl = "~/Utility/Icons/icon_true.gif";
                        imageAllowClub.ToolTip = "允许";
                    }
                    else
                    {
                        imageAllowClub.ImageUrl = "~/Utility/Icons/icon_false.gif";
                        imageAllowClub.ToolTip = "不允许";
                    }
                }

                Image imageAllowUser = e.Item.FindControl("AllowUser") as Image;
                if (imageAllowUser != null)
                {
                    if (advertisingPosition.IsAllowUser)
                    {
                        imageAllowUser.ImageUrl = "~/Utility/Icons/icon_true.gif";
                        imageAllowUser.ToolTip = "允许";
                    }
                    else
                    {
                        imageAllowUser.ImageUrl = "~/Utility/Icons/icon_false.gif";
                        imageAllowUser.ToolTip = "不允许";
                    }
                }
            }
        }
        /// <summary>
        /// Stores an uploaded file for an Image or Flash ad under a name made from the ad's ID (ID
        /// 12 gives "AD_site_12") and returns the stored path. For Script it returns an empty
        /// string, which the caller treats as nothing to save.
        /// </summary>
        private string SaveResourceFile(int advertisingID, Components.AdvertisingType advertisingType)
        {
            string strResourcePath = string.Empty;
            switch (advertisingType)
            {
                case Components.AdvertisingType.Flash:
                    strResourcePath = Components.Advertisings.UploadResource("AD_site_" + advertisingID.ToString(), FileUploadFlash);
                    break;
                case Components.AdvertisingType.Image:
                    strResourcePath = Components.Advertisings.UploadResource("AD_site_" + advertisingID.ToString(), FileUploadImage);
                    break;
            }

            return strResourcePath;
        }

        protected void SaveButton_Click(object sender, EventArgs e)
        {
            bool isValidFile = true;
            // Script ads need no file, so only Image and Flash are checked.
            switch (ddlAdvertisingType.SelectedValue)
            {
                case "Script":
                    break;
                case "Image":
                    // Image and Flash saves require a file with a matching extension, except
                    // edits with no new upload, which keep the old file.
                    isValidFile = IsImage() || (wlContext.GetIntFromQueryString("AdvertisingID", 0) > 0 && (FileUploadImage == null || !FileUploadImage.HasFile));
                    break;
                case "Flash":
                    isValidFile = IsFlash() || (wlContext.GetIntFromQueryString("AdvertisingID", 0) > 0 && (FileUploadFlash == null || !FileUploadFlash.HasFile));
                    break;
                default:
                    break;

            }

            if (!isValidFile)
            {
                // On a bad file the form is shown again with an error, and the client type switch
                // is re-run so the matching inputs stay visible.
                statusMessage.Text = "请选择正确的文件格式，进行上传。";
                statusMessage.MessageType = StatusMessageType.Error;
                statusMessage.Visible = true;
                string script = string.Format("<script type='text/javascript'>ChangeAdvertisingType()</script>");
                Page.ClientScript.RegisterStartupScript(this.GetType(), "SpaceBuilder_RegChangeAdvertisingType", script);
                return;
            }

            int advertisingID = wlContext.GetIntFromQueryString("AdvertisingID", 0);
            Components.Advertising adInfo = null;
            if (advertisingID == 0)
            {
                adInfo = new Components.Advertising();
            }
            else
            {
                adInfo = Components.AdvertisingsManager.GetAdvertisings(Components.AdvertisingOwnerType.SiteAd).GetAdvertising(advertisingID, true, false);
            }
            adInfo.AdvertisingName = advertisingName.Text;
            adInfo.Description = description.Text;
            try
            {
                adInfo.EffectiveDateFrom = EffectiveDateFrom.SelectedDateTime;
            }
            catch
            { }
            try
            {
                adInfo.EffectiveDateTo = EffectiveDateTo.SelectedDateTime;
            }
            catch
            { }
            // A null path becomes an empty string, so a record without a file still stores a
            // string.
            if (string.IsNullOrEmpty(adInfo.ResourceURL))
            {
                adInfo.ResourceURL = "";
            }

            switch (ddlAdvertisingType.SelectedValue)
            {
                case "Script":
                    adInfo.Script = this.script.Text;
                    adInfo.AdvertisingType = Components.AdvertisingType.Script;
                    break;
                case "Image":
                    adInfo.AdvertisingType = Components.AdvertisingType.Image;
                    adInfo.ResourceRedirectURL = tbxRedirectURLImage.Text;
                    break;
                case "Flash":
                    adInfo.AdvertisingType = Components.AdvertisingType.Flash;
                    // Flash ads carry no click-through URL, so any earlier one is cleared.
                    adInfo.ResourceRedirectURL = string.Empty;
                    break;
                // Any unexpected value is saved as a Script ad.
                default:
                    adInfo.Script = this.script.Text;
                    adInfo.AdvertisingType = Components.AdvertisingType.Script;
                    break;
            }

            bool isSuccess = false;

            if (advertisingID > 0)
            {
                adInfo.AdvertisingID = advertisingID;
                isSuccess = Components.AdvertisingsManager.GetAdvertisings(Components.AdvertisingOwnerType.SiteAd).UpdateAdvertising(adInfo, wlContext.UserID);
            }
            else
            {
                adInfo.OwnerID = 0;
                adInfo.OwnerType = Components.AdvertisingOwnerType.SiteAd;
                // Creation counts as a success only if the ad has a positive ID afterwards.
                Components.AdvertisingsManager.GetAdvertisings(Components.AdvertisingOwnerType.SiteAd).CreateAdvertising(adInfo);
                if (adInfo.AdvertisingID > 0)
                {
                    isSuccess = true;
                }
            }

            // The file is stored after the save because its name needs the ad's ID, which a new ad
            // has only once it is created. A non-empty path is written back with a second update;
            // an empty result leaves the previous path in place.
            string strResourceURL = SaveResourceFile(adInfo.AdvertisingID, adInfo.AdvertisingType);
            if (!string.IsNullOrEmpty(strResourceURL))
            {
                adInfo.ResourceURL = strResourceURL;
                Components.AdvertisingsManager.GetAdvertisings(Components.AdvertisingOwnerType.SiteAd).UpdateAdvertising(adInfo, wlContext.UserID);
            }

            if (isSuccess)
            {
                // Makes one mapping call per listed position with its checked state, so unticked
                // positions are passed as false and ticked ones as true.
                foreach (RepeaterItem item in usedAdvertisingPositionRepeater.Items)
                {
                    CheckBox selector = item.FindControl("Selector") as CheckBox;
                    if (selector != null)
                        Components.AdvertisingsManager.GetAdvertisings(Components.AdvertisingOwnerType.SiteAd).CreateDeleteAdvertisingMapping(adInfo.AdvertisingID, Convert.ToInt32(selector.Attributes["value"]), selector.Checked, wlContext.UserID);
                }
            }
            // Returns to the advertising list whether or not the save succeeded.
            this.Context.Response.Redirect(SpaceBuilder.Components.ManagerUrls.Instance().ManageAdvertisings(), true);


        }

        /// <summary>
        /// Checks the extension without regard to case: "Banner.PNG" becomes "banner.png" and
        /// matches ".png". A missing control, or a name with none of the listed extensions, gives
        /// false.
        /// </summary>
        private bool IsImage()
        {
            if (FileUploadImage != null)
            {
                string[] arrImageType ={ ".jpg", ".jpeg", ".bmp", ".gif", ".png" };
                string filename = FileUploadImage.FileName.ToLower();
                for (int i = 0; i < arrImageType.Length; i++)
                {
                    if (filename.EndsWith(arrImageType[i]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// True only for a non-empty file name that ends in ".swf", in any letter case.
        /// </summary>
        private bool IsFlash()
        {
            if (FileUploadFlash != null)
            {
                if (!string.IsNullOrEmpty(FileUploadFlash.FileName))
                {
                    if (FileUploadFlash.FileName.ToLower().EndsWith(".swf"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Leaves for the advertising list without saving anything.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Context.Response.Redirect(SpaceBuilder.Components.ManagerUrls.Instance().ManageAdvertisings(), true);
        }
    }
}
