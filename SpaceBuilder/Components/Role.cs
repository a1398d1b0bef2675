using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 用户角色
    /// A role of users.
    /// </summary>
    [Serializable]
    public class Role
    {
        private int roleID = 0;
        public int RoleID
        {
            get { return roleID; }
            set { roleID = value; }
        }

        private string roleName = string.Empty;
        public string RoleName
        {
            get { return roleName; }
            set { roleName = value; }
        }

        private string description = string.Empty;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// 显示的名称：有说明时为说明，否则为角色名
        /// The name shown: the description, or the role's name when there is none.
        /// </summary>
        public string FriendlyRoleName
        {
            get { return string.IsNullOrEmpty(description) ? roleName : description; }
        }

        /// <summary>
        /// 角色ID相同的角色相等
        /// Roles with the same RoleID are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            Role role = obj as Role;
            return role != null && role.RoleID == roleID;
        }

        public override int GetHashCode()
        {
            return roleID;
        }
    }
}
