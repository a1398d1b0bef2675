/*
 * Gallery section entity. Counters are held in fields, while most settings are extended attributes
 * on the base Section under string keys, parsed on read with a default when the attribute is
 * empty. It also supplies the gallery's permission model. The owner, found by matching the user
 * name to the application key, gets a fixed set of allowed bits. Any other user gets a fresh
 * default GalleryPermission merged with the entry for each role they hold; those entries come from
 * GalleryPermissions and are loaded once per instance. The URL and the referral filter are derived
 * from the application key through UserUrls.
 */
using System;
using System.Collections.Generic;
using TunyNet.Caching;
using TunyNet.Data.Utils;
using TunyNet.Utils;
using TunyNet.Common;
using TunyNet.ImageMetadata.Exif;
using SpaceBuilder.Galleries.Configuration;
using SpaceBuilder.Configuration;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Permissions;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Galleries.Components
{
    public class Gallery : Section
    {
        /// <summary>
        /// The counters default to zero and are plain stored values; nothing in this class updates
        /// them.
        /// </summary>
        int _postCount = 0;
        int _commentCount = 0;
        string applicationKey = string.Empty;
        int points = 0;
        int hitTimes = 0;
        int weekHitTimes = 0;
        /// <summary>
        /// Built on the first read of OwnerPermission and then reused for this instance.
        /// </summary>
        GalleryPermission ownerPermission = null;
        /// <summary>
        /// Loaded lazily by section ID; null means it has not been loaded yet.
        /// </summary>
        Dictionary<string, PermissionBase> permissionSet = null;
        /// <summary>
        /// Parsed form of the DisplayExifProperties attribute, filled on first read.
        /// </summary>
        string[] displayExifProperties = null;

        public Gallery() : base() { }

        public string ApplicationKey
        {
            get { return this.applicationKey; }
            set { this.applicationKey = value; }
        }

        public int PostCount
        {
            get { return this._postCount; }
            set { this._postCount = value; }
        }

        public int CommentCount
        {
            get { return this._commentCount; }
            set { this._commentCount = value; }
        }

        public int Points
        {
            get { return points; }
            set { points = value; }
        }

        public int HitTimes
        {
            get { return this.hitTimes; }
            set { this.hitTimes = value; }
        }

        public int WeekHitTimes
        {
            get { return this.weekHitTimes; }
            set { this.weekHitTimes = value; }
        }

        public bool EnableRss
        {
            // GetBool supplies the shown default. The setter stores the bool as text such as
            // "True".
            get { return GetBool("EnableRss", true); }
            set { this.SetExtendedAttribute("EnableRss", value.ToString()); }
        }

        public bool EnableContact
        {
            get { return GetBool("EnableContact", false); }
            set { this.SetExtendedAttribute("EnableContact", value.ToString()); }
        }

        public bool EnableTrackbacks
        {
            get { return GetBool("EnableTrackbacks", true); }
            set { this.SetExtendedAttribute("EnableTrackbacks", value.ToString()); }
        }

        public int CommentExpirationDays
        {
            get
            {
                // Stored under the short key "ced". A missing or blank value reads as 999999 days;
                // any other value is parsed as an integer.
                string keepDays = GetExtendedAttribute("ced");
                if (keepDays == null || keepDays.Trim().Length == 0)
                    return 999999;

                return int.Parse(keepDays);
            }
            set { this.SetExtendedAttribute("ced", value.ToString()); }
        }

        public string Langugage
        {
            // The culture name defaults to zh-CN when no value is set.
            get { return GetString("Language", "zh-CN"); }
            set { this.SetExtendedAttribute("Language", value); }
        }

        public string AboutTitle
        {
            // The fallback always begins with "About ", e.g. "About Travel" for a section named
            // Travel. When this default is used the title is not empty, so HasAbout is true.
            get { return GetString("aboutTitle", "About " + this.SectionName); }
            set { SetExtendedAttribute("aboutTitle", value); }
        }

        public string AboutDescription
        {
            get { return this.GetExtendedAttribute("aboutDescription"); }
            set { SetExtendedAttribute("aboutDescription", value); }
        }

        public bool HasAbout
        {
            get
            {
                // True if either the title or the description is non-empty.
                return (!ValueHelper.IsNullOrEmpty(this.AboutTitle)
                    || !ValueHelper.IsNullOrEmpty(this.AboutDescription));
            }
        }

        public int ImageQuota
        {
            get
            {
                // -1 means no quota is stored. Only the empty string counts as unset here.
                string iquota = this.GetExtendedAttribute("ImageQuota");
                if (iquota != string.Empty)
                    return int.Parse(iquota);
                else
                    return -1;
            }
            set
            {
                // The setter stores every negative value as "-1", e.g. -5 is stored as "-1", so
                // reads only ever see -1 or a non-negative value written through this setter.
                if (value < 0)
                    SetExtendedAttribute("ImageQuota", "-1");
                else
                    SetExtendedAttribute("ImageQuota", value.ToString());
            }
        }

        public int DiskQuota
        {
            get
            {
                string dquota = this.GetExtendedAttribute("DiskQuota");
                // Same -1 convention as ImageQuota, but a stored value that fails to parse also
                // reads as -1 because the exception is caught.
                try
                {
                    if (dquota != string.Empty)
                        return int.Parse(dquota);
                }
                catch { }
                return -1;
            }
            set
            {
                if (value < 0)
                    SetExtendedAttribute("DiskQuota", "-1");
                else
                    SetExtendedAttribute("DiskQuota", value.ToString());
            }
        }

        protected virtual bool IsOwner(User user)
        {
            // Ownership is a case-insensitive match of the user name against the application key,
            // using current-culture rules, e.g. user "Alice" owns key "alice".
            if (user.UserName.Equals(this.ApplicationKey, StringComparison.CurrentCultureIgnoreCase))
                return true;

            return false;
        }

        public override PermissionBase DefaultRolePermission
        {
            // Returns a new object on every read, so ResolvePermission merges role permissions
            // into a fresh instance each time.
            get { return new GalleryPermission(); }
        }

        public override AccessCheckDelegate AccessCheck
        {
            get { return GalleryPermission.AccessCheck; }
        }

        public override ValidatePermissionsDelegate ValidatePermissions
        {
            get { return GalleryPermission.Validate; }
        }

        public override PermissionBase OwnerPermission
        {
            get
            {
                // Built once per instance. It allows listing, viewing, editing and deleting posts,
                // creating, listing and deleting attachments, and managing and listing the
                // section.
                if (this.ownerPermission == null)
                {
                    this.ownerPermission = new GalleryPermission();
                    this.ownerPermission.SetBit(Permission.ListPost, AccessControlEntry.Allow);
                    this.ownerPermission.SetBit(Permission.EditPost, AccessControlEntry.Allow);
                    this.ownerPermission.SetBit(Permission.ViewPost, AccessControlEntry.Allow);
                    this.ownerPermission.SetBit(Permission.CreatePostAttachment, AccessControlEntry.Allow);
                    this.ownerPermission.SetBit(Permission.ListPostAttachment, AccessControlEntry.Allow);
                    this.ownerPermission.SetBit(Permission.DeletePostAttachment, AccessControlEntry.Allow);
                    this.ownerPermission.SetBit(Permission.ManageSection, AccessControlEntry.Allow);
                    this.ownerPermission.SetBit(Permission.DeletePost, AccessControlEntry.Allow);
                    this.ownerPermission.SetBit(Permission.ListSection, AccessControlEntry.Allow);
                }
                return this.ownerPermission;
            }
        }

        public override Dictionary<string, PermissionBase> PermissionSet
        {
            get
            {
                // Lazy load. Assigning null through the setter causes a reload on the next read.
                if (this.permissionSet == null)
                    this.permissionSet = GalleryPermissions.GetPermissions(this.SectionID);

                return this.permissionSet;
            }
            set
            {
                this.permissionSet = value;
            }
        }

        public override PermissionBase ResolvePermission(User user)
        {
            // The owner gets the fixed owner set directly, and role permissions are not merged for
            // the owner.
            if (IsOwner(user)) 
                return this.OwnerPermission;

            PermissionBase finalPerm = this.DefaultRolePermission;
            // Roles are looked up by role name, lowercased below, so PermissionSet keys must be
            // lowercase to match.
            string[] roleNames = Roles.GetUserRoleNames(user.UserID);

            PermissionBase permission = null;
            foreach (string roleName in roleNames)
            {
                // TryGetValue resets permission to null on a miss, so a role with no entry never
                // reuses the previous role's permission.
                this.PermissionSet.TryGetValue(roleName.ToLower(), out permission);
                if (permission != null)
                    finalPerm.Merge(permission);
            }

            return finalPerm;
        }

        public string[] DisplayExifProperties
        {
            get
            {
                if (displayExifProperties == null)
                {
                    // The stored attribute is used only if it is non-empty and contains a colon.
                    // Otherwise six default EXIF tags are used. Each entry has the form
                    // "directoryTypeFullName:tagNumber".
                    if (this.GetExtendedAttribute("DisplayExifProperties") != string.Empty
                        && this.GetExtendedAttribute("DisplayExifProperties").IndexOf(":") > -1)
                    {
                        // Splitting is on commas only; the colon check above tests the whole
                        // string, not each entry.
                        displayExifProperties = this.GetExtendedAttribute("DisplayExifProperties").Split(',');
                    }
                    else
                    {
                        // The defaults are camera model, original date and time, exposure time,
                        // aperture, focal length and flash, each written as ExifDirectory's full
                        // type name, a colon, then the tag's integer value.
                        displayExifProperties = new string[] {typeof(ExifDirectory).FullName + ":" + (int)ExifTags.Model,
                        typeof(ExifDirectory).FullName + ":" + (int)ExifTags.DateTimeOriginal,
                        typeof(ExifDirectory).FullName + ":" + (int)ExifTags.ExposureTime,
                        typeof(ExifDirectory).FullName + ":" + (int)ExifTags.ApertureValue,
                        typeof(ExifDirectory).FullName + ":" + (int)ExifTags.FocalLength,
                        typeof(ExifDirectory).FullName + ":" + (int)ExifTags.Flash};
                    }
                }
                return displayExifProperties;
            }

            set
            {
                // The cached array and the attribute are updated together, so the next read
                // returns the new list without parsing it again.
                displayExifProperties = value;
                SetExtendedAttribute("DisplayExifProperties", string.Join(",", value));
            }
        }

        public GalleryThreadSortBy ThreadSortBy
        {
            get
            {
                // The value is the enum member name written by the setter; an empty value means
                // MostRecent.
                string fromat = GetExtendedAttribute("ThreadSortBy");
                if (fromat != string.Empty)
                    return (GalleryThreadSortBy)Enum.Parse(typeof(GalleryThreadSortBy), fromat);
                else
                    return GalleryThreadSortBy.MostRecent;
            }
            set { SetExtendedAttribute("ThreadSortBy", value.ToString()); }
        }

        public SortOrder ThreadSortOrder
        {
            get
            {
                // Same name-based storage as ThreadSortBy; an empty value means Descending.
                string fromat = GetExtendedAttribute("ThreadSortOrder");
                if (fromat != string.Empty)
                    return (SortOrder)Enum.Parse(typeof(SortOrder), fromat);
                else
                    return SpaceBuilder.Components.SortOrder.Descending;
            }
            set { SetExtendedAttribute("ThreadSortOrder", value.ToString()); }
        }

        public bool EnableComments
        {
            get
            {
                // Stored as "True" or "False" text by the setter; an empty value reads as true.
                string fromat = GetExtendedAttribute("EnableComments");
                if (fromat != string.Empty)
                    return bool.Parse(fromat);
                else
                    return true;
            }
            set { SetExtendedAttribute("EnableComments", value.ToString()); }
        }

        public bool ModerateComments
        {
            get
            {
                // An empty value reads as false, so moderation is off until it is set.
                string fromat = GetExtendedAttribute("ModerateComments");
                if (fromat != string.Empty)
                    return bool.Parse(fromat);
                else
                    return false;
            }
            set { SetExtendedAttribute("ModerateComments", value.ToString()); }
        }

        public bool EnableRatings
        {
            get
            {
                string fromat = GetExtendedAttribute("EnableRatings");
                if (fromat != string.Empty)
                    return bool.Parse(fromat);
                else
                    return true;
            }
            set { SetExtendedAttribute("EnableRatings", value.ToString()); }
        }

        public bool EnableExif
        {
            get
            {
                string fromat = GetExtendedAttribute("EnableExif");
                if (fromat != string.Empty)
                    return bool.Parse(fromat);
                else
                    return true;
            }
            set { SetExtendedAttribute("EnableExif", value.ToString()); }
        }

        public bool EnableOrderPrints
        {
            get
            {
                string fromat = GetExtendedAttribute("EnableOrderPrints");
                if (fromat != string.Empty)
                    return bool.Parse(fromat);
                else
                    return true;
            }
            set { SetExtendedAttribute("EnableOrderPrints", value.ToString()); }
        }

        public string Url
        {
            // Computed from the application key on every read, not stored.
            get { return UserUrls.Instance().ViewGallery(this.ApplicationKey); }
        }

        public string ReferralFilter
        {
            get
            {
                // Lowercases the URL and removes each listed page name wherever it occurs. For
                // example, a URL ending in "/ViewGallery.aspx" loses that suffix after
                // lowercasing.
                return Url.ToLower().Replace("/default.aspx", string.Empty)
                    .Replace("/viewpicture.aspx", string.Empty)
                    .Replace("/viewgallery.aspx", string.Empty)
                    .Replace("/viewcatagory.aspx", string.Empty)
                    .Replace("/viewexif.aspx", string.Empty)
                    .Replace("/slideshow.aspx", string.Empty);
            }
        }

        public override ApplicationType ApplicationType
        {
            // A fixed gallery type that the base Section uses to tell applications apart.
            get { return ApplicationType.Gallery; }
        }
    }
}
