/*
 * Club-owner form for adding or editing one friend link of a club, with an optional uploaded
 * image. On the first load BindData fills the category list and, when a LinkID query value is
 * given, loads that link into the form. SaveButton_Click reads the form, checks that image links
 * have an image, then creates or updates the link. After that it stores any uploaded image and
 * redirects to the link list. Authorize stacks the owner check on top of the assistant and secrecy
 * checks of the base classes.
 */
using System;


using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;

using SpaceBuilder.Controls;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Controls .BaseClasses ;

using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Clubs.Configuration ;

namespace SpaceBuilder.Clubs.Controls
{
    /// <summary>
    /// 编辑圈子友情链接
    /// </summary>
	public class EditClubLink : ClubAdminControl
	{
       /// <summary>
        /// 圈子管理授权,检查对管理链接权限
       /// </summary>
       /// <param name="club"></param>
       protected override void Authorize(Club club)
       {
           // The base checks run first, so a user must pass the secrecy and assistant rules and
           // also be the club owner.
           base.Authorize(club);

           if (!ClubMembers.IsClubOwner(SBContext.Current.User, club.ClubID))
               PermissionBase.RedirectOrExcpetion(SBExceptionType.AccessDenied);
       }

		#region OnInit

		override protected void OnInit(EventArgs e)
		{
			// Set before base.OnInit, so that a SkinName given in markup wins over the default.
			if( this.SkinName == null )
				SkinName = "Admin/Skin-EditClubLink.ascx" ;

            this.wlContext = SBContext.Current;

			base.OnInit( e );
		}

        #endregion

		#region OnLoad

		override protected void OnLoad(EventArgs e)
		{
			base.OnLoad( e );

			/* --------------------------------------------*
			 * 创建子控件，注意若非使用CreateChildControls
			 * 则必须使用EnsureChildControls方法来确保
			 * 子控件已经被创建
			 * -------------------------------------------*/
			EnsureChildControls();

			// Binding only on the first load keeps the user's input on postback. The title is set
			// on every load.
			if( !Page.IsPostBack )
				DataBind() ;

            // 设置面板标题
            SetPageTitle("友情链接");
		}
		#endregion

		#region WebCotnrol雏形代码

        /// <summary>
        /// DataBind is overridden so that the control's own form filling runs right after the
        /// normal child binding.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();
            BindData();       
        }
		
		#endregion


		#region AttachChildControls(function)

        protected override void AttachChildControls()
        {
            
            //添加数据绑定事件
            pageTitle = this.FindControl("PageTitle") as Literal;
            this.statusMessage = this.FindControl("StatusMessage") as StatusMessage;
            tipArea = this.FindControl("TipArea") as HtmlContainerControl;
            createLinkCategory = this.FindControl("CreateLinkCategory") as HyperLink;

            formArea = this.FindControl("FormArea") as HtmlContainerControl;

            this.title = this.FindControl("title") as TextBox;
            linkTitle = this.FindControl("LinkTitle") as TextBox;
            linkHref = this.FindControl("LinkHref") as TextBox;
            linkType = this.FindControl("LinkType") as RadioButtonList;
            isEnabled = this.FindControl("IsEnabled") as CheckBox;
            sortorder = this.FindControl("SortOrder") as TextBox;
            ddlCategories = this.FindControl("DDLCategories") as DropDownList;
            // The category list gets its data source in this DataBinding handler, so each
            // ddlCategories.DataBind call reloads the club's categories.
            ddlCategories.DataBinding +=new EventHandler(DDLCategories_BindData);

            trsortorder = this.FindControl("TRSortOrder") as HtmlTableRow;

            linkImage = this.FindControl("LinkImage") as HtmlInputFile;
            uploadImage = this.FindControl("UploadImage") as Image;
            saveButton = this.FindControl("SaveButton") as Button;
            saveButton.Click += new EventHandler(SaveButton_Click);
        }

        #endregion

        private void BindData()
        {
            // Raises DDLCategories_BindData first, which sets the data source before the items are
            // built.
            ddlCategories.DataBind();//主要绑定分类

            // A link needs a category, so with none the form is hidden and a link to create
            // categories is shown instead.
            if (ddlCategories.Items.Count == 0)
            {
                //当分类不存在时，需要先创建分类
                formArea.Visible = false;
                tipArea.Visible = true;

                createLinkCategory.NavigateUrl = ClubUrls.Instance().EditClubLinkCategories(CurrentClubDomainName, 0);
            }

            // A positive LinkID puts the form in edit mode; 0 or a missing value means add mode.
            int linkID = wlContext.GetIntFromQueryString("LinkID", 0);
            if (linkID > 0)
            {
                pageTitle.Text = "修改友情链接";
                saveButton.Text = "修改";
                // The lookup also takes the club ID, and when it yields no link the edit form
                // stays empty.
                ClubLink link = ClubLinks.GetClubLinkByClubID(linkID,this.CurrentClub.ClubID);
                if (link != null)
                {
                    title.Text = link.Title;
                    linkHref.Text = link.LinkHref;
                    linkTitle.Text = link.LinkTitle;
                    
                    // The radio item values are the integer values of BaseLinkType, e.g. the Image
                    // member's number selects the image option.
                    ListItem i = linkType.Items.FindByValue(Convert.ToString((int)link.LinkType));
                    if (i != null)
                    {
                        linkType.ClearSelection();
                        i.Selected = true;
                    }
                    

                    if (link.IsEnabled)
                    {
                        isEnabled.Checked=true;
                    }
                    else
                    {
                        isEnabled.Checked = false;
                    }

                    // For image links the current image is previewed from LinkImagesPath plus the
                    // stored relative URL.
                    if (link.LinkType ==SpaceBuilder.Components.BaseLinkType.Image)
                    {
                        uploadImage.Visible = true;
                        uploadImage.ImageUrl =SpaceBuilder.Configuration.SBConfiguration.Instance().LinkImagesPath + link.ImageUrl;//显示当前图片
                    }

                    // Categories whose ID is not in the list leave the current selection
                    // unchanged.
                    ListItem li = ddlCategories.Items.FindByValue(Convert.ToString(link.CategoryID));
                    if (li != null)
                    {
                        ddlCategories.ClearSelection();
                        li.Selected = true;
                    }

                    sortorder.Text = Convert.ToString(link.SortOrder);//上传链接排序
                    // The sort order row appears only in edit mode; add mode hides it.
                    this.trsortorder.Visible = true;
                }
            }
            else
            {
                pageTitle.Text = "增加友情链接";
                saveButton.Text = "增加";
                this.trsortorder.Visible = false;
            }
        }



        protected void SaveButton_Click(Object sender, EventArgs e)
        {
            // True only when a new, non-empty image file was posted with the current request.
            bool isUploadImage = false;//是否上传了新图片

            int linkID = wlContext.GetIntFromQueryString("LinkID", 0);
            ClubLink clubLink = new ClubLink();
            clubLink.Title = title.Text;
            clubLink.LinkHref = linkHref.Text;
            clubLink.LinkTitle = linkTitle.Text;
            // The selected radio value is the integer form of BaseLinkType and is cast straight
            // back.
            clubLink.LinkType = (SpaceBuilder.Components.BaseLinkType)Convert.ToInt32(linkType.SelectedValue);
            clubLink.IsEnabled = isEnabled.Checked;
            clubLink.CategoryID = Convert.ToInt32(ddlCategories.SelectedValue);

            if (clubLink.LinkType == SpaceBuilder.Components.BaseLinkType.Image)
            {
                // A file is accepted only if it has content and its MIME type starts with "image",
                // compared case-insensitively, e.g. "Image/PNG" passes and "application/pdf" does
                // not.
                if (linkImage.PostedFile != null && linkImage.PostedFile.ContentLength > 0 && linkImage.PostedFile.ContentType.ToLower().StartsWith("image"))//表示已经选择图片
                {
                    isUploadImage = true;
                }
                else
                {
                    // Without a new file, an edit may keep the old image only if the stored link
                    // was already an image link. Switching another type to Image, or adding an
                    // image link, needs a file.
                    if (linkID > 0)//修改类型且图片上传
                    {
                        ClubLink oldlink = ClubLinks.GetClubLink(linkID);
                        if (oldlink.LinkType == SpaceBuilder.Components.BaseLinkType.Image)
                        {
                            //没有问题，因为修改时候允许有以前的ImageUrl
                        }
                        else
                        {
                            // The error is shown and the method returns before anything is saved.
                            this.statusMessage.Visible = true;
                            this.statusMessage.MessageType = StatusMessageType.Error;
                            this.statusMessage.Text = "您选择了图像链接，请上传正确的链接图片";
                            return;
                        }
                    }
                    else//增加图片类型且没有图片
                    {
                        this.statusMessage.Visible = true;
                        this.statusMessage.MessageType = StatusMessageType.Error;
                        this.statusMessage.Text = "您选择了图像链接，请上传正确的链接图片";
                        return;
                    }
                }
            }

            if (linkID > 0)
            {
                clubLink.LinkID = linkID;
                clubLink.SortOrder = Convert.ToInt32(sortorder.Text);
                // A new upload blanks the URL for now; otherwise the stored image URL is copied so
                // the update keeps it.
                if(isUploadImage)
                {
                    clubLink.ImageUrl = "";//上传后再赋值
                }
                else
                {
                    clubLink.ImageUrl = ClubLinks.GetClubLink(linkID).ImageUrl;//原始的图片也不会变
                }
                ClubLinks.UpdateClubLink(clubLink,this.CurrentClub.ClubID);//首先修改链接信息
             
            }
            else
            {
                // New links are bound to the current club and start without an image, because
                // their upload needs the saved link first.
                clubLink.ClubID = this.CurrentClub.ClubID;//所属圈子
                clubLink.SortOrder = Convert.ToInt32(sortorder.Text);
                clubLink.ImageUrl = "";//直接为空，因为有image肯定需要上传图片
                ClubLinks.CreateClubLink(clubLink);//首先增加链接信息
            }

            // The image is stored only after the link exists, keyed by clubLink.LinkID, and a
            // second update saves the returned relative path.
            if (isUploadImage)
            {
              string smallPicRelativeUrl = ClubLinks.UploadImage(clubLink.LinkID,linkImage.PostedFile.InputStream);
                clubLink.ImageUrl = smallPicRelativeUrl;
                ClubLinks.UpdateClubLink(clubLink,this.CurrentClub.ClubID);//修改链接信息
            }

            // Ending the response here means nothing after the save renders; the user lands on the
            // club's link management list.
            Context.Response.Redirect(ClubUrls.Instance().ManageClubLinks(CurrentClubDomainName), true);
        }


        protected void DDLCategories_BindData(Object sender, EventArgs e)
        {
            ddlCategories.DataTextField = "CategoryName";
            ddlCategories.DataValueField = "CategoryID";
            // Only categories of the current club are offered, shown by CategoryName with
            // CategoryID as the value.
            ddlCategories.DataSource = SpaceBuilder.Clubs.Components.ClubLinkCategories.GetClubLinkCategoriesByClubID(this.CurrentClub.ClubID);
        }


        #region 对象成员变量

        private SBContext wlContext;

        private Literal pageTitle;
        private Button saveButton;

        private HtmlContainerControl tipArea;
        private HyperLink createLinkCategory;

        private HtmlContainerControl formArea;

        private TextBox title;
        private TextBox linkTitle;
        private TextBox linkHref;
        private RadioButtonList linkType;
        private CheckBox isEnabled;
        private TextBox sortorder;
        private DropDownList ddlCategories;
        private HtmlInputFile linkImage;
        private HtmlTableRow trsortorder;
        private Image uploadImage;

        private StatusMessage statusMessage;
        #endregion
	}
}
