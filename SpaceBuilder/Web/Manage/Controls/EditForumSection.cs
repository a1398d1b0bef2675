/*
 * Shows an admin form that edits an existing forum section or adds a new one, then saves it and
 * returns to the section list. OnLoad reads three query-string IDs on every request. On the first
 * request BindData uses those IDs to pick a mode: it fills the form from the stored forum, or
 * fills in defaults for a new sub-section or group-level section. The save click runs after OnLoad
 * on a postback and reads the same IDs. From them it builds or updates a Forum, calls Update or
 * Create, and redirects to the section list.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using TunyNet.Utils;
using SpaceBuilder.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Posts;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Forums;
using SpaceBuilder.Forums.Components;
using SpaceBuilder.Forums.Controls;
using SpaceBuilder.Controls;
using SpaceBuilder.Communications;


namespace SpaceBuilder.Web.Manage.Controls
{
	/// <summary>
    /// 编辑论坛版块或版块组
    /// </summary>
	public class EditForumSection : ForumBaseControl
	{
        /// <summary>
        /// Taken from SBContext.Current in OnInit; OnLoad uses it to read the query string.
        /// </summary>
        SBContext sbContext;
        /// <summary>
        /// Each of the three IDs defaults to -1 and counts only when above zero. ForumID selects
        /// editing; without it, ParentID selects adding a sub-section, and ForumGroupID or no ID
        /// selects adding a section under a group.
        /// </summary>
        int forumSectionID=-1;
        int parentID = -1; //若添加论坛子版块，则为主版块的编号
        int forumGroupID = -1; //若添加论坛版块，则为版块组的编号

        Literal pageTitle;
        TextBox forumSectionName;
        TextBox forumSectionDiscription;
        TextBox forumSectionOwner;
        TextBox forumSectionRule;
        TextBox sortOrder;

        LinkButton saveButton;
        LinkButton cancelButton;

        /// <summary>
        /// BindData makes only one of the two dropdowns visible. The save handler reads the
        /// matching one, chosen by the same parent/group test.
        /// </summary>
        Literal sectionBelongTo;
        ForumGroupsDropDownList forumGroups;
        ForumSectionDropDownList forumSections;
        Literal inheriteModerators;
        YesNoRadioButtonList isActive;
        YesNoRadioButtonList isSearchable;
        YesNoRadioButtonList isInherite;
        YesNoRadioButtonList isAllowAnonymous;
        YesNoRadioButtonList enableSetStatus;
        YesNoRadioButtonList isAllowRss;

        /// <summary>
        /// The default skin path is set only when none was assigned, and it is set before
        /// base.OnInit runs.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (SkinName == null)
            {
                SkinName = "Forums/Skin-EditForumSection.ascx";
            }

            sbContext = SBContext.Current;
            base.OnInit(e);
        }

        /// <summary>
        /// Each control is looked up by its ID in the skin. SaveButton and CancelButton must exist,
        /// because their Click events are wired without a null check.
        /// </summary>
        protected override void AttachChildControls()
        {
            pageTitle = this.FindControl("PageTitle") as Literal;

            forumSectionName = this.FindControl("ForumSectionName") as TextBox;
            forumSectionDiscription = this.FindControl("ForumSectionDiscription") as TextBox;
            forumSectionOwner = this.FindControl("ForumSectionOwner") as TextBox;
            forumSectionRule = this.FindControl("ForumSectionRule") as TextBox;
            sortOrder = this.FindControl("SortOrder") as TextBox;

            saveButton = this.FindControl("SaveButton") as LinkButton;
            saveButton.Click+=new EventHandler(saveButton_Click );

            cancelButton = this.FindControl("CancelButton") as LinkButton;
            cancelButton.Click += new EventHandler(cancelButton_Click );

            sectionBelongTo = this.FindControl("SectionBelongTo") as Literal;
            forumGroups = this.FindControl("ForumGroups") as ForumGroupsDropDownList;
            forumSections = this.FindControl("ForumSections") as ForumSectionDropDownList;
            inheriteModerators = this.FindControl("InheriteModerators") as Literal;
            isActive = this.FindControl("IsActive") as YesNoRadioButtonList;
            isSearchable = this.FindControl("IsSearchable") as YesNoRadioButtonList;
            isInherite = this.FindControl("IsInherite") as YesNoRadioButtonList;
            isAllowAnonymous=this.FindControl("IsAllowAnonymous") as YesNoRadioButtonList;
            enableSetStatus = this.FindControl("EnableSetStatus") as YesNoRadioButtonList;
            isAllowRss = this.FindControl("IsAllowRss") as YesNoRadioButtonList;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            EnsureChildControls();

            // These are read on every request, postbacks included. The save handler fires after
            // OnLoad and depends on these values to choose between create and update.
            forumSectionID=sbContext.GetIntFromQueryString("ForumID", -1);
            parentID = sbContext.GetIntFromQueryString("ParentID", -1);
            forumGroupID = sbContext.GetIntFromQueryString("ForumGroupID", -1);

            // BindData runs only on the first request. On a postback the fields keep what the user
            // posted, so the save handler sees the edited values.
            if (!Page.IsPostBack)
            {
                BindData();
            }
        }

        /// <summary>
        /// Chooses among four cases: edit when ForumID &gt; 0, then add a sub-section when ParentID
        /// &gt; 0, then add under a preselected group when ForumGroupID &gt; 0, otherwise add with
        /// no preselection. Only the edit case loads stored values; the other three call
        /// SetInitOption for defaults.
        /// </summary>
        private void BindData()
        {
            if (forumSectionID > 0)
            {
                // An unknown ForumID stops the page with a ForumNotFound SBException instead of
                // showing an empty form.
                Forum f = SpaceBuilder.Forums.Components.Forums.GetForum(forumSectionID, true);
                if (f == null)
                {
                    throw (new SBException(SBExceptionType.ForumNotFound, string.Format("Forum {0} is not found !", forumSectionID)));
                }


                if (pageTitle != null)
                {
                    pageTitle.Text = "编辑论坛版块 ";
                }
                SetPageTitle(pageTitle.Text);

                if (forumSectionName != null)
                {
                    forumSectionName.Text = f.SectionName;
                }
                if (forumSectionDiscription != null)
                {
                    forumSectionDiscription.Text = f.Description;
                }
                if (forumSectionRule != null)
                {
                    forumSectionRule.Text = f.Rules;
                }
                if (sortOrder != null)
                {
                    sortOrder.Text = f.SortOrder.ToString();
                }
                if (forumSectionOwner != null)
                {
                    if (f.Moderators != null && f.Moderators.Count > 0)
                    {
                        string moderatorNames = string.Empty;
                        
                        // Joins the moderators' user names with commas, e.g. "a,b". saveButton_Click
                        // splits this same field on commas and looks the names up.
                        moderatorNames = f.Moderators[0].UserName;

                        for (int i = 1; i < f.Moderators.Count; i++)
                        {
                            moderatorNames = moderatorNames + string.Format(",{0}", f.Moderators[i].UserName);
                        }

                        forumSectionOwner.Text = moderatorNames;

                    }
                }

                // The six yes/no lists mirror the forum's boolean flags one to one, the same
                // fields the save handler writes back.
                if (isActive != null)
                {
                    isActive.SelectedValue = f.IsActive;
                }
                if (isSearchable != null)
                {
                    isSearchable.SelectedValue = f.IsSearchable;
                }
                if (isInherite != null)
                {
                    isInherite.SelectedValue = f.InheriteModerator;
                }
                if (isAllowAnonymous != null)
                {
                    isAllowAnonymous.SelectedValue = f.EnableAnonymousPosting;
                }
                if (enableSetStatus != null)
                {
                    enableSetStatus.SelectedValue = f.EnableThreadStatus;
                }
                if (isAllowRss != null)
                {
                    isAllowRss.SelectedValue = f.EnableRSS;
                }

                // A positive ParentID means a sub-section, so the parent-section dropdown is
                // shown. It gets the forum's ClubID as its group, and the current parent is
                // preselected.
                if (f.ParentID > 0)//子版块
                {
                    if (sectionBelongTo != null) sectionBelongTo.Text = "所属版块：";
                    if (forumSections != null)
                    {
                        forumSections.Visible = true;
                        forumSections.ForumGroupID = f.ClubID;
                        forumSections.SelectedItemValue = Convert.ToString(f.ParentID);
                    }
                }
                else //直接属于版块组
                {
                    if (sectionBelongTo != null) sectionBelongTo.Text = "所属版块组：";
                    if (forumGroups != null)
                    {
                        forumGroups.Visible = true;
                        forumGroups.SelectedItemValue = Convert.ToString(f.ClubID);
                    }
                }
            }
            else
            {
                // If the parent lookup returns null, the sections dropdown is still shown, but
                // with no group and no preselected item.
                if (parentID > 0)
                {
                    SetInitOption();
                    Forum fParent = SpaceBuilder.Forums.Components.Forums.GetForum(parentID);

                    if (sectionBelongTo != null) sectionBelongTo.Text = "所属版块：";

                    if (pageTitle != null)
                    {
                        pageTitle.Text = "添加论坛子版块";
                    }
                    SetPageTitle(pageTitle.Text);

                    if (forumSections != null)
                    {
                        forumSections.Visible = true;
                        if (fParent != null)
                        {
                            forumSections.ForumGroupID = fParent.ClubID;
                            forumSections.SelectedItemValue = Convert.ToString(parentID);
                        }
                    }

                }
                else
                {
                    // The group from the query string is preselected. For example, ForumGroupID=3
                    // selects the item whose value is "3".
                    if (forumGroupID > 0)
                    {
                        SetInitOption();

                        if (sectionBelongTo != null) sectionBelongTo.Text = "所属版块组：";

                        if (pageTitle != null)
                        {
                            pageTitle.Text = "添加论坛版块";
                        }
                        SetPageTitle(pageTitle.Text);

                        if (forumGroups != null)
                        {
                            forumGroups.Visible = true;
                            forumGroups.SelectedItemValue = Convert.ToString(forumGroupID);
                        }
                    }
                    else
                    {
                        // With no usable ID, the group dropdown is shown and the admin picks the
                        // group.
                        SetInitOption();

                        if (sectionBelongTo != null) sectionBelongTo.Text = "所属版块组：";
                        if (pageTitle != null)
                        {
                            pageTitle.Text = "添加论坛版块";
                        }
                        SetPageTitle(pageTitle.Text);


                        if (forumGroups != null)
                        {
                            forumGroups.Visible = true;
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Sets all six yes/no options to yes, which is the starting state for every new section.
        /// </summary>
        private void SetInitOption() 
        {
            if (isActive != null)
            {
                isActive.SelectedValue = true;
            }
            
            if (isSearchable != null)
            {
                isSearchable.SelectedValue = true;
            }
            
            if (isInherite != null)
            {
                isInherite.SelectedValue = true;
            }
            
            if (isAllowAnonymous != null)
            {
                isAllowAnonymous.SelectedValue = true;
            }
            
            if (enableSetStatus != null)
            {
                enableSetStatus.SelectedValue = true;
            }
            
            if (isAllowRss != null)
            {
                isAllowRss.SelectedValue = true;
            }
        }

        /// <summary>
        /// Builds the Forum from the form. For an edit, it starts from the stored forum, so fields
        /// the form does not cover keep their stored values.
        /// </summary>
        private void saveButton_Click(object sender, EventArgs e)
        {
            Forum f = new Forum();
            
            if (forumSectionID > 0)
            {
                f = SpaceBuilder.Forums.Components.Forums.GetForum(forumSectionID, true);

                // The stored ParentID decides which dropdown is read. A sub-section can change its
                // parent section, and a top-level section can change its group, but a section
                // cannot switch between the two kinds here.
                if (f.ParentID > 0)
                {
                    f.ParentID = Convert .ToInt32 (forumSections.SelectedValue);
                }
                else
                {
                    f.ClubID = Convert.ToInt32(forumGroups.SelectedValue);
                }
            }
            else
            {
                // For a new section, the query-string ParentID makes the same choice as BindData
                // did. Only the field that belongs to the chosen kind is set.
                if (parentID > 0)
                {
                    f.ParentID = Convert.ToInt32(forumSections.SelectedValue);
                }
                else
                {
                    f.ClubID = Convert.ToInt32(forumGroups.SelectedValue);
                }
            }

            f.SectionName=forumSectionName.Text ;
            f.Description=forumSectionDiscription.Text ;
            f.Rules=forumSectionRule.Text ;

            // The type is set to Normal on every save, whether creating or updating.
            f.ForumType =ForumType.Normal;

            // A blank or non-numeric sort order keeps the stored order (0 for a new section).
            int order;
            if (int.TryParse(sortOrder.Text, out order))
                f.SortOrder = order;
            f.IsActive =isActive.SelectedValue ;
            f.IsSearchable =isSearchable.SelectedValue ;
            f.InheriteModerator =isInherite.SelectedValue ;
            f.EnableAnonymousPosting=isAllowAnonymous.SelectedValue ;

            // Names are split on commas, and empty pieces are dropped. For example, "a,,b" gives
            // ["a","b"], while "a, b" gives ["a"," b"] because spaces are not trimmed.
            f.ImmediateModeratorUserNames = forumSectionOwner.Text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            f.EnableThreadStatus = enableSetStatus.SelectedValue;
            f.EnableRSS = isAllowRss.SelectedValue;
            
            // Stored sections are updated; anything else is created as new.
            if (forumSectionID > 0)
                SpaceBuilder.Forums.Components.Forums.Update(f);
            else
                SpaceBuilder.Forums.Components.Forums.Create(f);

            // After a save, the admin is sent back to the forum section management page.
            Context.Response.Redirect(ForumUrls.Instance().Manage_ManageForumSections());

        }

        /// <summary>
        /// Cancel discards the form and returns to the same management page without saving.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            Context.Response.Redirect(ForumUrls.Instance().Manage_ManageForumSections()); 
        }
        
		
	}
}
