/*
 * Renders the admin list of forum groups, each one a Club, with a nested view of that group's
 * sections, and turns each row's link buttons into edit, add-section and delete commands.
 * AttachChildControls wires the repeater's ItemDataBound and ItemCommand handlers, and OnLoad then
 * binds the group list on the first request only. Each row stores its club ID as the command
 * argument of its buttons, and ItemCommand converts it back to an int to redirect or delete. One
 * section query runs per group while rows are bound.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using TunyNet.Utils;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using TunyNet.Common;
using SpaceBuilder.Clubs.Components;

namespace SpaceBuilder.Web.Manage.Controls
{
    /// <summary>
    /// Lists forum groups (clubs) with their sections and handles edit, add-section and delete
    /// commands per group.
    /// </summary>
    public class ManageForumSections : ForumBaseControl
    {
        /// <summary>
        /// Optional in the skin; BindData checks it for null before setting its link.
        /// </summary>
        private HyperLink addForumSection;
        private Repeater forumSectionRepeater;

        protected override void OnInit(EventArgs e)
        {
            if (this.SkinName == null)
            {
                // Fallback skin path, used only when markup sets no SkinName.
                this.SkinName = "Forums/Skin-ManageForumSections.ascx";
            }

            base.OnInit(e);
        }

        protected override void AttachChildControls()
        {
            addForumSection = this.FindControl("AddForumSection") as HyperLink;
            forumSectionRepeater = this.FindControl("ForumSectionRepeater") as Repeater;
            // The repeater is used without a null check, so a skin lacking ForumSectionRepeater
            // throws here.
            forumSectionRepeater.ItemDataBound += new RepeaterItemEventHandler(forumSectionRepeater_ItemDataBound);
            forumSectionRepeater.ItemCommand += new RepeaterCommandEventHandler(forumSectionRepeater_ItemCommand);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Makes sure AttachChildControls has run, so the repeater and its handlers exist
            // before binding.
            this.EnsureChildControls();

            if (!Page.IsPostBack)
            {
                // After a delete, ItemCommand calls BindData itself, since this branch is skipped
                // on postbacks.
                BindData();
            }
        }

        private void BindData()
        {
            this.SetPageTitle("版块管理");

            if (addForumSection != null)
            {
                addForumSection.NavigateUrl = ForumUrls.Instance().Manage_AddForumGroup();
            }

            // The group list is bound only when it is not null; a null result leaves the repeater
            // as it was.
            IList<Club> forumGroups = SpaceBuilder.Clubs.Components.Clubs.GetForumGroups(true, true);

            if (forumGroups != null)
            {
                forumSectionRepeater.DataSource = forumGroups;
                forumSectionRepeater.DataBind();
            }
        }

        private void forumSectionRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no data item, so only item rows are filled.
            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
            {
                // The cast holds because BindData binds only the Club list from GetForumGroups.
                Club forumGroup = (Club)e.Item.DataItem;

                if (forumGroup != null)
                {
                    Literal forumGroupName = e.Item.FindControl("ForumGroupName") as Literal;
                    if (forumGroupName != null)
                    {
                        forumGroupName.Text = forumGroup.ClubName;
                    }
                    Literal sortOrder = e.Item.FindControl("SortOrder") as Literal;
                    if (sortOrder != null)
                    {
                        sortOrder.Text = Convert.ToString(forumGroup.DisplayOrder);
                    }
                    LinkButton editButton = e.Item.FindControl("EditButton") as LinkButton;
                    if (editButton != null)
                    {
                        // The club ID travels as a string command argument and is parsed back with
                        // Convert.ToInt32 in ItemCommand.
                        editButton.CommandArgument = forumGroup.ClubID.ToString();
                    }

                    LinkButton addButton = e.Item.FindControl("AddButton") as LinkButton;
                    if (addButton != null)
                    {
                        addButton.CommandArgument = forumGroup.ClubID.ToString();
                        
                    }

                    // Fetches this group's sections for the nested list and for the delete
                    // confirmation count, including inactive ones.
                    ForumQuery query = new ForumQuery();
                    query.ClubID = forumGroup.ClubID;
                    query.ForumType = ForumType.Normal;
                    // The list is passed on as-is to ShowForumSections, so its indented
                    // organization and alias sort are what that control receives.
                    query.OrganizeOption = ForumsOrganizeOption.Indented;
                    query.SortBy = SortSectionsBy.AliasAESC;
                    query.ActiveStatus = ActiveStatus.All;

                    // Count is read below without a null check, so this relies on the call
                    // returning a list, possibly empty.
                    IList<Forum> fchildForumSectionss = SpaceBuilder.Forums.Components.Forums.GetForumsByClubID(query);

                    // The section block stays hidden when the group has no sections.
                    if (fchildForumSectionss.Count > 0)
                    {
                        HtmlGenericControl sectionShowBlock = e.Item.FindControl("SectionShowBlock") as HtmlGenericControl;
                        if (sectionShowBlock != null)
                        {
                            sectionShowBlock.Visible = true;
                        }

                        ShowForumSections showForumSections = e.Item.FindControl("ShowForumSections") as ShowForumSections;
                        if (showForumSections != null)
                        {
                            // The nested control gets the list already fetched here plus the group
                            // ID, so the sections are not queried twice.
                            showForumSections.ChildeForumSections = fchildForumSectionss;
                            showForumSections.ForumGroupID = forumGroup.ClubID;
                        }
                    }



                    LinkButton deleteButton = e.Item.FindControl("DeleteButton") as LinkButton;
                    if (deleteButton != null)
                    {
                        deleteButton.CommandArgument = forumGroup.ClubID.ToString();

                        // For a group with 3 sections the confirm text carries 3; with 0 the plain
                        // confirmation below is used.
                        if (fchildForumSectionss.Count > 0)
                        {

                            // The confirmation names how many sections will be deleted with the
                            // group; cancelling returns false and blocks the postback.
                            deleteButton.Attributes["onclick"] = string.Format("if(!confirm(\"此版块组下的{0}个版块及其子版块将同时删除，您还确认要删除此版块组吗？\")) return false;", fchildForumSectionss.Count);
                        }
                        else
                            deleteButton.Attributes["onclick"] = "if(!confirm(\"确认要删除此版块组吗？\")) return false;";

                    }



                }
            }
        }

        private void forumSectionRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Edit":

                    // The single-argument Redirect ends the response, so the break after it is not
                    // reached.
                    this.Context.Response.Redirect(ForumUrls.Instance().Manage_EditForumGroup(Convert.ToInt32(e.CommandArgument)));
                    break;
                case "Delete":
                    // Sections go first, then the group itself, and the list is rebound so the
                    // removed group disappears.
                    SpaceBuilder.Forums.Components.Forums.DeleteByClubID(Convert.ToInt32(e.CommandArgument));
                    SpaceBuilder.Clubs.Components.Clubs.DeleteClub(Convert.ToInt32(e.CommandArgument));
                    // Rebinding is required because OnLoad binds only on the first request, so the
                    // deleted group would otherwise stay listed.
                    BindData();
                    break;
                case "Add":

                    // Opens the add-section page preset to this group's ID.
                    this.Context.Response.Redirect(ForumUrls.Instance().Manage_AddForumSection(Convert.ToInt32(e.CommandArgument)));

                    break;
                // Any other command name is ignored.
                default:
                    break;
            }
        }
    }
}
