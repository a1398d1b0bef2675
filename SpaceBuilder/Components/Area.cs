using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 地区，可以有下级地区
    /// An area, which may hold lower areas.
    /// </summary>
    [Serializable]
    public class Area
    {
        private int areaID = 0;
        public int AreaID
        {
            get { return areaID; }
            set { areaID = value; }
        }

        private int parentID = 0;
        /// <summary>
        /// 上级地区的ID，顶级地区为0
        /// The upper area's ID; 0 for a top-level one.
        /// </summary>
        public int ParentID
        {
            get { return parentID; }
            set { parentID = value; }
        }

        private string name = string.Empty;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private int depth = 0;
        /// <summary>
        /// 在地区树中的深度，顶级为0
        /// The depth in the tree of areas; 0 at the top.
        /// </summary>
        public int Depth
        {
            get { return depth; }
            set { depth = value; }
        }

        private int childCount = 0;
        public int ChildCount
        {
            get { return childCount; }
            set { childCount = value; }
        }
    }
}
