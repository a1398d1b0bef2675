using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Caching;

namespace TunyNet.Caching
{
    /// <summary>
    /// 基于 ASP.NET 运行时缓存的缓存访问
    /// Cache access over the ASP.NET runtime cache, which also works outside a request.
    /// </summary>
    public static class WebCache
    {
        /// <summary>
        /// 一分钟的秒数，Insert 的 seconds 参数按它的倍数给出
        /// Seconds in a minute, the unit callers multiply for Insert.
        /// </summary>
        public static readonly int MinuteFactor = 60;

        private static readonly Cache cache = HttpRuntime.Cache;

        public static object Get(string key)
        {
            return cache[key];
        }

        /// <summary>
        /// 按秒数缓存
        /// Keeps the object for the given number of seconds.
        /// </summary>
        public static void Insert(string key, object obj, int seconds)
        {
            Insert(key, obj, seconds, CacheItemPriority.Normal);
        }

        public static void Insert(string key, object obj, int seconds, CacheItemPriority priority)
        {
            Insert(key, obj, null, seconds, priority);
        }

        public static void Insert(string key, object obj, CacheDependency dependency, int seconds, CacheItemPriority priority)
        {
            if (obj != null)
                cache.Insert(key, obj, dependency, DateTime.Now.AddSeconds(seconds), Cache.NoSlidingExpiration, priority, null);
        }

        /// <summary>
        /// 缓存到依赖项（例如配置文件）改变为止
        /// Keeps the object until the dependency (a configuration file, say) changes.
        /// </summary>
        public static void Insert(string key, object obj, CacheDependency dependency)
        {
            if (obj != null)
                cache.Insert(key, obj, dependency, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.High, null);
        }

        /// <summary>
        /// 永久缓存（直到被移除）
        /// Keeps the object until it is removed.
        /// </summary>
        public static void Max(string key, object obj)
        {
            if (obj != null)
                cache.Insert(key, obj, null, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.NotRemovable, null);
        }

        public static void Remove(string key)
        {
            cache.Remove(key);
        }

        /// <summary>
        /// 移除键名与正则表达式匹配的全部缓存项
        /// Removes every item whose key matches the regular expression.
        /// </summary>
        public static void RemoveByPattern(string pattern)
        {
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            List<string> keys = new List<string>();
            IDictionaryEnumerator enumerator = cache.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string key = enumerator.Key.ToString();
                if (regex.IsMatch(key))
                    keys.Add(key);
            }
            foreach (string key in keys)
                cache.Remove(key);
        }

        /// <summary>
        /// 缓存到依赖项改变为止，不会因内存不足被移除
        /// Keeps the object until the dependency changes; it is never removed to free memory.
        /// </summary>
        public static void Max(string key, object obj, CacheDependency dependency)
        {
            if (obj != null)
                cache.Insert(key, obj, dependency, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.NotRemovable, null);
        }
    }
}
