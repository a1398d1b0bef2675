using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

namespace SpaceBuilder.Controls.BaseClasses
{
    /// <summary>
    /// 导航路径的基类：子类按顺序把节点放入 CrumbNodes，节点之间以 " &gt; " 分隔
    /// Base of the breadcrumb trails: a subclass queues the nodes in order in CrumbNodes; they are
    /// shown separated by " &gt; ".
    /// </summary>
    public abstract class BreadCrumbBase : Control
    {
        private Queue<string> crumbNodes = new Queue<string>();
        protected Queue<string> CrumbNodes
        {
            get { return crumbNodes; }
        }

        /// <summary>
        /// 放入 CrumbNodes 的节点
        /// Queues the trail's nodes in CrumbNodes.
        /// </summary>
        protected abstract void CreateCrumbNodes();

        /// <summary>
        /// 节点的HTML：有地址时为链接，没有时为文字
        /// A node's HTML: a link when there is an address, else the text.
        /// </summary>
        protected string GetAnchor(string text, string url)
        {
            if (string.IsNullOrEmpty(url))
                return HttpUtility.HtmlEncode(text);
            return string.Format("<a href=\"{0}\">{1}</a>", HttpUtility.HtmlAttributeEncode(url), HttpUtility.HtmlEncode(text));
        }

        protected override void Render(HtmlTextWriter writer)
        {
            CreateCrumbNodes();
            writer.Write(string.Join(" &gt; ", crumbNodes.ToArray()));
        }
    }
}
