/*
 * Fills a drop-down with a fixed set of club status choices on the first load of a page, each item
 * pairing a numeric status value with a Chinese display label. It then preselects
 * SelectedItemValue if one was given.
 */
using System;
using System.Web.UI.WebControls;
namespace SpaceBuilder.Clubs.Controls
{
	public class ClubStatusDropDownList : DropDownList
	{
		private string selectedItemValue = string.Empty;

		public ClubStatusDropDownList()
		{

		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Items are built only on first load; on postback the list keeps the items restored
			// from view state.
			if (!Page.IsPostBack)
			{
				this.Items.Clear();

				ListItem defaultItem = new ListItem();
				defaultItem.Value = Convert.ToString(100);
				defaultItem.Text = "-请选择-";
				this.Items.Add(defaultItem);

				for (int i = 1; i < 5; i++)
				{
					ListItem item = new ListItem();
					switch (i)
					{
						case 1:
							item.Value = Convert.ToString(21);
							item.Text = "封禁中";
							break;
						case 2:
							item.Value = Convert.ToString(1);
							item.Text = "已批准";
							break;
						case 3:
							item.Value = Convert.ToString(11);
							item.Text = "未批准";
							break;
						case 4:
							item.Value = Convert.ToString(0);
							item.Text = "未处理";
							break;
					}
					this.Items.Add(item);
				}

				// SelectedItemValue must be set before Load to take effect, and must match one of
				// the values added above.
				if (selectedItemValue != string.Empty)
				{
					this.SelectedValue = selectedItemValue;
				}

			}
		}

		/// <summary>
		/// Gets or sets the selected item value.
		/// </summary>
		/// <value>The selected item value.</value>
		public string SelectedItemValue
		{
			get { return selectedItemValue; }
			set { selectedItemValue = value; }
		}
	}
}
