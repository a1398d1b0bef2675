using System;
using System.Collections;

namespace SpaceBuilder.VCards.Items
{
    /// <summary>
    /// VCard 联系人：个人认同、组织认同、通讯方式、地址、网址和附注
    /// A vCard contact: personal and organizational identity, communications, addresses, web
    /// address and note. The parts a card lacks are null.
    /// </summary>
    [Serializable]
    public class Contact
    {
        private PersonalIdentity personalIdentity;
        private OrganizationalIdentity organizationalIdentity;
        private Communications communications;
        private ArrayList addresses = new ArrayList();
        private string url = string.Empty;
        private string note;

        public PersonalIdentity PersonalIdentity
        {
            get { return personalIdentity; }
            set { personalIdentity = value; }
        }

        public bool HasPersonalIdentity()
        {
            return personalIdentity != null;
        }

        public OrganizationalIdentity OrganizationalIdentity
        {
            get { return organizationalIdentity; }
            set { organizationalIdentity = value; }
        }

        public bool HasOrganizationalIdentity()
        {
            return organizationalIdentity != null;
        }

        public Communications Communications
        {
            get { return communications; }
            set { communications = value; }
        }

        public bool HasCommunications()
        {
            return communications != null;
        }

        /// <summary>
        /// 地址（Address）
        /// The addresses (Address), in the order they were added.
        /// </summary>
        public ArrayList Addresses
        {
            get { return addresses; }
        }

        public void AddAddress(Address address)
        {
            addresses.Add(address);
        }

        /// <summary>
        /// 网址（URL）
        /// The web address (URL).
        /// </summary>
        public string URL
        {
            get { return url; }
            set { url = value; }
        }

        /// <summary>
        /// 附注（NOTE），没有时为 null
        /// The note (NOTE); null when there is none.
        /// </summary>
        public string Note
        {
            get { return note; }
            set { note = value; }
        }
    }
}
