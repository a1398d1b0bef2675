/*
 * Lets a content administrator put one item (a blog, blog post, gallery, picture, file thread,
 * event, club or bookmark, chosen by the CommendType and ItemID query values) into commend
 * categories, and take it out of them. OnLoad reads the two query values into fields on every
 * request. On the first, non-postback request and after each delete, Bind lists the item's
 * existing commend records in a repeater and fills a dropdown with only the categories the item is
 * not yet in. The add button looks up the item by its type, builds a record from the item's author
 * and name, the chosen category and an optional sort order, saves it and closes the page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections;
using System.Collections.Generic;
using TunyNet.Data.Utils;

using SpaceBuilder.Controls;
using SpaceBuilder.Controls.BaseClasses;
using SpaceBuilder.Controls.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.Blogs.Components;
using SpaceBuilder.Bookmarks.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Clubs.Components;
using SpaceBuilder.Events.Components;
using SpaceBuilder.Files.Components;
using SpaceBuilder.Galleries.Components;

namespace SpaceBuilder.Web.Controls
{
    /// <summary>
    /// 推荐展示信息编辑器
    /// </summary>
    public class CommendedItemEditor :TemplatedWebControl
    {
        /// <summary>
        /// Reassigned in OnInit, before the permission check reads the current user from it.
        /// </summary>
        private SBContext sbContext=SBContext.Current;

        private StatusMessage statusMessage;
        
        /// <summary>
        /// Wraps the add form; Bind hides it when no category is left to choose.
        /// </summary>
        private HtmlContainerControl commendItemBlock;
        private DropDownList commendTypesDropDownList;
        private LinkButton commendButton;
        
        private Repeater commendedRepeater;
        /// <summary>
        /// Optional sort order text; a blank box leaves the new record's SortOrder at its default.
        /// </summary>
        private TextBox sortOrder;

        /// <summary>
        /// Defaults used when the query string omits these values or gives zero or less; an itemID
        /// still at -1 makes OnLoad skip Bind.
        /// </summary>
        private CommendType commendType = CommendType.BlogPost;
        private int itemID = -1;

        #region 重载函数
        /// <summary>
        /// Turns away anyone who is not a content administrator before any skin is loaded. It then
        /// uses SkinName if one is set, and otherwise the built-in commend editor skin.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            sbContext = SBContext.Current;

            //管理员方可访问
            if (!sbContext.User.IsContentAdministrator)
                PermissionBase.RedirectOrExcpetion(SpaceBuilder.Components.SBExceptionType.NoAdministratorPermission);

            //加载主题
            if (SkinName == null)
                ExternalSkinFileName = @"Utility/Skin-CommendedItemEditor.ascx";
            else ExternalSkinFileName = SkinName;

            base.OnInit(e);
        }

        /// <summary>
        /// Resolves skin controls by ID and wires the handlers. CommendButton and CommendedRepeater
        /// are dereferenced right here, and Bind and the click handler use StatusMessage,
        /// CommendItemBlock, CommendTypesDropDownList and SortOrder unchecked, so the skin must
        /// supply all of them.
        /// </summary>
        protected override void AttachChildControls()
        {
            statusMessage = this.FindControl("StatusMessage") as StatusMessage;

            commendItemBlock = this.FindControl("CommendItemBlock") as HtmlContainerControl; ;
            commendTypesDropDownList = this.FindControl("CommendTypesDropDownList") as DropDownList;
            commendButton = this.FindControl("CommendButton") as LinkButton;
            commendButton.Click += new EventHandler(CommendButton_Click);

            commendedRepeater = this.FindControl("CommendedRepeater") as Repeater;
            commendedRepeater.ItemDataBound += new RepeaterItemEventHandler(CommendedRepeater_ItemDataBound);
            commendedRepeater.ItemCommand += new RepeaterCommandEventHandler(CommendedRepeater_ItemCommand);

            sortOrder = this.FindControl("SortOrder") as TextBox;
        }

        /// <summary>
        /// Runs on every request, postbacks included. ASP.NET raises button and repeater events
        /// after Load, so commendType and itemID are already read from the query string when those
        /// handlers run.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.EnsureChildControls();
            Header.AddTitle("推荐信息",this.Context);

            // Only positive values replace the defaults: a missing or zero CommendType keeps
            // BlogPost, and a missing or zero ItemID leaves -1. A positive number is cast straight
            // to CommendType without checking that it names a member.
            if (sbContext.GetIntFromQueryString("CommendType", -1) > 0)
                commendType = (CommendType)sbContext.GetIntFromQueryString("CommendType", -1);
            if (sbContext.GetIntFromQueryString("ItemID", -1) > 0)
                itemID = sbContext.GetIntFromQueryString("ItemID", -1);

            // With no valid item there is nothing to list, so the early return leaves the repeater
            // and dropdown unbound.
            if (itemID < 0)
                return;

            // Bind clears and refills the dropdown, so running it on postback would reset the
            // selection before CommendButton_Click reads SelectedValue.
            if (!Page.IsPostBack)
                Bind();
        }
        #endregion

        /// <summary>
        /// Builds both halves of the page from one query. The repeater shows every existing record
        /// for this item, and the dropdown offers only the categories that none of those records
        /// use.
        /// </summary>
        private void Bind()
        {
            CommendedItemQuery query=new CommendedItemQuery ();
            query.CommendType=commendType;
            query.ItemID=itemID;
            // Requests all records at once, through IgnorePaging and a large PageSize, because the
            // category filter below compares against data.Records.
            query.PageSize=999;
            query.IgnorePaging=true;

            PagingDataSet<CommendedItem> data = CommendedItems.GetCommendedItems(query);

            commendedRepeater.DataSource = data.Records;
            commendedRepeater.DataBind();

            // Reset to the normal state on each call, since an earlier Bind may have hidden the
            // form.
            commendItemBlock.Visible = true;
            statusMessage.Visible = false;

            //Create CommendType Dropdowns
            IList<CommendedItemType> types = CommendedItems.GetCommendedItemTypes(commendType);
            // Cleared first so that a rebind after a delete does not append copies of the earlier
            // options.
            commendTypesDropDownList.Items.Clear();

            // Nested scan: a category is offered only if no existing record has its TypeID.
            // Example: with categories 1, 2 and 3 and a record already in 2, the options are 1 and
            // 3. Each option's value is the TypeID as text, which CommendButton_Click parses back.
            foreach (CommendedItemType type in types)
            {
                bool exist = false;

                foreach (CommendedItem item in data.Records)
                {
                    if (type.TypeID == item.TypeID)
                    {
                        exist = true; break;
                    }
                }

                if (!exist)
                    commendTypesDropDownList.Items.Add(new ListItem(type.TypeName, type.TypeID.ToString()));
            }

            // Either every category is already used or this type has none, so the form is hidden
            // and the skin's status message is shown instead.
            if (commendTypesDropDownList.Items.Count == 0)
            {
                commendItemBlock.Visible = false;
                statusMessage.Visible = true;
            }
        }

        #region 添加
        /// <summary>
        /// Builds one CommendedItem for the item named in the query string. Each case loads the
        /// item with its own lookup and copies the same commender fields plus a type-specific
        /// author and name. If the lookup returns null, the case shows a not-found message,
        /// disables the button and returns without saving.
        /// </summary>
        private void CommendButton_Click(object sender, EventArgs e)
        {
            CommendedItem item = new CommendedItem();

            switch (commendType)
            {
                case CommendType.Blog:
                    // For a blog, the owner is found by looking up the blog's ApplicationKey as a
                    // username; that user's display name and ID become the author.
                    Weblog wl1 = Weblogs.GetWeblog(itemID);

                    if (wl1 != null)
                    {
                        User user1 = Users.FindUserByUsername(wl1.ApplicationKey);

                        item.ApplicationKey = wl1.ApplicationKey;
                        item.Author = user1.DisplayName;
                        item.AuthorUserID = user1.UserID;
                        item.Commender = sbContext.User.DisplayName;
                        item.CommenderUserID = sbContext.User.UserID;
                        item.CommendType = commendType;
                        item.ItemID = itemID;
                        item.ItemName = wl1.SectionName;
                        // int.Parse turns the option value, the TypeID text that Bind stored, back
                        // into a number.
                        item.TypeID = int.Parse(commendTypesDropDownList.SelectedValue);

                        // Only a non-empty box sets SortOrder. Text that is not a whole number
                        // makes int.Parse throw, and a box holding only spaces does not count as
                        // empty.
                        if (sortOrder.Text != "")
                        {
                            item.SortOrder = int.Parse(sortOrder.Text);
                        }
                    }
                    else
                    {
                        statusMessage.Visible = true;
                        statusMessage.Text = "该博客不存在";
                        statusMessage.MessageType = StatusMessageType.Info;

                        // Disabling the button stops the form from being submitted again for an
                        // item that was not found.
                        commendButton.Enabled = false;
                        return;
                    }
                    break;
                case CommendType.BlogPost:
                    BlogThread thread = BlogPosts.GetThread(itemID, false);

                    if (thread != null)
                    {
                        // A post takes its ApplicationKey from its parent blog, while the author
                        // name and user ID come from the post itself.
                        item.ApplicationKey = thread.Weblog.ApplicationKey;
                        item.Author = thread.Author;
                        item.AuthorUserID = thread.UserID;
                        item.Commender = sbContext.User.DisplayName;
                        item.CommenderUserID = sbContext.User.UserID;
                        item.CommendType = commendType;
                        item.ItemID = itemID;
                        item.ItemName = thread.Subject;
                        item.TypeID = int.Parse(commendTypesDropDownList.SelectedValue);

                        if (sortOrder.Text != "")
                        {
                            item.SortOrder = int.Parse(sortOrder.Text);
                        }
                    }
                    else
                    {
                        statusMessage.Visible = true;
                        statusMessage.Text = "该博客不存在";
                        statusMessage.MessageType = StatusMessageType.Info;

                        commendButton.Enabled = false;
                        return;
                    }

                    break;
                case CommendType.Gallery:
                    Gallery gallery1 = SpaceBuilder.Galleries.Components.Galleries.GetGallery(itemID);

                    if (gallery1 != null)
                    {
                        // Same owner lookup as for blogs: the gallery's ApplicationKey is used as
                        // a username.
                        User user2 = Users.FindUserByUsername(gallery1.ApplicationKey);

                        item.ApplicationKey = gallery1.ApplicationKey;
                        item.Author = user2.DisplayName;
                        item.AuthorUserID = user2.UserID;
                        item.Commender = sbContext.User.DisplayName;
                        item.CommenderUserID = sbContext.User.UserID;
                        item.CommendType = commendType;
                        item.ItemID = itemID;
                        item.ItemName = gallery1.SectionName;
                        item.TypeID = int.Parse(commendTypesDropDownList.SelectedValue);

                        if (sortOrder.Text != "")
                        {
                            item.SortOrder = int.Parse(sortOrder.Text);
                        }
                    }
                    else
                    {
                        statusMessage.Visible = true;
                        statusMessage.Text = "该相册不存在";
                        statusMessage.MessageType = StatusMessageType.Info;

                        commendButton.Enabled = false;
                        return;
                    }

                    break;
                case CommendType.Picture:
                    Picture picture1 = Pictures.GetPicture (itemID);

                    if (picture1 != null)
                    {
                        // A picture takes its ApplicationKey from the gallery that holds it.
                        item.ApplicationKey = picture1.Gallery.ApplicationKey;
                        item.Author = picture1.Author;
                        item.AuthorUserID = picture1.UserID;
                        item.Commender = sbContext.User.DisplayName;
                        item.CommenderUserID = sbContext.User.UserID;
                        item.CommendType = commendType;
                        item.ItemID = itemID;
                        item.ItemName = picture1.Subject;
                        item.TypeID = int.Parse(commendTypesDropDownList.SelectedValue);

                        if (sortOrder.Text != "")
                        {
                            item.SortOrder = int.Parse(sortOrder.Text);
                        }
                    }
                    else
                    {
                        statusMessage.Visible = true;
                        statusMessage.Text = "该图片不存在";
                        statusMessage.MessageType = StatusMessageType.Info;

                        commendButton.Enabled = false;
                        return;
                    }
                    break;
                case CommendType.FileSection :
                    FileThread fileThread=FilePosts.GetThread (itemID);

                    if (fileThread != null)
                    {
                        // A file thread takes its ApplicationKey from its file section.
                        item.ApplicationKey = fileThread.FileSection.ApplicationKey;
                        item.Author = fileThread.Author;
                        item.AuthorUserID = fileThread.UserID;
                        item.Commender = sbContext.User.DisplayName;
                        item.CommenderUserID = sbContext.User.UserID;
                        item.CommendType = commendType;
                        item.ItemID = itemID;
                        item.ItemName = fileThread.Subject;
                        item.TypeID = int.Parse(commendTypesDropDownList.SelectedValue);

                        if (sortOrder.Text != "")
                        {
                            item.SortOrder = int.Parse(sortOrder.Text);
                        }
                    }
                    else
                    {
                        statusMessage.Visible = true;
                        statusMessage.Text = "该活动不存在";
                        statusMessage.MessageType = StatusMessageType.Info;

                        commendButton.Enabled = false;
                        return;
                    }
                    break;
                case CommendType.Event :
                    EventThread evt=SpaceBuilder.Events.Components.Events.GetEvent (itemID);

                    if (evt != null)
                    {
                        // Events, clubs and bookmarks store an empty ApplicationKey; an event's
                        // sponsor is recorded as its author.
                        item.ApplicationKey = "";
                        item.Author = evt.Sponsor;
                        item.AuthorUserID = evt.UserID;
                        item.Commender = sbContext.User.DisplayName;
                        item.CommenderUserID = sbContext.User.UserID;
                        item.CommendType = commendType;
                        item.ItemID = itemID;
                        item.ItemName = evt.EventName;
                        item.TypeID = int.Parse(commendTypesDropDownList.SelectedValue);

                        if (sortOrder.Text != "")
                        {
                            item.SortOrder = int.Parse(sortOrder.Text);
                        }
                    }
                    else
                    {
                        statusMessage.Visible = true;
                        statusMessage.Text = "该活动不存在";
                        statusMessage.MessageType = StatusMessageType.Info;

                        commendButton.Enabled = false;
                        return;
                    }
                    break;
                case CommendType.Club :
                    Club club=SpaceBuilder.Clubs.Components.Clubs.GetClub (itemID);

                    if (club != null)
                    {
                        // No author is recorded for a club: the name is empty and the user ID is
                        // 0.
                        item.ApplicationKey = "";
                        item.Author = "";
                        item.AuthorUserID = 0;
                        item.Commender = sbContext.User.DisplayName;
                        item.CommenderUserID = sbContext.User.UserID;
                        item.CommendType = commendType;
                        item.ItemID = itemID;
                        item.ItemName = club.ClubName;
                        item.TypeID = int.Parse(commendTypesDropDownList.SelectedValue);

                        if (sortOrder.Text != "")
                        {
                            item.SortOrder = int.Parse(sortOrder.Text);
                        }
                    }
                    else
                    {
                        statusMessage.Visible = true;
                        statusMessage.Text = "该圈子不存在";
                        statusMessage.MessageType = StatusMessageType.Info;

                        commendButton.Enabled = false;
                        return;
                    }
                    break;
                case CommendType.Bookmark:
                    Bookmark bookmark1 = SpaceBuilder.Bookmarks.Components.Bookmarks.GetBookmark(itemID,false);

                    if (bookmark1 != null)
                    {
                        item.ApplicationKey = "";
                        item.Author = bookmark1.Author;
                        item.AuthorUserID = bookmark1.UserID;
                        item.Commender = sbContext.User.DisplayName;
                        item.CommenderUserID = sbContext.User.UserID;
                        item.CommendType = commendType;
                        item.ItemID = itemID;
                        item.ItemName = bookmark1.Title;
                        item.TypeID = int.Parse(commendTypesDropDownList.SelectedValue);

                        if (sortOrder.Text != "")
                        {
                            item.SortOrder = int.Parse(sortOrder.Text);
                        }
                    }
                    else
                    {
                        statusMessage.Visible = true;
                        statusMessage.Text = "该网摘不存在";
                        statusMessage.MessageType = StatusMessageType.Info;

                        commendButton.Enabled = false;
                        return;
                    }
                    break;
            }

            // Reached after a case has found its item. A CommendType that matches no case also
            // reaches here, carrying only the record's default values.
            CommendedItems.CreateCommendedItem(item);

            // Closes the page through ModalHelper instead of rebinding, so the list is not
            // refreshed in place after an add.
            TunyNet.Web.UI.ModalHelper.ClosePage(this.Page);
        }
        #endregion

         #region 列表遍历
        /// <summary>
        /// Fills each data row; the ItemType check skips header, footer and separator templates.
        /// </summary>
        private void CommendedRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                CommendedItem item = e.Item.DataItem as CommendedItem;

                if (item != null)
                {
                    Label type = e.Item.FindControl("TypeName") as Label;

                    if (type != null)
                        type.Text = item.TypeName;

                    ImageButton button = e.Item.FindControl("DeleteButton") as ImageButton;

                    if (button != null)
                    {
                        // The record's CommendID travels as the command argument so that
                        // CommendedRepeater_ItemCommand deletes the right record.
                        button.CommandArgument = item.CommendID.ToString();
                        button.ToolTip = "取消推荐";
                        // The browser-side confirm returns false when the user declines, which
                        // stops the button from posting back.
                        button.Attributes["onclick"] = "if (!confirm('确实要取消此信息推荐吗?')) return false;";
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Handles commands bubbled up from repeater rows; the skin's DeleteButton must carry the
        /// CommandName Delete for this branch to run.
        /// </summary>
        private void CommendedRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            if (e.CommandName == "Delete")
            {
                int CommendID = int.Parse(e.CommandArgument.ToString());

                CommendedItems.DeleteCommendedItem(CommendID);

                // Rebinding refreshes the list and puts the removed record's category back in the
                // dropdown; this is also the only rebind that happens on a postback.
                Bind();
            }
        }
    }
 }
