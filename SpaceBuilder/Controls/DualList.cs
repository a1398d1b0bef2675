using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 双列表：左边是可选的项，右边是选中的项，选中的项用按钮在两边之间移动
    /// A dual list: the items to choose from on the left, the chosen ones on the right; the
    /// buttons move the selected items from one side to the other.
    /// </summary>
    public class DualList : CompositeControl
    {
        private ListBox left;
        private ListBox right;

        protected override void CreateChildControls()
        {
            Controls.Clear();
            left = new ListBox { ID = "Left", SelectionMode = ListSelectionMode.Multiple };
            right = new ListBox { ID = "Right", SelectionMode = ListSelectionMode.Multiple };
            Button addButton = new Button { ID = "AddButton", Text = ">>", CausesValidation = false };
            Button removeButton = new Button { ID = "RemoveButton", Text = "<<", CausesValidation = false };
            addButton.Click += delegate { Move(left, right); };
            removeButton.Click += delegate { Move(right, left); };
            Controls.Add(left);
            Controls.Add(addButton);
            Controls.Add(removeButton);
            Controls.Add(right);
        }

        private static void Move(ListBox from, ListBox to)
        {
            List<ListItem> selected = new List<ListItem>();
            foreach (ListItem item in from.Items)
            {
                if (item.Selected)
                    selected.Add(item);
            }
            foreach (ListItem item in selected)
            {
                from.Items.Remove(item);
                item.Selected = false;
                to.Items.Add(item);
            }
        }

        /// <summary>
        /// 左边（可选的）项的数据源，DataBind 时绑定
        /// The data source of the left side's items, bound by DataBind.
        /// </summary>
        public object LeftDataSource
        {
            get { EnsureChildControls(); return left.DataSource; }
            set { EnsureChildControls(); left.DataSource = value; }
        }

        /// <summary>
        /// 左边（可选的）项
        /// The items on the left, to choose from.
        /// </summary>
        public ListItemCollection LeftItems
        {
            get { EnsureChildControls(); return left.Items; }
        }

        /// <summary>
        /// 右边（选中的）项
        /// The items on the right, the chosen ones.
        /// </summary>
        public ListItemCollection RightItems
        {
            get { EnsureChildControls(); return right.Items; }
        }
    }
}
