using System;
using SpaceBuilder.Components;
using SpaceBuilder.Posts.Components;

namespace SpaceBuilder.Posts.Permissions
{
    /// <summary>
    /// 检查用户在版块中的权限，出错时返回false
    /// Checks a user's permission in a section; false when it is refused.
    /// </summary>
    public delegate bool ValidatePermissionsDelegate(Section section, Permission permission, User user, Post post);

    /// <summary>
    /// 检查用户在版块中的权限，不允许时拒绝访问
    /// Checks a user's permission in a section and refuses access when it is not allowed.
    /// </summary>
    public delegate void AccessCheckDelegate(Section section, Permission permission, User user, Post post);

    /// <summary>
    /// 权限检查：按版块所属应用的规则
    /// Permission checks, by the rules of the section's application.
    /// </summary>
    public static class Permissions
    {
        public static bool ValidatePermissions(Section section, Permission permission, User user)
        {
            return ValidatePermissions(section, permission, user, null);
        }

        public static bool ValidatePermissions(Section section, Permission permission, User user, Post post)
        {
            if (section == null)
                return false;
            return section.ValidatePermissions(section, permission, user, post);
        }
    }
}
