/*
 * Extends a post category with a featured picture that is loaded lazily and shown only when the
 * current user may see it. HasFeaturedPicture drives both FeaturedPicture and ThumbnailURL, and on
 * first use it loads FeaturedPost through Pictures.GetPicture. Parse builds an instance from a
 * plain category by copying its stored fields but not the FeaturedPost object, so a parsed
 * category fetches it on first access.
 */
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Permissions;

namespace SpaceBuilder.Galleries.Components
{
    /// <summary>
    /// Represents a gallery category
    /// </summary>
    public class GalleryPostCategory : PostCategory
    {
        public GalleryPostCategory()
        {
        }

        /// <summary>
        /// Whether the category has a featured picture the current user may see
        /// </summary>
        public bool HasFeaturedPicture
        {
            get
            {
                // Returns false without any lookup when the base reports no featured post.
                if (!HasFeaturedPost)
                    return false;

                if (FeaturedPost == null)
                {
                    // Any exception from the lookup is treated like a null result: the category
                    // simply has no featured picture, rather than the page failing.
                    try
                    {
                        FeaturedPost = Pictures.GetPicture(FeaturedPostID);

                        if (FeaturedPost == null)
                            return false;
                    }
                    catch
                    {
                        return false;
                    }
                }

                // Users with view permission on the picture's gallery see it whatever its public
                // flag; other users see it only when it is a Picture marked public.
                if (Permissions.ValidatePermissions(FeaturedPost.Section, Permission.View, SBContext.Current.User))
                    return true;

                Picture picture = FeaturedPost as Picture;

                if (picture != null)
                    return picture.IsPublic;
                else
                    return false;
            }
        }

        public Picture FeaturedPicture
        {
            get
            {
                if (HasFeaturedPicture)
                    return (Picture)FeaturedPost;
                else
                    return null;
            }
            set
            {
                // A null value or one with a PostID of zero or less clears the feature, storing -1
                // as the id and null as the post.
                if (value != null && value.PostID > 0)
                {
                    FeaturedPostID = value.PostID;
                    FeaturedPost = value;
                }
                else
                {
                    FeaturedPostID = -1;
                    FeaturedPost = null;
                }
            }
        }

        public string ThumbnailURL
        {
            get
            {
                // Falls back to the gallery's default highlight image whenever the featured
                // picture is missing or hidden from the current user.
                if (HasFeaturedPicture)
                    return GalleryUrls.Instance().IconURL(FeaturedPicture);
                else
                    return GalleryUrls.Instance().DefaultHighlightImage;
            }
        }

        /// <summary>
        /// Copies ten fields; any other base members keep their defaults in the new instance.
        /// </summary>
        public static GalleryPostCategory Parse(PostCategory postCategory)
        {
            GalleryPostCategory category = new GalleryPostCategory();

            category.CategoryID = postCategory.CategoryID;
            category.FeaturedPostID = postCategory.FeaturedPostID;
            category.SectionID = postCategory.SectionID;
            category.CategoryName = postCategory.CategoryName;
            category.IsEnabled = postCategory.IsEnabled;
            category.ParentID = postCategory.ParentID;
            category.Description = postCategory.Description;
            category.CreateDate = postCategory.CreateDate;
            category.TotalThreads = postCategory.TotalThreads;
            category.MostRecentPostDate = postCategory.MostRecentPostDate;

            return category;
        }
    }
}
