using System;
using System.Globalization;
using System.Web.UI.WebControls;

namespace SpaceBuilder.Controls
{
    /// <summary>
    /// 日期时间输入框（格式 yyyy-MM-dd HH:mm），没有输入时 SelectedDateTime 为 DateTime.MinValue
    /// A date and time box, as yyyy-MM-dd HH:mm; SelectedDateTime is DateTime.MinValue when empty
    /// or unreadable.
    /// </summary>
    public class DatePickerCalendar : TextBox
    {
        private static readonly string Format = "yyyy-MM-dd HH:mm";

        public DateTime SelectedDateTime
        {
            get
            {
                DateTime date;
                return DateTime.TryParse(Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
            }
            set { Text = value == DateTime.MinValue ? string.Empty : value.ToString(Format, CultureInfo.InvariantCulture); }
        }
    }
}
