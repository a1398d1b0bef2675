using System;

namespace SpaceBuilder.Controls.Utils
{
    /// <summary>
    /// 翻页事件的处理方法
    /// Handles a change of page.
    /// </summary>
    public delegate void PagerEventHandler(object sender, PagerEventArgs e);

    /// <summary>
    /// 翻页事件的参数：新的页码（从0开始）
    /// The arguments of a change of page: the new page index, from 0.
    /// </summary>
    public class PagerEventArgs : EventArgs
    {
        private int newPageIndex;

        public PagerEventArgs(int newPageIndex)
        {
            this.newPageIndex = newPageIndex;
        }

        public int NewPageIndex
        {
            get { return newPageIndex; }
        }
    }
}
