using System;
using System.Collections;
using TunyNet.Caching;

namespace SpaceBuilder.Components
{
    /// <summary>
    /// 站点的词表：按编号查找名称
    /// The site's word lists: names looked up by their IDs.
    /// </summary>
    public sealed class Wordbook
    {
        #region Singleton Pattern

        private static readonly Wordbook _defaultInstance = new Wordbook();

        private Wordbook()
        {
        }

        public static Wordbook Instance()
        {
            return _defaultInstance;
        }

        #endregion

        private static readonly string AreasCacheKey = "Wordbook::Areas";

        /// <summary>
        /// 地区名称，键为 AreaID；没有的编号得到 null
        /// The areas' names by AreaID; an unknown ID gives null.
        /// </summary>
        public Hashtable Areas
        {
            get
            {
                Hashtable areas = WebCache.Get(AreasCacheKey) as Hashtable;
                if (areas == null)
                {
                    areas = new Hashtable();
                    foreach (Area area in SpaceBuilder.Components.Areas.GetAllAreas())
                        areas[area.AreaID] = area.Name;
                    WebCache.Insert(AreasCacheKey, areas, WebCache.MinuteFactor * 60);
                }
                return areas;
            }
        }

        /// <summary>
        /// 活动类别名称，键为 CategoryID（取自活动类别的缓存，总是最新的）
        /// The event categories' names by CategoryID, from the categories' own cache, so always
        /// current.
        /// </summary>
        public Hashtable EventCategories
        {
            get
            {
                Hashtable categories = new Hashtable();
                foreach (SpaceBuilder.Events.Components.EventCategory category in SpaceBuilder.Events.Components.EventCategories.GetAllCategories())
                    categories[category.CategoryID] = category.CategoryName;
                return categories;
            }
        }

        /// <summary>
        /// 性别名称，键为 Gender 的值；没有填写（NotSet）的不在其中
        /// The genders' names by the value of Gender; NotSet is not among them.
        /// </summary>
        public Hashtable Genders
        {
            get
            {
                Hashtable genders = new Hashtable();
                genders[(int)Gender.Male] = "男";
                genders[(int)Gender.Female] = "女";
                genders[(int)Gender.Private] = "保密";
                return genders;
            }
        }

        /// <summary>
        /// 圈子类别名称，键为 CategoryID（取自圈子类别的缓存，总是最新的）
        /// The club categories' names by CategoryID, from the categories' own cache, so always
        /// current.
        /// </summary>
        public Hashtable ClubCategories
        {
            get
            {
                Hashtable categories = new Hashtable();
                foreach (SpaceBuilder.Clubs.Components.ClubCategory category in SpaceBuilder.Clubs.Components.ClubCategories.GetAllCategories())
                    categories[category.CategoryID] = category.CategoryName;
                return categories;
            }
        }

        /// <summary>
        /// 推荐对象的类型名称，键为 CommendType 的值（不含 All），按值排序
        /// The names of the kinds of commended things by the value of CommendType (All apart),
        /// in the order of the values.
        /// </summary>
        public SortedList CommendTypes
        {
            get
            {
                SortedList types = new SortedList();
                types[(int)CommendType.Club] = "圈子";
                types[(int)CommendType.Event] = "活动";
                types[(int)CommendType.Blog] = "博客";
                types[(int)CommendType.BlogPost] = "博客文章";
                types[(int)CommendType.Gallery] = "相册";
                types[(int)CommendType.Picture] = "图片";
                types[(int)CommendType.Bookmark] = "网摘";
                types[(int)CommendType.FileSection] = "文件库";
                return types;
            }
        }
    }
}
