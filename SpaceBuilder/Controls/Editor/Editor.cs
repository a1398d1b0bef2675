using System;
using System.Web.UI.WebControls;

namespace SpaceBuilder.Controls.Editor
{
    /// <summary>
    /// 内容编辑器：多行文本框，内容为HTML
    /// The content editor: a multi-line box whose text is HTML.
    /// </summary>
    public class Editor : TextBox
    {
        public Editor()
        {
            TextMode = TextBoxMode.MultiLine;
            Rows = 10;
        }
    }
}
