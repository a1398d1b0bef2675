using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Configuration;
using SpaceBuilder.Components;
namespace SpaceBuilder.Files.Components
{
	/// <summary>
	/// 文件夹权限
	/// </summary>
	public class FileSectionPermission : PermissionBase
	{
		#region Permission Properties


		/// <summary>
		/// Determines whether viewing is allowed.
		/// </summary>
		public virtual bool View
		{
			get 
			{ 
				return GetBit(Permission.View);
			}
		}

		/// <summary>
		/// Determines whether downloading is allowed.
		/// </summary>
		public virtual bool Download
		{
			get 
			{ 
				return GetBit(Permission.Download);
			}
		}


		/// <summary>
		/// Determines whether posting is allowed.
		/// </summary>
		public virtual bool Post
		{
			get 
			{ 
				return GetBit(Permission.Post);
			}
		}

		/// <summary>
		/// Determines whether replying is allowed.
		/// </summary>
		public virtual bool Reply
		{
			get 
			{ 
				return GetBit(Permission.Reply);
			}
		}

		/// <summary>
		/// Determines whether editing is allowed.
		/// </summary>
		public virtual bool Edit
		{
			get 
			{ 
				return GetBit(Permission.Edit);
			}
		}
		/// <summary>
		/// Determines whether deleting is allowed.
		/// </summary>
		public virtual bool Delete
		{
			get 
			{ 
				return GetBit(Permission.Delete);
			}
		}

		/// <summary>
		/// Determines whether voting is allowed.
		/// </summary>
		public virtual bool Vote
		{
			get 
			{ 
				return GetBit(Permission.Vote);
			}
		}

		/// <summary>
		/// Determines whether moderating is allowed.
		/// </summary>
		public virtual bool Moderate
		{
			get 
			{ 
				return GetBit(Permission.Moderate);
			}
		}

		/// <summary>
		/// Determines whether the user has administrator privileges.
		/// </summary>
		/// <value><c>true</c> if the user is an administrator; otherwise, <c>false</c>.</value>
		public virtual bool Administer 
		{ 
			get 
			{ 
				return GetBit(Permission.Administer); 
			} 
		}

		/// <summary>
		/// Determines whether the user has system administrator privileges.
		/// </summary>
		/// <value><c>true</c> if the user is a system administrator; otherwise, <c>false</c>.</value>
		public virtual bool SystemAdminister 
		{ 
			get 
			{ 
				return GetBit(Permission.SystemAdminister); 
			} 
		}

		/// <summary>
		/// Determines whether local attachments are allowed.
		/// </summary>
		public virtual bool LocalAttachment
		{
			get 
			{ 
				return GetBit(Permission.LocalAttachment);
			}
		}
		#endregion 

		#region Validation methods

		/// <summary>
		/// Determines whether the specified permission is set to true for this role.
		/// </summary>
		/// <param name="permission">The permission.</param>
		/// <param name="exceptionType">The exception if validate fails.</param>
		/// <returns>
		/// 	<c>true</c> if the specified permission is set to true for this role; otherwise, <c>false</c>.
		/// </returns>
		public static bool Validate( Section section,  Permission permission, User user, Post post, ref SBExceptionType exceptionType)
		{
			// Missing section, permission set or user always denies access; exceptionType stays as
			// the caller passed it.
			if( section == null || section.PermissionSet == null || user == null )
				return false;

			// File administrators pass every check before section permissions are resolved.
			if( user.IsFileAdministrator ) // 管理员拥有所有权限
				return true;

			FileSectionPermission secPermissions = section.ResolvePermission(user) as FileSectionPermission;

			if(secPermissions == null)
			{
				// This case should never occur.
				exceptionType = SBExceptionType.UnknownError;
				return false;
			}

			// Administer

			if( permission == ( permission | Permission.Administer ) )
			{
				if(!secPermissions.Administer )
				{
					exceptionType = SBExceptionType.NoPermission;
					return false;
				}
			}

			// Delete

			if( permission == ( permission | Permission.Delete ) )
			{
				if(!secPermissions.Delete)
				{
					exceptionType = SBExceptionType.CustomMessage1;
					return false;
				}
			}
			
			// Edit

			if( permission == ( permission | Permission.Edit ) )
			{
				if(!secPermissions.Edit)
				{
					exceptionType = SBExceptionType.NoPermission_CAnt_ModifyThread;
					return false;
				}
			}

			// Post

			if( permission == ( permission | Permission.Post ) )
			{
				// Anonymous posting is refused by site setting before the section's own Post
				// permission is consulted.
				if( user.IsAnonymous && !SiteSettingsManager.GetSiteSettings().EnableAnonymousUserPosting )
				{
					exceptionType = SBExceptionType.NoPermission_AnonymousUserCant_CreateNewThread;
					return false;
				}

				if(!secPermissions.Post)
				{
					// The same exception type is reported whether the user is anonymous or just
					// lacks the Post permission.
					exceptionType = SBExceptionType.NoPermission_AnonymousUserCant_CreateNewThread;
					return false;

				}
			}

			// Reply

			if( permission == ( permission | Permission.Reply ) )
			{
				if( user.IsAnonymous && !SiteSettingsManager.GetSiteSettings().EnableAnonymousUserPosting )
				{
					exceptionType = SBExceptionType.NoPermission_AnonymousUserCant_Reply;
					return false;
				}
	
				if(!secPermissions.Reply)
				{
					exceptionType = SBExceptionType.NoPermission_AnonymousUserCant_Reply;
					return false;

				}
			}

			// Read

			if( permission == ( permission | Permission.View ) )
			{
				if(!secPermissions.View)
				{
					exceptionType = SBExceptionType.NoPermission_Read;
					return false;
				}
			}

			// Download, View and local attachment denials all report NoPermission_Read.
			if( permission == ( permission | Permission.Download ) )
			{
				if(!secPermissions.Download)
				{
					exceptionType = SBExceptionType.NoPermission_Read;
					return false;
				}
			}

			// 附件管理权限
			if( permission == ( permission | Permission.LocalAttachment ) )
			{
				if(!secPermissions.LocalAttachment)
				{
					exceptionType = SBExceptionType.NoPermission_Read;
					return false;
				}
			}
			// Reached only when every requested flag is granted; flags not tested above, such as
			// Vote or Moderate, never cause a denial here.
			return true;
		}

		/// <summary>
		/// Determines whether the specified permission is set to true for this role.
		/// </summary>
		/// <param name="permission">The permission.</param>
		/// <returns>
		/// 	<c>true</c> if the specified permission is set to true for this role; otherwise, <c>false</c>.
		/// </returns>
		public static bool Validate( Section section,  Permission permission, User user, Post post )
		{
			SBExceptionType exceptionType = SBExceptionType.UnknownError;

			return Validate( section, permission, user, post, ref exceptionType );
		}
		
		/// <summary>
		/// Checks the specified permission and redirects or throws when it is not granted.
		/// </summary>
		/// <param name="permission">The permission.</param>
		public static void AccessCheck( Section section,  Permission permission, User user, Post post)
		{			
			SBExceptionType exceptionType = SBExceptionType.UnknownError;

			// exceptionType holds the reason from the first failing check, or UnknownError when
			// the inputs were missing.
			if( !Validate( section, permission, user, post, ref exceptionType ) )
				RedirectOrExcpetion( exceptionType );

		}
		#endregion
	}
}
