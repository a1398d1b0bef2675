/*
 * Maps the vCard TITLE item to and from a contact's organizational identity: reading sets the
 * title, creating the identity first when the contact has none, and writing emits one TITLE item
 * only when the title is not blank.
 */
using System;
using SpaceBuilder.VCards.Items;
using SpaceBuilder.VCards.Utils;

namespace SpaceBuilder.VCards.IO
{
    /// <summary>
    /// 职位处理器。
    /// 处理：TITLE。
    /// The job title handler: TITLE.
    /// </summary>
    public class TITLEItemHandler : ItemHandler
    {
        public virtual void HandleItem(Contact ct, VCardItem item)
        {
            OrganizationalIdentity oi = ct.OrganizationalIdentity;
            if (oi == null)
            {
                oi = new OrganizationalIdentity();
                ct.OrganizationalIdentity = oi;
            }
            // Each call overwrites Title, so of several TITLE items the last one handled is kept.
            oi.Title = item.DecodedValue;
        }

        public virtual VCardItem[] CreateItems(Contact ct)
        {
            if (!ct.HasOrganizationalIdentity() || !StringUtil.IsValidString(ct.OrganizationalIdentity.Title))
                return new VCardItem[0];
            return new VCardItem[] { new VCardItem(VCardToken.TITLE, ct.OrganizationalIdentity.Title) };
        }
    }
}
