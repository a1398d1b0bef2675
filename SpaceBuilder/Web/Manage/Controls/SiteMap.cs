/*
 * Builds the control panel's site map, a skinned page of links to each management area. Authorize
 * lets through only a signed-in user whose AllowViewControlPanel flag is set, and OnInit chooses
 * the default skin. AttachChildControls binds each HyperLink field to the skin control with the
 * matching ID, and OnLoad then sets each link's NavigateUrl from the URL helpers. The links are
 * rebuilt on every request, postbacks included, because OnLoad has no IsPostBack check.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SpaceBuilder.Components;
using SpaceBuilder.Forums.Components;
using TunyNet.Data;
using TunyNet.Data.Utils;
using TunyNet.Utils;
using TunyNet.Web.UI;

namespace SpaceBuilder.Web.Manage.Controls
{
    public class SiteMap : ManageBaseControl
	{
		#region 页面控件

		private SBContext sbContext = null;
        /// <summary>
        /// Links to the private message inbox and outbox.
        /// </summary>
        private HyperLink messageInbox = null;
        private HyperLink messageOutbox = null;
		// 推荐项目
        private HyperLink manageCommendedUsers = null;
		/// <summary>
		/// The four recommendation links cover recommended users, user recommendation types,
		/// recommended items and item types.
		/// </summary>
		private HyperLink manageCommendedUserTypes = null;
		private HyperLink manageCommendedItems = null;
		private HyperLink manageCommendedItemTypes = null;

		/// <summary>
		/// The news links cover editing and listing news and news categories.
		/// </summary>
		private HyperLink NewsEdit  = null;
		private HyperLink NewsManage = null;
		private HyperLink NewsCategoryEdit = null;
		private HyperLink NewsCategoryManage = null;

		/// <summary>
		/// Blog and gallery links, each as a thread list and a post list.
		/// </summary>
		private HyperLink manageBlogThreads = null;
		private HyperLink manageBlogPosts = null;

		private HyperLink manageGalleryThreads = null;
		private HyperLink manageGalleryPosts = null;

		/// <summary>
		/// File and bookmark links, each paired with a list of their comments.
		/// </summary>
		private HyperLink manageFileComments = null;
		private HyperLink manageFiles = null;

		private HyperLink manageBookmarkComments = null;
		private HyperLink manageBookmarks = null;
		
		/// <summary>
		/// Club, forum and event links; clubs and events open their search-result pages as the
		/// management view.
		/// </summary>
		private HyperLink manageClubs = null;
		private HyperLink manageClubCategories = null;

		private HyperLink manageForums = null;

		private HyperLink manageEvents = null;
		private HyperLink manageEventCategories = null;

		/// <summary>
		/// The user links lead to the person-user search results and the user rank list.
		/// </summary>
		private HyperLink managePersonUsers = null;
		private HyperLink manageUserRanks = null;

		/// <summary>
		/// Site-wide settings links, covering ranks, points, advertising, friendly links, areas,
		/// sensitive words, tasks, index rebuilding, version report and emoticons.
		/// </summary>
		private HyperLink userRankSettings = null;
		private HyperLink pointSettings = null;
		private HyperLink advertising = null;
		private HyperLink advertisingPosition = null;
		private HyperLink HYSiteLinkManage = null;
		private HyperLink HYSiteLinkCategoryManage = null;
		private HyperLink siteSettingAdmin = null;
		private HyperLink manageArea = null;
		private HyperLink pointRules = null;
		private HyperLink tasksReport = null;
		private HyperLink rebuildIndex = null;
		private HyperLink manageSensitiveWord = null;
		private HyperLink versionReport = null;
		private HyperLink eomticonsManage = null;
		#endregion

		#region 可重写的方法

		/// <summary>
		/// 授权
		/// </summary>
        protected override void Authorize()
        {
            // Access needs a current user with AllowViewControlPanel; a null user is refused in
            // the same way, through RedirectOrExcpetion with ControlPanelAccessDenied.
            if (!(SBContext.Current.User != null && SBContext.Current.User.AllowViewControlPanel))
                SpaceBuilder.Posts.Permissions.PermissionBase.RedirectOrExcpetion(SBExceptionType.ControlPanelAccessDenied);
			
		}

		protected override void OnInit(EventArgs e)
		{
			// 设定默认皮肤文件
			if (SkinName == null) SkinName = "Skin-SiteMap.ascx";

            // The current SBContext is cached before the base initialization runs.
            sbContext = SBContext.Current;

			base.OnInit (e);
		}
		#endregion

		protected override void AttachChildControls()
		{		
            // Each lookup uses the skin control's ID, and OnLoad dereferences every field without
            // a null check, so the skin must contain every one of these IDs.
            messageInbox = FindControl("MessageInbox") as HyperLink;
            messageOutbox = FindControl("MessageOutbox") as HyperLink;
			manageCommendedUsers = FindControl("ManageCommendedUsers") as HyperLink;
			manageCommendedUserTypes = FindControl("ManageCommendedUserTypes") as HyperLink;
			manageCommendedItems = FindControl("ManageCommendedItems") as HyperLink;
			manageCommendedItemTypes = FindControl("ManageCommendedItemTypes") as HyperLink;

			NewsCategoryEdit  = FindControl("NewsCategoryEdit") as HyperLink;
			NewsCategoryManage   =FindControl("NewsCategoryManage") as HyperLink;
			NewsManage  = FindControl("NewsManage") as HyperLink;
			NewsEdit   = FindControl("NewsEdit") as HyperLink;

			manageBlogThreads = FindControl("ManageBlogThreads") as HyperLink;
			manageBlogPosts = FindControl("ManageBlogPosts") as HyperLink;
			
			manageGalleryThreads = FindControl("ManageGalleryThreads") as HyperLink;
			manageGalleryPosts = FindControl("ManageGalleryPosts") as HyperLink;
			
			// The two file links are looked up by IDs that begin with a lowercase letter, unlike
			// the other links.
			manageFileComments = FindControl("manageFileComments") as HyperLink;
			manageFiles = FindControl("manageFiles") as HyperLink;

			manageBookmarkComments = FindControl("ManageBookmarkComments") as HyperLink;
			manageBookmarks = FindControl("ManageBookmarks") as HyperLink;

			manageClubs = FindControl("ManageClubs") as HyperLink;
			manageClubCategories = FindControl("ManageClubCategories") as HyperLink;

			manageForums = FindControl("ManageForums") as HyperLink;

			manageEvents = FindControl("ManageEvents") as HyperLink;
			manageEventCategories = FindControl("ManageEventCategories") as HyperLink;

			managePersonUsers = FindControl("ManagePersonUsers") as HyperLink;
			manageUserRanks = FindControl("ManageUserRanks") as HyperLink;

			userRankSettings = FindControl("UserRankSettings") as HyperLink;
			pointSettings = FindControl("PointSettings") as HyperLink;
			advertising = FindControl("Advertising") as HyperLink;
			advertisingPosition = FindControl("AdvertisingPosition") as HyperLink;
			HYSiteLinkManage = FindControl("HYSiteLinkManage") as HyperLink;
			HYSiteLinkCategoryManage = FindControl("HYSiteLinkCategoryManage") as HyperLink;
			manageArea = FindControl("ManageArea") as HyperLink;
			siteSettingAdmin = FindControl("SiteSettingAdmin") as HyperLink;
			manageSensitiveWord = FindControl("ManageSensitiveWord") as HyperLink;
			tasksReport = FindControl("TasksReport") as HyperLink;
			rebuildIndex = FindControl("RebuildIndex") as HyperLink;
			versionReport = FindControl("VersionReport") as HyperLink;
			eomticonsManage = FindControl("EomticonsManage") as HyperLink;
			pointRules = FindControl("PointRules") as HyperLink;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// Child controls are ensured before any NavigateUrl is set, so every field has been
			// assigned by AttachChildControls.
			this.EnsureChildControls();

            // Each URL is read from the ManagerUrls instance at load time, so the links follow
            // whatever that helper returns.
            messageInbox.NavigateUrl = ManagerUrls.Instance().MessageInbox();
            messageOutbox.NavigateUrl = ManagerUrls.Instance().MessageOutbox();

			manageCommendedUsers.NavigateUrl = ManagerUrls.Instance().ManageCommendedUsers();
			manageCommendedUserTypes.NavigateUrl = ManagerUrls.Instance().ManageCommendedUserTypes();
			manageCommendedItems.NavigateUrl = ManagerUrls.Instance().ManageCommendedItems();
			manageCommendedItemTypes.NavigateUrl = ManagerUrls.Instance().ManageCommendedItemTypes();


			// The two news edit links pass 0 to their URL builders, while the list links take no
			// argument.
			NewsCategoryEdit.NavigateUrl   = ManagerUrls.Instance().NewsCategoryEdit(0);
			NewsCategoryManage .NavigateUrl = ManagerUrls.Instance().NewsCategoryManage();
			NewsEdit .NavigateUrl = ManagerUrls.Instance().NewsEdit(0);
			NewsManage .NavigateUrl = ManagerUrls.Instance().NewsManage();

			manageBlogThreads.NavigateUrl = ManagerUrls.Instance().ManageBlogThreads();
			manageBlogPosts.NavigateUrl = ManagerUrls.Instance().ManageBlogPosts();

			manageGalleryThreads.NavigateUrl = ManagerUrls.Instance().ManageGalleryThreads();
			manageGalleryPosts.NavigateUrl = ManagerUrls.Instance().ManageGalleryPosts();

			manageFileComments.NavigateUrl = ManagerUrls.Instance().ManageFileComments();
			manageFiles.NavigateUrl = ManagerUrls.Instance().ManageFiles();

			manageBookmarkComments.NavigateUrl = ManagerUrls.Instance().ManageBookmarkComments();
			manageBookmarks.NavigateUrl = ManagerUrls.Instance().ManageBookmarks();

			// The manage-clubs link goes to the club search result page rather than a separate
			// list page.
			manageClubs.NavigateUrl = ManagerUrls.Instance().ClubSearchResult();
			manageClubCategories.NavigateUrl = ManagerUrls.Instance().ManageClubCategories();

			// The forum link is the only one built by ForumUrls, pointing to forum section
			// management.
			manageForums.NavigateUrl = ForumUrls.Instance().Manage_ManageForumSections();

			manageEvents.NavigateUrl = ManagerUrls.Instance().EventSearchResult();
			manageEventCategories.NavigateUrl = ManagerUrls.Instance().ManageEventCategories();

			// Person users are also managed through their search result page.
			managePersonUsers.NavigateUrl = ManagerUrls.Instance().PersonUserSearchResult();
			manageUserRanks.NavigateUrl = ManagerUrls.Instance().ManageUserRanks();

			// The user rank settings link opens the rank type list, and the point settings link
			// passes 1 to ManagePointItems.
			userRankSettings.NavigateUrl = ManagerUrls.Instance().ManageUserRankTypes();
			pointSettings.NavigateUrl = ManagerUrls.Instance().ManagePointItems(1);
			advertising.NavigateUrl = ManagerUrls.Instance().ManageAdvertisings();
			advertisingPosition.NavigateUrl = ManagerUrls.Instance().ManageAdvertisingPositions();
			HYSiteLinkManage.NavigateUrl = ManagerUrls.Instance().SiteLinkManage();
			HYSiteLinkCategoryManage.NavigateUrl = ManagerUrls.Instance().SiteLinkCategoryManage();
			// The sensitive-word link opens the censorship management page.
			manageSensitiveWord.NavigateUrl = ManagerUrls.Instance().ManageCensorShips();
			manageArea.NavigateUrl = ManagerUrls.Instance().ManageAreas();
			siteSettingAdmin.NavigateUrl = ManagerUrls.Instance().SiteSettingAdmin();
			tasksReport.NavigateUrl = ManagerUrls.Instance().TasksReport();
			rebuildIndex.NavigateUrl = ManagerUrls.Instance().RebuildIndex();
			versionReport.NavigateUrl = ManagerUrls.Instance().VersionReport();
			// The emoticons link comes from the EmoticonsManage URL method, even though its field
			// is named eomticonsManage.
			eomticonsManage.NavigateUrl = ManagerUrls.Instance().EmoticonsManage();
			pointRules.NavigateUrl = ManagerUrls.Instance().ManagePointRules();
		}
	}
}
