/*
 * Pairs a role with an image quota and a disk quota, both -1 after construction. The name is
 * copied from the role found by ID and stays null when no role is found.
 */
using SpaceBuilder.Components;

namespace SpaceBuilder.Galleries.Components
{
    public class GalleryRoleQuota
    {
        int roleID;
        string name;
        int imageQuota;
        int diskQuota;

        public GalleryRoleQuota(int roleID)
        {
            Role role = Roles.GetRole(roleID);
            if (role != null)
                this.name = role.RoleName;
            // The ID is stored even when the role lookup returns null.
            this.roleID = roleID;
            // -1 is the value Gallery's quota getters return when no quota is stored.
            this.imageQuota = -1;
            this.diskQuota = -1;
        }

        public int RoleID 
        {
            get { return roleID; }
            set { roleID = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        
        public int ImageQuota
        {
            get { return imageQuota; }
            set { imageQuota = value; }
        }

        public int DiskQuota
        {
            get { return diskQuota; }
            set { diskQuota = value; }
        }
    }
}
