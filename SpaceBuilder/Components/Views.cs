using System;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 访问计数的对象
    /// What a visit is counted for.
    /// </summary>
    public enum ViewObject
    {
        /// <summary>圈子的页面 A club's pages</summary>
        Page = 1,
        /// <summary>活动 An event</summary>
        Event = 2,
        /// <summary>圈子公告 A club's placard</summary>
        Placard = 3
    }

    /// <summary>
    /// 访问计数
    /// Counts visits.
    /// </summary>
    public static class Views
    {
        /// <summary>
        /// 对象的访问次数加一
        /// Counts one visit of the object.
        /// </summary>
        public static void AddWebCount(ViewObject viewObject, int objectID)
        {
            CommonDataProvider.Instance().AddWebCount(viewObject, objectID);
        }
    }
}
