using System;
using System.Collections;

namespace SpaceBuilder.VCards.Items
{
    /// <summary>
    /// VCard 组织（ORG）：名称、部门和网址
    /// A vCard organization (ORG): its name, its units and its web address.
    /// </summary>
    [Serializable]
    public class Organization
    {
        private string name = string.Empty;
        private string url = string.Empty;
        private ArrayList units = new ArrayList();

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string URL
        {
            get { return url; }
            set { url = value; }
        }

        public void AddUnit(string unit)
        {
            units.Add(unit);
        }

        /// <summary>
        /// 部门，按添加的顺序
        /// The units, in the order they were added.
        /// </summary>
        public string[] ListUnits()
        {
            return (string[])units.ToArray(typeof(string));
        }
    }
}
