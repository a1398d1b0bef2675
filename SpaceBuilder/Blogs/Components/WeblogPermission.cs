/*
 * Exposes a weblog's permission bits as named properties and checks a requested permission set for
 * a user against a section. Validate rejects a missing section, permission set or user, admits
 * blog administrators outright, then tests each requested flag in turn against the user's resolved
 * permissions and reports the first failure through exceptionType. AccessCheck passes any failure
 * to PermissionBase.RedirectOrExcpetion.
 */
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Configuration;
using TunyNet.Common;

namespace SpaceBuilder.Blogs.Components {
	public class WeblogPermission : PermissionBase {
		/// <summary>
		/// Initializes a new instance of the WeblogPermission class
		/// </summary>
		public WeblogPermission()
			: base() {
		}

		public virtual bool View {
			get { return GetBit(Permission.View); }
		}

		public virtual bool Post {
			get { return GetBit(Permission.Post); }
		}

		public virtual bool Reply {
			get { return GetBit(Permission.Reply); }
		}

		public virtual bool Attachment {
			get { return GetBit(Permission.Attachment); }
		}

		public virtual bool Administer {
			get { return GetBit(Permission.Administer); }
		}

		public virtual bool Sticky {
			get { return GetBit(Permission.Sticky); }
		}

		public virtual bool Delete {
			get { return GetBit(Permission.Delete); }
		}

		public static bool Validate(Section section, Permission permission, User user, Post post, ref SBExceptionType exceptionType) {
			// These null cases return false without setting exceptionType, so the caller keeps
			// whatever value it passed in.
			if (section == null || section.PermissionSet == null || user == null)
				// if the thread or weblog is null or the weblog permissions failed to instantiate or the user is null return false
				return false;

			if (user.IsBlogAdministrator)
				// if the user is a Blog/Weblog administrator grant him/her access
				return true;

			// The resolved object must be a WeblogPermission; any other type fails as Unknown.
			WeblogPermission wps = section.ResolvePermission(user) as WeblogPermission;

			if (wps == null) {
				exceptionType = SBExceptionType.Unknown;
				return false;
			}

			// The permission argument may combine flags, and each one is tested separately with
			// the first unmet one winning; for example, Post|View with Post denied stops at
			// NoNewPostPermission without checking View.
			if ((permission & Permission.Post) == Permission.Post) {
				if (!wps.Post) {
					exceptionType = SBExceptionType.NoNewPostPermission;
					return false;
				}
			}
			if ((permission & Permission.Reply) == Permission.Reply) {
				// Anonymous users are refused replies when the site disallows anonymous posting,
				// even if their permission bits grant Reply.
				if (!SiteSettingsManager.GetSiteSettings().EnableAnonymousUserPosting && user.IsAnonymous) {
					exceptionType = SBExceptionType.NoReplyPermission;
					return false;
				}
				if (!wps.Reply) {
					exceptionType = SBExceptionType.NoReplyPermission;
					return false;
				}
			}
			if ((permission & Permission.View) == Permission.View) {
				if (!wps.View) {
					exceptionType = SBExceptionType.View;
					return false;
				}
			}
			if ((permission & Permission.Attachment) == Permission.Attachment) {
				if (!wps.Attachment) {
					exceptionType = SBExceptionType.NoAttachmentPermission;
					return false;
				}
			}
			if ((permission & Permission.Delete) == Permission.Delete) {
				if (!wps.Delete) {
					exceptionType = SBExceptionType.NoDeletePermission;
					return false;
				}
			}
			// Flags not tested above, such as Sticky or Administer, cannot cause a refusal here.
			return true;
		}

		public static bool Validate(Section section, Permission permission, User user, Post post) {
			SBExceptionType exceptionType = SBExceptionType.Unknown;
			return Validate(section, permission, user, post, ref exceptionType);
		}

		public static void AccessCheck(Section section, Permission permission, User user, Post post) {
			SBExceptionType exceptionType = SBExceptionType.Unknown;
			if (!Validate(section, permission, user, post, ref exceptionType)) {
				PermissionBase.RedirectOrExcpetion(exceptionType);
			}
		}
	}
}
