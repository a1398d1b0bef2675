/*
 * Describes a file gallery section owned by one user, with its counters, its settings stored as
 * extended attributes, and the way permissions are resolved for a user. ResolvePermission returns
 * the fixed owner permission when the user's name matches ApplicationKey. Otherwise it starts from
 * a fresh default permission and merges in the entry for each of the user's roles from
 * PermissionSet, which is loaded once per instance through FileSectionPermissions. Boolean
 * settings parse their stored text and fall back to a default when nothing is stored, and
 * IsFilenameValid checks names against comma-separated extension lists that are compiled into
 * regexes on first use.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Text.RegularExpressions;

using SpaceBuilder.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;

using TunyNet.Utils;

namespace SpaceBuilder.Files.Components
{
    public class FileSection : Section
    {
        // ApplicationKey - synonym for parent UserName

        private string applicationKey = string.Empty;
        /// <summary>
        /// IsOwner compares this value against user names, ignoring case under current-culture
        /// rules.
        /// </summary>
        public string ApplicationKey
        {
            get { return applicationKey; }
            set { applicationKey = value; }
        }

        private int _totalThreads = 0;
        public int TotalThreads
        {
            get { return _totalThreads; }
            set { _totalThreads = value; }
        }

        private int _totalPosts = 0;
        public int TotalPosts
        {
            get { return _totalPosts; }
            set { _totalPosts = value; }
        }

        //
        // FileSection sorting and filtering helper properties
        private int points = 0;
        public int Points
        {
            get { return points; }
            set { points = value; }
        }


        private int hitTimes = 0;
        public int HitTimes
        {
            get { return hitTimes; }
            set { hitTimes = value; }
        }

        private int weekHitTimes = 0;
        public int WeekHitTimes
        {
            get { return weekHitTimes; }
            set { weekHitTimes = value; }
        }




        /// <summary>
        /// Returns true when the user's name equals ApplicationKey, ignoring case with
        /// current-culture rules; the user and its UserName must not be null here.
        /// </summary>
        protected virtual bool IsOwner(User user)
        {
            if (user.UserName.Equals(this.ApplicationKey, StringComparison.CurrentCultureIgnoreCase))
                return true;

            return false;
        }

        /// <summary> 
        ///  File section permission items
        /// </summary>
        /// 
        public override PermissionBase DefaultRolePermission
        {
            get
            {
                return new FileSectionPermission();
            }
        }

        /// <summary>
        /// Hands access checks to the static FileSectionPermission.AccessCheck; ValidatePermissions
        /// below likewise points to FileSectionPermission.Validate.
        /// </summary>
        public override AccessCheckDelegate AccessCheck
        {
            get
            {
                return new AccessCheckDelegate(FileSectionPermission.AccessCheck);
            }
        }

        public override ValidatePermissionsDelegate ValidatePermissions
        {
            get
            {
                return new ValidatePermissionsDelegate(FileSectionPermission.Validate);
            }
        }

        private FileSectionPermission ownerPermission = null;
        /// <summary>
        /// Built once per instance and then reused: the owner gets forum read, post and thread
        /// creation, post edit and delete, thread delete, poll voting and both section admin
        /// rights, all set to Allow. ResolvePermission hands this same object to owners, so any
        /// change made to it lasts for this section instance.
        /// </summary>
        public override PermissionBase OwnerPermission
        {
            get
            {
                if (ownerPermission == null)
                {
                    ownerPermission = new FileSectionPermission();

                    ownerPermission.SetBit(Permission.ReadForum, AccessControlEntry.Allow);
                    ownerPermission.SetBit(Permission.CreatePosts, AccessControlEntry.Allow);
                    ownerPermission.SetBit(Permission.CreateThreads, AccessControlEntry.Allow);
                    ownerPermission.SetBit(Permission.EditPosts, AccessControlEntry.Allow);
                    ownerPermission.SetBit(Permission.DeletePosts, AccessControlEntry.Allow);
                    ownerPermission.SetBit(Permission.DeleteThreads, AccessControlEntry.Allow);
                    ownerPermission.SetBit(Permission.VoteInPolls, AccessControlEntry.Allow);

                    ownerPermission.SetBit(Permission.AdminSectionPermissions, AccessControlEntry.Allow);
                    ownerPermission.SetBit(Permission.AdminSectionProperties, AccessControlEntry.Allow);
                }
                return ownerPermission;
            }
        }

        private Dictionary<string, PermissionBase> permissionSet = null;
        /// <summary>
        /// Loaded lazily from FileSectionPermissions.GetPermissions, which caches by section ID.
        /// Assigning null makes the next read load it again. Keys are looked up with lowercased
        /// role names, so entries stored under mixed-case names would not be found.
        /// </summary>
        public override Dictionary<string, PermissionBase> PermissionSet
        {
            get
            {
                if (permissionSet == null)
                    permissionSet = FileSectionPermissions.GetPermissions(SectionID);

                return permissionSet;
            }
            set { permissionSet = value; }
        }

        /// <summary>
        /// Owners short-circuit to OwnerPermission with no role merging. For anyone else, each role
        /// that has an entry is merged into the default in role order, and roles without an entry
        /// are skipped. Example: a user in roles Editors and Members where only "members" has an
        /// entry gets the default merged with that single entry.
        /// </summary>
        public override PermissionBase ResolvePermission(User user)
        {
            if (IsOwner(user))
                return OwnerPermission;

            PermissionBase resolvedPermission = DefaultRolePermission;
            string[] roles = Roles.GetUserRoleNames(user.UserID);
            PermissionBase rolePermission = null;

            foreach (string role in roles)
            {
                // TryGetValue resets rolePermission to null when the role has no entry, so the
                // previous role's entry is not merged a second time.
                PermissionSet.TryGetValue(role.ToLower(), out rolePermission);
                if (rolePermission != null)
                    resolvedPermission.Merge(rolePermission);
            }
            return resolvedPermission;
        }

        /// <summary>
        /// {0} is filled with the extension list, with commas turned into alternation: "exe,bat"
        /// gives ^.+\.(?:exe|bat)$, which matches "setup.EXE" under IgnoreCase; list entries are
        /// written without a leading dot.
        /// </summary>
        private static readonly string FileExtensionBasePattern = @"^.+\.(?:{0})$";
        /// <summary>
        /// Compiled on first use in IsFilenameValid and kept for the instance, so changing the
        /// extension lists afterwards leaves the patterns already built unchanged.
        /// </summary>
        private Regex _restrictedFileExtensionPattern = null;
        private Regex _allowedFileExtensionPattern = null;

        /// <summary>
        ///  File module settings
        /// </summary>
        /// 

        public bool EnableRssSyndication
        {
            get
            {
                // An empty stored value means the setting was never saved and yields the default;
                // stored text that is not a bool literal makes bool.Parse throw FormatException.
                // The other boolean settings below follow the same pattern.
                string value = GetExtendedAttribute("EnableRssSyndication");
                return value != string.Empty ? bool.Parse(value) : true;
            }
            set { this.SetExtendedAttribute("EnableRssSyndication", value.ToString()); }
        }

        public bool EnableTagsRss
        {
            get
            {
                string value = GetExtendedAttribute("EnableTagsRss");
                return value != string.Empty ? bool.Parse(value) : true;
            }
            set { this.SetExtendedAttribute("EnableTagsRss", value.ToString()); }
        }


        public bool EnableComments
        {
            get
            {
                string value = GetExtendedAttribute("EnableComments");
                return value != string.Empty ? bool.Parse(value) : true;
            }
            set { this.SetExtendedAttribute("EnableComments", value.ToString()); }
        }


        public bool ModerateComments
        {
            get
            {
                string value = GetExtendedAttribute("ModerateComments");
                // Defaults to false when unset, unlike EnableComments, which defaults to true.
                return value != string.Empty ? bool.Parse(value) : false;
            }
            set { this.SetExtendedAttribute("ModerateComments", value.ToString()); }
        }


        public bool EnableCommentNotification
        {
            get
            {
                string value = GetExtendedAttribute("EnableCommentNotification");
                return value != string.Empty ? bool.Parse(value) : false;
            }
            set { this.SetExtendedAttribute("EnableCommentNotification", value.ToString()); }
        }


        public bool EnableFileThreadNotification
        {
            get
            {
                string value = GetExtendedAttribute("EnableFileThreadNotification");
                return value != string.Empty ? bool.Parse(value) : false;
            }
            set { this.SetExtendedAttribute("EnableFileThreadNotification", value.ToString()); }
        }


        public bool EnableRatings
        {
            get
            {
                string value = GetExtendedAttribute("EnableRatings");
                return value != string.Empty ? bool.Parse(value) : true;
            }
            set { this.SetExtendedAttribute("EnableRatings", value.ToString()); }
        }


        public bool EnableDisclaimer
        {
            get
            {
                string value = GetExtendedAttribute("EnableDisclaimer");
                return value != string.Empty ? bool.Parse(value) : false;
            }
            set { this.SetExtendedAttribute("EnableDisclaimer", value.ToString()); }
        }


        public string RestrictedFileExtensions
        {
            get { return GetExtendedAttribute("RestrictedFileExtensions"); }
            set { this.SetExtendedAttribute("RestrictedFileExtensions", value); }
        }

        public string AllowedFileExtensions
        {
            get { return GetExtendedAttribute("AllowedFileExtensions"); }
            set { this.SetExtendedAttribute("AllowedFileExtensions", value); }
        }

        public bool EnableExternalLinks
        {
            get
            {
                string value = GetExtendedAttribute("EnableExternalLinks");
                return value != string.Empty ? bool.Parse(value) : true;
            }
            set { this.SetExtendedAttribute("EnableExternalLinks", value.ToString()); }
        }

        /// <summary>
        /// The restricted list is checked first and wins, so a name that matches it fails even if
        /// it also matches the allowed list. When an allowed list is set, the name must match it,
        /// and an empty list imposes no check. Example: restricted "exe" with allowed "zip,exe"
        /// rejects "a.exe" and "a.txt" but accepts "a.zip".
        /// </summary>
        public bool IsFilenameValid(string fileName)
        {

            if (!ValueHelper.IsNullOrEmpty(RestrictedFileExtensions))
            {
                if (_restrictedFileExtensionPattern == null)
                    _restrictedFileExtensionPattern = new Regex(string.Format(FileExtensionBasePattern, RestrictedFileExtensions.Replace(',', '|')), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

                if (_restrictedFileExtensionPattern.IsMatch(fileName))
                    return false;
            }

            if (!ValueHelper.IsNullOrEmpty(AllowedFileExtensions))
            {
                if (_allowedFileExtensionPattern == null)
                    _allowedFileExtensionPattern = new Regex(string.Format(FileExtensionBasePattern, AllowedFileExtensions.Replace(',', '|')), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

                if (!_allowedFileExtensionPattern.IsMatch(fileName))
                    return false;
            }

            return true;

        }

        public override ApplicationType ApplicationType
        {
            get { return ApplicationType.FileSection; }
        }

        /// <summary>
        /// Checks run in order: CreatePosts permission on this section, then the section's
        /// EnableComments setting, then the site rule for anonymous posting; the first check that
        /// fails returns false.
        /// </summary>
        public bool EnableNewComments(User user)
        {
            // Make sure the current user has been assigned the "CreatePosts" permission
            // Otherwise they can't make posts at all.
            if (!SpaceBuilder.Posts.Permissions.Permissions.ValidatePermissions(this, Permission.CreatePosts, user))
                return false;

            if (!EnableComments)
                return false;

            // Anonymous users...can they make comments?
            if (user.IsAnonymous && !SiteSettingsManager.GetSiteSettings().EnableAnonymousUserPosting)
                return false;

            return true;
        }
    }
}
