using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 地区
    /// An area (a country, province or city).
    /// </summary>
    [Serializable]
    public class Area
    {
        private int areaID;
        public int AreaID
        {
            get { return areaID; }
            set { areaID = value; }
        }

        private int parentID;
        /// <summary>
        /// 上级地区，顶级地区为 0
        /// The area this one belongs to; 0 for a top area.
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
    }
}
