using System;

namespace SpaceBuilder.VCards.Items
{
    /// <summary>
    /// VCard 电子邮件
    /// A vCard e-mail address and its type (INTERNET, X400...).
    /// </summary>
    [Serializable]
    public class EmailAddress
    {
        private string address = string.Empty;
        private string emailAddressType = string.Empty;

        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        public string EmailAddressType
        {
            get { return emailAddressType; }
            set { emailAddressType = value; }
        }
    }
}
