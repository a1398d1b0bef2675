using System;
using System.Collections.Generic;
using TunyNet.Caching;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 缓存的树（类别、地区）：全部节点按树的顺序读取并缓存，按ID查找，按父节点列出子节点
    /// A cached tree (categories, areas): all its nodes read in tree order and cached, found by ID,
    /// and listed by their parent.
    /// </summary>
    internal sealed class CachedTree<T> where T : class
    {
        private readonly string cacheKey;
        private readonly int seconds;
        private readonly Func<List<T>> load;
        private readonly Func<T, int> idOf;
        private readonly Func<T, int> parentOf;

        public CachedTree(string cacheKey, int seconds, Func<List<T>> load, Func<T, int> idOf, Func<T, int> parentOf)
        {
            this.cacheKey = cacheKey;
            this.seconds = seconds;
            this.load = load;
            this.idOf = idOf;
            this.parentOf = parentOf;
        }

        public List<T> All()
        {
            List<T> nodes = WebCache.Get(cacheKey) as List<T>;
            if (nodes == null)
            {
                nodes = load();
                WebCache.Insert(cacheKey, nodes, seconds);
            }
            return nodes;
        }

        /// <summary>
        /// 按ID查找，没有时返回null
        /// The node with this ID, or null.
        /// </summary>
        public T Find(int id)
        {
            return All().Find(n => idOf(n) == id);
        }

        public List<T> Children(int parentID)
        {
            return All().FindAll(n => parentOf(n) == parentID);
        }

        /// <summary>
        /// 树改变之后清除缓存
        /// Clears the cache after the tree changed.
        /// </summary>
        public void Clear()
        {
            WebCache.Remove(cacheKey);
        }
    }
}
