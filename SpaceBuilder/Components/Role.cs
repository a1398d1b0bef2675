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
    }
}
