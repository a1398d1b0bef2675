using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;

namespace SpaceBuilder.Controls.BaseClasses
{
    /// <summary>
    /// 推荐对象列表的基类：子类在 QuerySetInBind 中限定推荐的类型，在 CommendItemRepeater_ItemDataBound 中显示每一项；没有推荐时不输出
    /// Base of the lists of commended things: a subclass narrows the query in QuerySetInBind and
    /// shows each item in CommendItemRepeater_ItemDataBound; nothing is written when nothing is
    /// commended.
    /// </summary>
    public abstract class CommendItemRepeater : Repeater
    {
        private int displayItemCount = 10;
        /// <summary>
        /// 显示的条数
        /// How many items are shown.
        /// </summary>
        public int DisplayItemCount
        {
            get { return displayItemCount; }
            set { displayItemCount = value; }
        }

        private PagingDataSet<CommendedItem> items = null;

        /// <summary>
        /// 绑定前设置查询条件
        /// Sets the query's conditions before binding.
        /// </summary>
        protected abstract void QuerySetInBind(CommendedItemQuery query);

        /// <summary>
        /// 显示一项推荐
        /// Shows one commended thing.
        /// </summary>
        protected abstract void CommendItemRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e);

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.ItemDataBound += new RepeaterItemEventHandler(CommendItemRepeater_ItemDataBound);
        }

        /// <summary>
        /// 绑定推荐对象
        /// Binds the commended things.
        /// </summary>
        public void Bind()
        {
            CommendedItemQuery query = new CommendedItemQuery();
            query.PageSize = DisplayItemCount;
            query.IgnorePaging = true;
            QuerySetInBind(query);
            items = CommendedItems.GetCommendedItems(query);
            this.DataSource = items.Records;
            this.DataBind();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (items == null)
                Bind();
            if (items.Records.Count > 0)
                base.Render(writer);
        }
    }
}
