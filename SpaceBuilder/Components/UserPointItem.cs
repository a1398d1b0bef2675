/*
 * Holds one point item: its key, the group of items it belongs to, a name and description, and a
 * float amount for each of the four kinds in UserPointCategory (basic, report, credit, trade). The
 * four Has flags tell which of those amounts are nonzero, and Clone gives a separate copy whose
 * properties can be set freely.
 */
using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 积分项：一种行为在四种积分上各得多少分
    /// A point item: how many points of each of the four kinds an action earns.
    /// </summary>
    [Serializable]
    public class UserPointItem
    {
        /// <summary>
        /// The item's key; left unset, it is 0, which no UserPointItemEnum member has.
        /// </summary>
        private UserPointItemEnum itemID;
        public UserPointItemEnum ItemID
        {
            get { return itemID; }
            set { itemID = value; }
        }

        /// <summary>
        /// Defaults to the basic group, so an item whose group is never set counts among the basic
        /// point items.
        /// </summary>
        private CategoryOfPoint category = CategoryOfPoint.BasicPointItems;
        public CategoryOfPoint Category
        {
            get { return category; }
            set { category = value; }
        }

        private string itemName = string.Empty;
        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; }
        }

        private string description = string.Empty;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Pairs with UserPointCategory.Basic; it starts at 0, which HasBasicPoints reads as giving
        /// none.
        /// </summary>
        private float basicPoints = 0;
        public float BasicPoints
        {
            get { return basicPoints; }
            set { basicPoints = value; }
        }

        private float reportPoints = 0;
        public float ReportPoints
        {
            get { return reportPoints; }
            set { reportPoints = value; }
        }

        private float creditPoints = 0;
        public float CreditPoints
        {
            get { return creditPoints; }
            set { creditPoints = value; }
        }

        private float tradePoints = 0;
        public float TradePoints
        {
            get { return tradePoints; }
            set { tradePoints = value; }
        }

        /// <summary>
        /// 是否有基本积分（不为0）
        /// Whether the item gives basic points (not 0).
        /// </summary>
        public bool HasBasicPoints
        {
            // An exact test against 0, so any other value counts, negative or fractional: -0.5
            // gives true.
            get { return basicPoints != 0; }
        }

        public bool HasReportPoints
        {
            get { return reportPoints != 0; }
        }

        public bool HasCreditPoints
        {
            get { return creditPoints != 0; }
        }

        public bool HasTradePoints
        {
            get { return tradePoints != 0; }
        }

        /// <summary>
        /// 复制一份，修改它不影响缓存中的积分项
        /// A copy, which can be changed without touching the cached item.
        /// </summary>
        public UserPointItem Clone()
        {
            // MemberwiseClone copies every field, and all of them are enums, floats or strings, so
            // setting a property on the copy never changes the original.
            return (UserPointItem)MemberwiseClone();
        }
    }
}
