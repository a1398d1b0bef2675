/*
 * Holds one vCard address as plain settable values with no parsing or checks; each property reads
 * and writes its own backing field directly.
 */
using System;

namespace SpaceBuilder.VCards.Items
{
    /// <summary>
    /// VCard 地址（ADR）：街道、城市、省份、邮编、国家，和住宅、单位的标记
    /// A vCard address (ADR): street, city, region, postal code and country, marked home or work.
    /// </summary>
    [Serializable]
    public class Address
    {
        /// <summary>
        /// Home and Work are separate flags, so an address can be marked both, either or neither;
        /// both start false.
        /// </summary>
        private bool home;
        private bool work;
        /// <summary>
        /// The text parts start as empty strings, so an unset part reads as "" rather than null,
        /// though the setters still accept null.
        /// </summary>
        private string street = string.Empty;
        private string city = string.Empty;
        private string region = string.Empty;
        private string postalCode = string.Empty;
        private string country = string.Empty;

        public bool Home
        {
            get { return home; }
            set { home = value; }
        }

        public bool Work
        {
            get { return work; }
            set { work = value; }
        }

        public string Street
        {
            get { return street; }
            set { street = value; }
        }

        public string City
        {
            get { return city; }
            set { city = value; }
        }

        /// <summary>
        /// 省份
        /// The region (state or province).
        /// </summary>
        public string Region
        {
            get { return region; }
            set { region = value; }
        }

        /// <summary>
        /// The postal code is kept as text, so leading zeros and letters stay as given.
        /// </summary>
        public string PostalCode
        {
            get { return postalCode; }
            set { postalCode = value; }
        }

        public string Country
        {
            get { return country; }
            set { country = value; }
        }
    }
}
