/*
 * Lists the kinds of SBException in regions for general, permission, action, object and file
 * errors; SBException uses a kind's name as its default message.
 */
namespace SpaceBuilder.Components
{
    /// <summary>
    /// 异常类型
    /// The kinds of SBException.
    /// </summary>
    public enum SBExceptionType
    {
        /// <summary>
        /// Unknown is 0, the value of an unset SBExceptionType; every later member is one more than
        /// the one before it, so UnknownError is 1 and License is 7, and inserting a member shifts
        /// every value after it.
        /// </summary>
        Unknown = 0,
        UnknownError,
        System,
        SystemException,
        Configuration,
        ConfigurationError,
        BadApplicationSettings,
        License,

        #region 权限 Permissions
        /// <summary>
        /// Regions do not affect numbering: Access continues from License and is 8.
        /// </summary>
        Access,
        AccessDenied,
        NoPermission,
        NoPermissionPage,
        NoPermissionEdit,
        NoPermission_Read,
        NoPermission_CAnt_ModifyThread,
        NoPermission_AnonymousUserCant_CreateNewThread,
        NoPermission_AnonymousUserCant_Reply,
        NoPermissionToManageThisFunction,
        NoPermissionToDisplayClub,
        NoAccessPermission,
        NoAccessRight,
        NoAuthorization,
        NoAdministratorPermission,
        NoAttachmentPermission,
        NoDeletePermission,
        NoNewPostPermission,
        NoReplyPermission,
        NoUserPermission,
        NormalUserNoPermissionToVisit,
        InvalidPermission,
        Unauthorized,
        AuthenticationException,
        AnoymousForbidden,
        UserNotLogin,
        User_Not_Logged_In_Needs_Permission_To_Post,
        User_Not_Logged_In_Needs_Permission_To_Reply,
        User_Not_Logged_In_Needs_Permission_To_Delete,
        AdminPermissionRequired,
        AdministratorRequired,
        ManagementAccessDenied,
        ControlPanelAccessDenied,
        NotAllowViewManageControlPanel,
        Moderation_Unauthorized,
        CustomMessage1,
        CustomMessage_CanNotVisitThePage,
        #endregion

        #region 操作 Actions
        View,
        Post,
        Reply,
        Edit,
        Delete,
        Moderate,
        #endregion

        #region 对象 Objects
        /// <summary>
        /// Member names become the default exception message, so renaming one changes the text that
        /// an SBException built without a message shows.
        /// </summary>
        ObjectNotFound,
        U_ParameterError,
        ThreadClosed,
        AnnouncementOnly,
        ForumNotFound,
        ForumGroupUndefined,
        ClubManage,
        ClubNotFound,
        ClubNotExists,
        EventDeleted,
        EventNotFoundOrDraft,
        EventThreadNotExist,
        Galleries,
        #endregion

        #region 文件 Files
        File,
        FileIO_Unauthorized_Write,
        FileUploadError,
        UploadError,
        NoAttachments,
        UnknownResourceRemoveError,
        #endregion
    }
}
