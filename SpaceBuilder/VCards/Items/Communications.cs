using System;
using System.Collections;

namespace SpaceBuilder.VCards.Items
{
    /// <summary>
    /// VCard 通讯方式：电话号码（TEL）和电子邮件（EMAIL）
    /// A vCard contact's phone numbers (TEL) and e-mail addresses (EMAIL).
    /// </summary>
    [Serializable]
    public class Communications
    {
        private ArrayList phoneNumbers = new ArrayList();
        private ArrayList emailAddresses = new ArrayList();
        private EmailAddress preferredEmail;

        /// <summary>
        /// 电话号码（PhoneNumber）
        /// The phone numbers (PhoneNumber).
        /// </summary>
        public ArrayList PhoneNumbers
        {
            get { return phoneNumbers; }
        }

        public void AddPhoneNumber(PhoneNumber number)
        {
            phoneNumbers.Add(number);
        }

        /// <summary>
        /// 电子邮件（EmailAddress）
        /// The e-mail addresses (EmailAddress).
        /// </summary>
        public ArrayList EmailAddresses
        {
            get { return emailAddresses; }
        }

        public int EmailAddressCount
        {
            get { return emailAddresses.Count; }
        }

        public void AddEmailAddress(EmailAddress address)
        {
            emailAddresses.Add(address);
        }

        /// <summary>
        /// 首选电子邮件，没有时为 null
        /// The preferred e-mail address; null when none is marked.
        /// </summary>
        public EmailAddress PreferredEmail
        {
            get { return preferredEmail; }
            set { preferredEmail = value; }
        }

        public bool IsPreferredEmailAddress(EmailAddress address)
        {
            return address != null && address == preferredEmail;
        }
    }
}
