/*
 * Holds the company profile that a User of type Company carries: a contact person and their job
 * title, a phone and fax, an area ID, a postal address and postcode, and a web address. Each
 * property only stores and returns its value, with no checks.
 */
using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 企业用户：用户加上企业资料
    /// A company: a user with a company's profile.
    /// </summary>
    [Serializable]
    public class CompanyUser : User
    {
        public CompanyUser()
        {
            // Sets the inherited UserType when the object is built, so each instance reports
            // Company before any other field is set.
            UserType = UserType.Company;
        }

        /// <summary>
        /// The string fields start as empty strings, so an unset field reads as "" rather than
        /// null; a setter stores null if it is given one.
        /// </summary>
        private string linkman = string.Empty;
        /// <summary>
        /// 联系人
        /// The contact person.
        /// </summary>
        public string Linkman
        {
            get { return linkman; }
            set { linkman = value; }
        }

        private string linkmanDuty = string.Empty;
        /// <summary>
        /// 联系人职务
        /// The contact person's job title.
        /// </summary>
        public string LinkmanDuty
        {
            get { return linkmanDuty; }
            set { linkmanDuty = value; }
        }

        private string linkTel = string.Empty;
        /// <summary>
        /// 联系电话
        /// The contact telephone number.
        /// </summary>
        public string LinkTel
        {
            get { return linkTel; }
            set { linkTel = value; }
        }

        private string fax = string.Empty;
        public string Fax
        {
            get { return fax; }
            set { fax = value; }
        }

        /// <summary>
        /// Starts at 0 until it is set.
        /// </summary>
        private int areaID;
        public int AreaID
        {
            get { return areaID; }
            set { areaID = value; }
        }

        private string address = string.Empty;
        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        private string postcode = string.Empty;
        public string Postcode
        {
            get { return postcode; }
            set { postcode = value; }
        }

        private string webAddress = string.Empty;
        public string WebAddress
        {
            get { return webAddress; }
            set { webAddress = value; }
        }
    }
}
