/*
 * Lets a signed-in user browse their own blog attachments, gallery pictures and files, pick one,
 * and hand ready-made HTML for it to the parent window. OnInit picks the skin, AttachChildControls
 * finds the skin controls and wires their events, and OnLoad loads the user's weblog, gallery and
 * file section, building the category tree only on the first request. Choosing a tree node shows
 * one area and binds its repeater. Each item's onclick passes a "tag:id" key to the client-side
 * ContentSelector object, whose startup script also gets the hidden field's client id; the select
 * postback reads that field, GetRenderHtml builds the markup, and a startup script calls the
 * parent window's callback with it.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SpaceBuilder.Components;
using SpaceBuilder.Blogs.Components;
using SpaceBuilder.Galleries.Components;
using SpaceBuilder.Files.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Galleries.Configuration;
using SpaceBuilder.Blogs.Configuration;
using SpaceBuilder.Files.Configuration;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Controls;
using SpaceBuilder.Files.Controls;
using TunyNet.Utils;
using TunyNet.Web.UI;
using TunyNet.Data.Utils;

namespace SpaceBuilder.Web.Controls
{
    /// <summary>
    /// 以类似内容选择器
    /// </summary>
    public class ContentSelector : SpaceBuilder.Controls.BaseClasses.TemplatedWebControl
    {
        #region 常量
        //分类键前缀
        const string BlogTag = "b";
        /// <summary>
        /// These one-letter tags prefix both tree node values ("g:all", "g:7") and item keys
        /// ("g:345"). The text before the colon picks the branch in both switch statements, so the
        /// tags must stay distinct and must not contain a colon.
        /// </summary>
        const string GalleryTag = "g";
        const string FileTag = "f";
        #endregion

        #region 字段
        /// <summary>
        /// Read again in OnInit. Its User decides whether the control is shown at all, and whose
        /// blog, gallery and files are loaded and linked.
        /// </summary>
        SBContext wlContext = SBContext.Current;
        /// <summary>
        /// These three are loaded in OnLoad on every request, postbacks included, so the tree,
        /// select and bind handlers that run after load can use them. They stay null for anonymous
        /// users, because OnLoad returns before loading them.
        /// </summary>
        Weblog currentBlog = null;
        Gallery currentGallery = null;
        FileSection currentFileGallery = null;
        #endregion

        #region 页面控件
        /// <summary>
        /// Filled from the skin by AttachChildControls. The "as" casts give null when the skin
        /// lacks a control or holds one of another type.
        /// </summary>
        TreeView categoryTreeView;
        HtmlContainerControl emptyArea;
        //相册区
        HtmlContainerControl galleryArea;
        Repeater picturesRepeater;
        DropDownList imageSizeDropDownList;
        DropDownList imageLinkDropDownList;
        HyperLink addPictureLink;
        //文件区
        HtmlContainerControl blogArea;
        Repeater blogAttachmentsRepeater;
        SpaceBuilder.Controls.Utils.ModalLink addBlogAttachment;
        HtmlContainerControl fileArea;
        Repeater filesRepeater;
        HyperLink addNewFileLink;
        /// <summary>
        /// Holds the picked item's key as "tag:id". Its client id is passed to the client script in
        /// OnPreRender, and SelectButton_Click reads its posted value.
        /// </summary>
        HiddenField currentSelectedItemKey;
        LinkButton selectButton;
        LinkButton cancelButton;
        #endregion
        #region OnInit
        protected override void OnInit(EventArgs e)
        {
            // With no SkinName the default selector skin path is used; otherwise SkinName itself
            // is taken as the skin file.
            if (this.SkinName == null)
                this.ExternalSkinFileName = "Utility/Skin-ContentSelector.ascx";
            else
                this.ExternalSkinFileName = this.SkinName;
            
            this.wlContext = SBContext.Current;
            
            base.OnInit(e);

        }
        #endregion
        #region AttachChildControls
        protected override void AttachChildControls()
        {
            // The tree, the three repeaters and both buttons have their events wired at once. If
            // the skin lacks any of them, the null reference throws here, so the skin must supply
            // them with exactly these IDs.
            this.categoryTreeView = this.FindControl("CategoryTreeView") as TreeView;
            this.categoryTreeView.SelectedNodeChanged += new EventHandler(CategoryTreeView_SelectedNodeChanged);

            this.emptyArea = this.FindControl("EmptyArea") as HtmlContainerControl;
            this.galleryArea = this.FindControl("GalleryArea") as HtmlContainerControl;
            this.picturesRepeater = this.FindControl("PicturesRepeater") as Repeater;
            this.picturesRepeater.ItemDataBound+=new RepeaterItemEventHandler(PicturesRepeater_ItemDataBound);
            this.imageSizeDropDownList = this.FindControl("ImageSizeDropDownList") as DropDownList;
            this.imageLinkDropDownList = this.FindControl("ImageLinkDropDownList") as DropDownList;
            this.addPictureLink = this.FindControl("AddPictureLink") as HyperLink;

            this.blogArea = this.FindControl("BlogArea") as HtmlContainerControl;
            this.blogAttachmentsRepeater = this.FindControl("BlogAttachmentsRepeater") as Repeater;
            this.blogAttachmentsRepeater.ItemDataBound += new RepeaterItemEventHandler(BlogAttachmentsRepeater_ItemDataBound);
            this.addBlogAttachment = this.FindControl("AddBlogAttachment") as SpaceBuilder.Controls.Utils.ModalLink;

            this.fileArea = this.FindControl("FileArea") as HtmlContainerControl;
            this.filesRepeater = this.FindControl("FilesRepeater") as Repeater;
            this.filesRepeater.ItemDataBound += new RepeaterItemEventHandler(FilesRepeater_ItemDataBound);
            this.addNewFileLink = this.FindControl("AddNewFileLink") as HyperLink;

            this.currentSelectedItemKey = this.FindControl("CurrentSelectedItemKey") as HiddenField;

            this.selectButton = this.FindControl("selectButton") as LinkButton;
            this.selectButton.Click += new EventHandler(SelectButton_Click);

            this.cancelButton = this.FindControl("cancelButton") as LinkButton;
            this.cancelButton.Click += new EventHandler(CancelButton_Click);
        }
        #endregion
        #region OnLoad
        protected override void OnLoad(EventArgs e)
        {
            // Base load runs first; the anonymous check comes after it.
            base.OnLoad(e);

            // Anonymous users get no selector. Hiding the control and returning skips the loading
            // below, so the three section fields stay null.
            if(this.wlContext.User.IsAnonymous)
            {
                this.Visible =false;
                return;
            }
            RefreshJavaScript.RegisterRefresh(this.Page);

            // The weblog, gallery and file section are all looked up by the current user's name.
            // BindTreeView and the bind methods dereference them directly, for example
            // currentGallery.PostCount.
            this.currentBlog = Weblogs.GetWeblog(this.wlContext.User.UserName);
            this.currentGallery = SpaceBuilder.Galleries.Components.Galleries.GetGallery(this.wlContext.User.UserName);
            this.currentFileGallery = FileSections.GetSection(this.wlContext.User.UserName);
            // Makes sure the skin's child controls exist, so categoryTreeView is set before
            // BindTreeView uses it.
            this.EnsureChildControls();


            // The tree is built only on the first request; on postbacks the TreeView keeps its
            // nodes and selection through view state.
            if (!this.Page.IsPostBack)
            {
                Header.AddTitle(string.Format("用户内容选择器{0}{1}", Globals.BrowserTitleSeparator, Globals.SiteName), this.Context);
                this.BindTreeView();
            }
        }
        #endregion

        //绑定树
        private void BindTreeView()
        {
            // Builds three root nodes. Blog is "b:all" with no children. Gallery is "g:all" with
            // one child "g:<CategoryID>" per gallery category. Files is "f:all" with one child
            // "f:<CategoryID>" per file category. Counts are written as HTML spans inside the node
            // text, and category names are cut with StringUtils.Trim to length 8. Clearing first
            // keeps a repeated call from adding the roots twice.
            this.categoryTreeView.Nodes.Clear();

            TreeNode blogNode = new TreeNode("博客附件", "b:all");
            this.categoryTreeView.Nodes.Add(blogNode);

            TreeNode galleryNode = new TreeNode("我的相册<span class='italic'>(" + this.currentGallery.PostCount + ")</span>", "g:all");
            List<PostCategory> galleryCategories = PostCategories.GetCategories(ApplicationType.Gallery, this.currentGallery.SectionID); // the galleries keep their categories under Gallery
            // Expanded, so the gallery categories can be clicked without opening the node first.
            galleryNode.Expanded = true;
            this.categoryTreeView.Nodes.Add(galleryNode);
            foreach (PostCategory category  in  galleryCategories)
            {
                galleryNode.ChildNodes.Add(new TreeNode(StringUtils.Trim(category.CategoryName, 8) + "<span class='italic'>(" + category.TotalThreads + ")</span>", "g:" + category.CategoryID));
            }

            TreeNode fileNode = new TreeNode("我的文件<span class='italic'>(" + this.currentFileGallery.TotalThreads + ")</span>", "f:all");
            fileNode.Expanded = true;
            this.categoryTreeView.Nodes.Add(fileNode);
            List<PostCategory> fileCategories = PostCategories.GetCategories(ApplicationType.FileManager, this.currentFileGallery.SectionID); // the file galleries keep their categories under FileManager
            foreach (PostCategory category in fileCategories)
            {
                fileNode.ChildNodes.Add(new TreeNode(StringUtils.Trim(category.CategoryName, 8) + "<span class='italic'>(" + category.TotalThreads + ")</span>", "f:" + category.CategoryID));
            }

        }

        #region 树节点改变
        /// <summary>
        /// The node value is split on ':'. For example, "g:7" shows the gallery area and calls
        /// BindPictures("7"); "f:all" shows the file area and calls BindFiles("all"); "b:all" shows
        /// the blog area, and the part after the colon is ignored. An unknown tag changes nothing.
        /// Each known branch shows exactly one area and hides the empty area and the other two.
        /// </summary>
        private void CategoryTreeView_SelectedNodeChanged(object sender, EventArgs e)
        {
            string selectedValue =this.categoryTreeView.SelectedValue;
             string[] array = selectedValue.Split(':');

             string tag = array[0];
             switch (tag)
             {
                 case GalleryTag:
                     //绑定相册
                     this.galleryArea.Visible = true;
                     this.blogArea.Visible = false;
                     this.emptyArea.Visible = false;
                     this.fileArea.Visible = false;
                     this.BindPictures(array[1]);
                     // Adds the size and link options the first time a gallery node is chosen.
                     // GetRenderHtml reads them later, on select.
                     this.BindPictureOptions();
                     break;
                 case BlogTag:
                     //绑定博客附件
                     this.blogArea.Visible = true;
                     this.galleryArea.Visible = false;
                     this.emptyArea.Visible = false;
                     this.fileArea.Visible = false;
                     this.BindBlogAttachments();
                     break;
                 case FileTag:
                     //绑定文件附件
                     this.fileArea.Visible = true;
                     this.blogArea.Visible = false;
                     this.galleryArea.Visible = false;
                     this.emptyArea.Visible = false;
                     this.BindFiles(array[1]);
                     break;
                 default:
                     break;
             }
        }
        #endregion

        #region BlogAttachment
        //绑定博客附件
        void BindBlogAttachments()
        {
            // The upload link points at the user's own blog. The attachments are every attachment
            // of the blog section, with no category filter.
            this.addBlogAttachment.Url = BlogUrls.Instance().UploadBlogAttachment(this.currentBlog.ApplicationKey);
            List<PostAttachment> attachments = PostAttachments.GetPostAttachtmentMetaDatasBySectionID(currentBlog.SectionID,ApplicationType.Weblog);
            this.blogAttachmentsRepeater.DataSource = attachments;
            this.blogAttachmentsRepeater.DataBind();
        }
        void BlogAttachmentsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no data item, so only item and alternating
            // rows are filled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                PostAttachment attachment = e.Item.DataItem as PostAttachment;
                if (attachment != null)
                {
                    HtmlContainerControl contentItemBlock = e.Item.FindControl("ContentItemBlock") as HtmlContainerControl;
                    if (contentItemBlock != null)
                    {
                        // The onclick calls the object the OnPreRender startup script stores under
                        // the control's ClientID. For example, ClientID "sel" and attachment 42
                        // give "window.sel.SelectItem(this,'b:42');".
                        contentItemBlock.Attributes["onclick"] = string.Format("window.{0}.SelectItem(this,'{1}');", this.ClientID, BlogTag + ":" + attachment.AttachmentID);
                    }
                    Literal fileName = e.Item.FindControl("FileName") as Literal;
                    if(fileName!=null)
                        fileName.Text = StringUtils.Trim(attachment.FriendlyFileName,6);
                    Literal previewHtml = e.Item.FindControl("PreviewHtml") as Literal;
                    if (previewHtml != null)
                            previewHtml.Text = WeblogConfiguration.Instance().AttachmentSettings.PreviewHTML(attachment, this.currentBlog.ApplicationKey);

                   
                }
            }        
        }
        #endregion

        #region Picture
        //绑定图片
        void BindPictures(string selectedValue)
        {
            // Links to the upload page of the user's own gallery.
            this.addPictureLink.NavigateUrl = GalleryUrls.Instance().Admin_UploadPictures(this.currentGallery.ApplicationKey);

            // Asks for approved pictures in the user's gallery, with IgnorePaging set and a page
            // size of 999.
            GalleryThreadQuery q = new GalleryThreadQuery();
            q.SectionID = this.currentGallery.SectionID;
            q.OnlyApproved = true;
            q.PageSize = 999;
            q.IgnorePaging = true;
          
            // "all" means no category filter. Any other value is a category id and must be
            // numeric, because int.Parse throws otherwise; for example "7" from node "g:7" sets
            // CategoryID 7.
            if (this.categoryTreeView.SelectedNode !=null && !selectedValue.Equals("all", StringComparison.CurrentCultureIgnoreCase))
            {
                q.CategoryID = int.Parse(selectedValue);
            }
            PagingDataSet<Picture> pictures = Pictures.GetPictures(q);

            // Only the Records list of the returned set is bound.
            this.picturesRepeater.DataSource =  pictures.Records;
            this.picturesRepeater.DataBind();
        }
        void PicturesRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Picture picture = e.Item.DataItem as Picture;
                if (picture != null)
                {
                    //绑定图片
                    HtmlContainerControl contentItemBlock = e.Item.FindControl("ContentItemBlock") as HtmlContainerControl;
                    if (contentItemBlock != null)
                    {
                        // The picture key uses the picture's PostID, for example "g:345", and
                        // SelectButton_Click later maps it to ApplicationType.Picture.
                        contentItemBlock.Attributes["onclick"] = string.Format("window.{0}.SelectItem(this,'{1}');", this.ClientID, GalleryTag + ":" + picture.PostID);
                    }

                    Literal pictureName = e.Item.FindControl("PictureName") as Literal;
                    if (pictureName != null)
                        pictureName.Text = StringUtils.Trim(picture.Subject, 6);
                    // The item template must contain a GalleryImage named ThumbImage; it is used
                    // without a null check, then given the picture and data-bound.
                    GalleryImage thumb = e.Item.FindControl("ThumbImage") as GalleryImage;
                    thumb.PostID = picture.PostID;
                    thumb.Picture = picture;
                    thumb.DataBind();                    
                }
            }
        }

        void BindPictureOptions()
        {
            // Items are added only when the list is empty, so the items kept in view state and the
            // user's choice survive later gallery node changes. Each value is the integer form of
            // a GalleryImageType, which GetRenderHtml casts back. The labels show the configured
            // widths, and Details is preselected.
            if (this.imageSizeDropDownList.Items.Count == 0)
            {
                GalleryConfiguration settings = GalleryConfiguration.Instance();
                this.imageSizeDropDownList.Items.Add(new ListItem(string.Format("缩略图(尺寸:{0}px)", settings.ThumbnailX), ((int)GalleryImageType.Thumbnail).ToString()));

                this.imageSizeDropDownList.Items.Add(new ListItem(string.Format("小型图(尺寸:{0}px)", settings.SecondaryThumbnailX), ((int)GalleryImageType.SecondaryThumbnail).ToString()));

                ListItem middleItem = new ListItem(string.Format("中型图(尺寸:{0}px)", settings.PictureDetailsX), ((int)GalleryImageType.Details).ToString());
                this.imageSizeDropDownList.Items.Add(middleItem);
                middleItem.Selected = true;
                this.imageSizeDropDownList.Items.Add(new ListItem(string.Format("大型图(尺寸:{0}px)", settings.LargeX), ((int)GalleryImageType.Large).ToString()));
            }

            // Values are integer forms of ImageLinkType and are parsed back the same way. The
            // first item, Nothing, means the image is not wrapped in a link.
            if (this.imageLinkDropDownList.Items.Count == 0)
            {
                this.imageLinkDropDownList.Items.Add(new ListItem("不链接", ((int)ImageLinkType.Nothing).ToString()));
                this.imageLinkDropDownList.Items.Add(new ListItem("图片详细显示", ((int)ImageLinkType.Details).ToString()));
                this.imageLinkDropDownList.Items.Add(new ListItem("原始图", ((int)ImageLinkType.Original).ToString()));                
            }
        }
        #endregion

        #region Filse
        //绑定文件
        void BindFiles(string selectedValue)
        {
            // Mirrors BindPictures for the user's file section. The add link opens the file
            // creation page, and the same "all" or numeric category rule applies.
            this.addNewFileLink.NavigateUrl = FileUrls.Instance().CreateFile(this.currentFileGallery.ApplicationKey);

            FileThreadQuery q = new FileThreadQuery();
            q.SectionID = this.currentFileGallery.SectionID;
            q.OnlyApproved = true;
            q.PageSize = 999;
            q.IgnorePaging = true;

            if (this.categoryTreeView.SelectedNode != null && !selectedValue.Equals("all", StringComparison.CurrentCultureIgnoreCase))
            {
                q.CategoryID = int.Parse(selectedValue);
            }
            PagingDataSet<FileThread> threads = FilePosts.GetThreads(q);

            this.filesRepeater.DataSource = threads.Records;
            this.filesRepeater.DataBind();
        }
        void FilesRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                FileThread thread = e.Item.DataItem as FileThread;
                if (thread != null)
                {
                    HtmlContainerControl contentItemBlock = e.Item.FindControl("ContentItemBlock") as HtmlContainerControl;
                    if (contentItemBlock != null)
                    {
                        // The file key uses the thread PostID, for example "f:88", and
                        // SelectButton_Click later maps it to ApplicationType.File.
                        contentItemBlock.Attributes["onclick"] = string.Format("window.{0}.SelectItem(this,'{1}');", this.ClientID, FileTag + ":" + thread.PostID);
                    }

                    Literal fileName = e.Item.FindControl("FileName") as Literal;
                    if (fileName != null)
                        fileName.Text = StringUtils.Trim(thread.Subject, 6);

                    // The template must contain a FileThumbnail named FileThumbnail. It is shown
                    // at 100px with its navigation link turned off, so a click only selects the
                    // item.
                    FileThumbnail thumbnail = e.Item.FindControl("FileThumbnail") as FileThumbnail;
                    thumbnail.Thread = thread;
                    thumbnail.ShowNavigateUrl = false;
                    thumbnail.ThumbnailSize = FileThumbnailSize.Size_100px;
                }
            }
        }
        #endregion

        #region OnPreRender
        protected override void OnPreRender(EventArgs e)
        {
            // The script file is an embedded web resource. It is included once per page, keyed by
            // the type's full name, so several selectors share one include.
            if (!this.Page.ClientScript.IsClientScriptBlockRegistered(this.GetType().FullName))
            {
                string html = string.Format("<script language=\"javascript\" type=\"text/javascript\" src=\"{0}\"></script>", this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "SpaceBuilder.Web.Controls.Utility.ContentSelector.js"));
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), this.GetType().FullName, html);
            }
            // One startup script per instance, keyed by ClientID. It creates a global variable
            // named after the ClientID, which the repeater onclick handlers call. It receives the
            // ClientID, four CSS class names for normal and selected items and names, and the
            // hidden field's client id. It is registered on every request, so the object also
            // exists after postbacks.
            if (!this.Page.ClientScript.IsStartupScriptRegistered(this.GetType(), this.ClientID))
            {
                string script = "<script type=\"text/javascript\">\n// <![CDATA[\nvar {0} = new ContentSelector('{0}','{1}','{2}','{3}','{4}','{5}');\n// ]]>\n</script>";

                script = string.Format(script, this.ClientID, "commonContentSelectorItem", "commonContentSelectorItemSelected", "commonContentSelectorItemName", "commonContentSelectorItemNameSelected", this.currentSelectedItemKey.ClientID);

                this.Page.ClientScript.RegisterStartupScript(this.GetType(), this.ClientID, script);
            }

            base.OnPreRender(e);
        }
        #endregion

        #region 以下是Modal窗口内容
        /// <summary>
        /// Does nothing unless the hidden field holds a value with a colon. The id part goes
        /// through int.Parse, so "g:345" becomes GetRenderHtml(345, ApplicationType.Picture).
        /// </summary>
        void SelectButton_Click(object sender, EventArgs e)
        {
            string renderHtml = null;
            string selectedObject =this.currentSelectedItemKey.Value;

            if (!ValueHelper.IsNullOrEmpty(selectedObject) && selectedObject.IndexOf(':')>-1)
            {
                string[] array = selectedObject.Split(':');

                string tag = array[0];
                switch (tag)
                {
                    case BlogTag:
                        renderHtml = this.GetRenderHtml(int.Parse(array[1]), ApplicationType.Weblog);
                        break;
                    case GalleryTag:
                        renderHtml = this.GetRenderHtml(int.Parse(array[1]), ApplicationType.Picture);
                        break;
                    case FileTag:
                        renderHtml = this.GetRenderHtml(int.Parse(array[1]), ApplicationType.File);
                        break;
                    default:
                        break;
                }
            }


            // The callback script is registered only when markup was produced, so an empty or
            // unknown selection leaves the page without it.
            if (!ValueHelper.IsNullOrEmpty(renderHtml))
            {
                string script = "<script type=\"text/javascript\">\n// <![CDATA[\n if (window.parent.ContentSelectorCallbackFunction) window.parent.ContentSelectorCallbackFunction('{0}'); \n// ]]>\n</script>";
                // The markup is placed in a single-quoted JavaScript string, so its single quotes
                // are escaped. Its double quotes already arrive as \" from GetRenderHtml. For
                // example, href=\"x\" inside '...' gives the parent href="x".
                script = string.Format(script, renderHtml.Replace("'", "\\'"));
                // The key appends a suffix to ClientID, so it does not collide with the
                // constructor script registered in OnPreRender under the bare ClientID.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), this.ClientID + "ContentSelectorCallbackFunction", script);
                // the page renders the script above, and the form that holds the selector closes it
            }
        }
        void CancelButton_Click(object sender, EventArgs e)
        {
            ModalHelper.ClosePage(this.Page);
        }

        //获取
        string GetRenderHtml(int postID, ApplicationType app)
        {
            // Returns null when app matches none of the three cases. For a blog attachment it
            // looks up metadata by attachment id; image attachments become an img inside a link to
            // the download URL, and other attachments become a text link. For a picture it builds
            // an img of the chosen size, optionally wrapped in a link. For a file it checks the
            // MIME type of the file name: image types link and show the download URL, and other
            // files link to the file view page.
            string imageHtml = null;
            string outPut = null;
            switch (app)
            {
                case ApplicationType.Weblog:
                    //查找博客附件
                    PostAttachmentMetaData attachment = PostAttachments.GetPostAttachtmentMetaData(postID, ApplicationType.Weblog);
                    // Both forms use the same download URL; the file name is encoded with
                    // EncodeText, so it can sit in the alt attribute or the link text.
                    if(attachment.IsImage)
                        outPut = string.Format("<a href=\\\"{0}\\\" target=\\\"_blank\\\"><img src=\\\"{0}\\\" border=\\\"0\\\" alt=\\\"{1}\\\" /></a>", BlogUrls.Instance().DownloadPostAttachment(this.currentBlog.ApplicationKey, attachment.AttachmentID), EncodeText(attachment.FriendlyFileName));
                    else
                        outPut = string.Format("<a href=\\\"{0}\\\" target=\\\"_blank\\\">{1}</a>", BlogUrls.Instance().DownloadPostAttachment(this.currentBlog.ApplicationKey, attachment.AttachmentID), EncodeText(attachment.FriendlyFileName));
                    break;
                case ApplicationType.Picture:

                    GalleryImageType imageType = GalleryImageType.Details;
                    // With no chosen size, the Details size is used.
                    if (!string.IsNullOrEmpty(this.imageSizeDropDownList.SelectedValue))
                        imageType = (GalleryImageType)int.Parse(this.imageSizeDropDownList.SelectedValue);
                    GalleryConfiguration settings = GalleryConfiguration.Instance();
                    GalleryImageSettings imageSettings = null;
                    Picture currentPicture = Pictures.GetPicture(postID);
                    //按配置获取图片地址路径
                    switch (imageType)
                    {
                        case GalleryImageType.Details:
                            imageSettings = settings.GetPictureDetailsSettings();
                            // The Width and Height passed to PictureUrl are read from
                            // imageSettings after ImageHandling.GetMaintainedRatio has been given
                            // the picture and those settings.
                            ImageHandling.GetMaintainedRatio(currentPicture, imageSettings);
                            imageHtml = string.Format("<img src=\\\"{0}\\\" border=\\\"0\\\" />", GalleryUrls.Instance().PictureUrl(this.wlContext.User.UserName, postID, imageSettings.Width, imageSettings.Height));
                            break;
                        case GalleryImageType.Large:
                            imageSettings = settings.GetLargeSettings();
                            ImageHandling.GetMaintainedRatio(currentPicture, imageSettings);
                            imageHtml = string.Format("<img src=\\\"{0}\\\" border=\\\"0\\\" />", GalleryUrls.Instance().PictureUrl(this.wlContext.User.UserName, postID, imageSettings.Width, imageSettings.Height));
                            break;
                        // The two thumbnail sizes need no width or height and use their own fixed
                        // URLs.
                        case GalleryImageType.SecondaryThumbnail:
                            //永远正方形直接输出就可,有裁切
                            imageHtml = string.Format("<img src=\\\"{0}\\\" border=\\\"0\\\" />", GalleryUrls.Instance().SecondaryThumbnailURL(this.wlContext.User.UserName, postID));
                            break;
                        case GalleryImageType.Thumbnail:
                            //永远正方形直接输出就可,有裁切
                            imageHtml = string.Format("<img src=\\\"{0}\\\" border=\\\"0\\\" />", GalleryUrls.Instance().ThumbnailURL(this.wlContext.User.UserName, postID));
                            break;
                    }


                    // With no chosen link type, the image is not wrapped in a link.
                    ImageLinkType linkType = ImageLinkType.Nothing;
                    if (!string.IsNullOrEmpty(this.imageLinkDropDownList.SelectedValue))
                        linkType = (ImageLinkType)int.Parse(this.imageLinkDropDownList.SelectedValue);

                    // If imageHtml is still null because the size value matched no case, outPut
                    // becomes null and the select handler sends nothing.
                    if (!ValueHelper.IsNullOrEmpty(imageHtml) && linkType != ImageLinkType.Nothing)
                    {
                        if (linkType == ImageLinkType.Details)
                        {
                            outPut = string.Format("<a href=\\\"{0}\\\" target=\\\"_blank\\\">{1}</a>", GalleryUrls.Instance().ViewPicture(this.wlContext.User.UserName, postID), imageHtml);
                        }
                        else
                        {
                            // Any link type other than Nothing and Details, such as Original,
                            // links to PictureUrl without a size.
                            outPut = string.Format("<a href=\\\"{0}\\\" target=\\\"_blank\\\">{1}</a>", GalleryUrls.Instance().PictureUrl(this.wlContext.User.UserName, postID), imageHtml);
                        }
                    }
                    else
                    {
                        outPut = imageHtml;
                    }

                    break;
                case ApplicationType.File:
                    FileThread thread = FilePosts.GetThread(postID);
                    // MimeMap maps the file name to a MIME type; a name such as "photo.png" gives
                    // a type starting with "image", so the download URL is shown as an img.
                    if (MimeMap.GetMapping(thread.AttachmentFilename).StartsWith("image"))
                        outPut = string.Format("<a href=\\\"{0}\\\" target=\\\"_blank\\\"><img src=\\\"{0}\\\" border=\\\"0\\\" alt=\\\"{1}\\\" /></a>", FileUrls.Instance().Download(this.currentFileGallery, postID), EncodeText(thread.AttachmentFilename));
                    else
                        outPut = string.Format("<a href=\\\"{0}\\\" target=\\\"_blank\\\">{1}</a>", FileUrls.Instance().ViewFile(this.currentFileGallery.ApplicationKey, postID), EncodeText(thread.AttachmentFilename));
                    break;
            }

            return outPut;
        }

        //将纯文本编码为可嵌入HTML及脚本字符串的形式
        private static string EncodeText(string text)
        {
            // A null input comes back as null. Otherwise the text is HTML-encoded, and then single
            // quote, backslash, CR and LF become numeric character references, so the text cannot
            // end an HTML attribute or the single-quoted script string built in
            // SelectButton_Click. For example, "Tom & Jerry's.txt" becomes "Tom &amp;
            // Jerry&#39;s.txt".
            if (text == null)
                return text;
            return HttpUtility.HtmlEncode(text).Replace("'", "&#39;").Replace("\\", "&#92;").Replace("\r", "&#13;").Replace("\n", "&#10;");
        }
        #endregion
    }
}
