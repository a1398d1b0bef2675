/*
 * Holds a contact's title, role and organization; title and role start as empty strings, and the
 * organization stays null until set, which HasOrganization reports.
 */
using System;

namespace SpaceBuilder.VCards.Items
{
    /// <summary>
    /// VCard 组织认同：职位（TITLE）、职责（ROLE）和组织（ORG）
    /// A vCard contact's organizational identity: title (TITLE), role (ROLE) and organization
    /// (ORG).
    /// </summary>
    [Serializable]
    public class OrganizationalIdentity
    {
        private string title = string.Empty;
        private string role = string.Empty;
        /// <summary>
        /// Null until assigned, so test HasOrganization before using it.
        /// </summary>
        private Organization organization;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Role
        {
            get { return role; }
            set { role = value; }
        }

        public Organization Organization
        {
            get { return organization; }
            set { organization = value; }
        }

        public bool HasOrganization()
        {
            return organization != null;
        }
    }
}
