using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Store;
using TunyNet.Data.Utils;
using SpaceBuilder.Components;
using SpaceBuilder.LuceneSearch.Configuration;
using SpaceBuilder.Posts.Components;
using SpaceBuilder.Posts.Providers;

namespace SpaceBuilder.LuceneSearch
{
    /// <summary>
    /// 帖子的全文索引和搜索
    /// The posts' full-text index and search.
    /// </summary>
    public static class PostSearch
    {
        private static readonly PostIndexServer postIndexServer = new PostIndexServer();

        /// <summary>
        /// 帖子索引的写入
        /// Writes the posts' index.
        /// </summary>
        public static PostIndexServer PostIndexServer
        {
            get { return postIndexServer; }
        }
    }

    /// <summary>
    /// 把 PostSearchItem 写入索引
    /// Writes PostSearchItems into an index.
    /// </summary>
    public class PostIndexServer : IndexServer<PostSearchItem>
    {
        protected override Document ToDocument(PostSearchItem item)
        {
            Document document = new Document();
            // ApplicationType is kept as its integer in text, the form BuildQuery's type filter
            // matches and ToItem parses back.
            document.Add(new StringField("ApplicationType", ((int)item.ApplicationType).ToString(), Field.Store.YES));
            document.Add(new StringField("PostID", item.PostID.ToString(), Field.Store.YES));
            document.Add(new StringField("ThreadID", item.ThreadID.ToString(), Field.Store.YES));
            document.Add(new StringField("SectionID", item.SectionID.ToString(), Field.Store.YES));
            document.Add(new StringField("UserID", item.UserID.ToString(), Field.Store.YES));
            document.Add(new StringField("ClubID", item.ClubID.ToString(), Field.Store.YES));
            document.Add(new StringField("CategoryID", item.CategoryID.ToString(), Field.Store.YES));
            // IsPublic is indexed untokenized as "1" or "0", which BuildQuery's required TermQuery
            // on "1" matches exactly.
            document.Add(new StringField("IsPublic", item.IsPublic ? "1" : "0", Field.Store.YES));
            // The date is stored as DateTime ticks, rebuilt in ToItem with new DateTime(ticks).
            document.Add(new StringField("LastUpdatedDate", item.LastUpdatedDate.Ticks.ToString(), Field.Store.YES));
            // TextField goes through the analyzer, so Subject, Body and Tags match word by word;
            // these are the fields in SearchedFields.
            document.Add(new TextField("Subject", item.Subject ?? string.Empty, Field.Store.YES));
            document.Add(new TextField("Body", item.Body ?? string.Empty, Field.Store.YES));
            // Each tag is a separate value of one Tags field; a null list adds none.
            foreach (string tag in item.Tags ?? new string[0])
                document.Add(new TextField("Tags", tag, Field.Store.YES));
            foreach (int userID in item.RelativeUserIDs ?? new int[0])
                document.Add(new StringField("RelativeUserIDs", userID.ToString(), Field.Store.YES));
            // StoredField values come back with a hit but cannot be searched or filtered.
            document.Add(new StoredField("Author", item.Author ?? string.Empty));
            document.Add(new StoredField("ClubName", item.ClubName ?? string.Empty));
            document.Add(new StoredField("SectionName", item.SectionName ?? string.Empty));
            document.Add(new StoredField("PostUrl", item.PostUrl ?? string.Empty));
            document.Add(new StoredField("SectionUrl", item.SectionUrl ?? string.Empty));
            document.Add(new StoredField("UserProfileUrl", item.UserProfileUrl ?? string.Empty));
            return document;
        }
    }

    /// <summary>
    /// 在帖子索引中搜索
    /// Searches the posts' index.
    /// </summary>
    public class LucenePostSearchProvider : PostSearchProvider
    {
        private static readonly string[] SearchedFields = { "Subject", "Body", "Tags" };

        public override SearchResultDataSet<PostSearchItem> Search(PostFullTextQuery query)
        {
            Stopwatch watch = Stopwatch.StartNew();
            SearchResultDataSet<PostSearchItem> results = new SearchResultDataSet<PostSearchItem>();
            results.PageIndex = query.PageIndex;
            results.PageSize = query.PageSize;

            string indexDirectory = SearchConfiguration.Instance().PostIndexDirectory;
            // An invalid query or a missing folder gives an empty result carrying only the page
            // settings.
            if (!query.IsValid() || !System.IO.Directory.Exists(indexDirectory))
                return results;

            using (FSDirectory directory = FSDirectory.Open(indexDirectory))
            {
                // The folder can exist without a committed index, such as before any Insert; this
                // also gives empty results.
                if (!DirectoryReader.IndexExists(directory))
                    return results;
                using (DirectoryReader reader = DirectoryReader.Open(directory))
                using (Analyzer analyzer = PostIndexServer.CreateAnalyzer())
                {
                    IndexSearcher searcher = new IndexSearcher(reader);
                    // Hits come from the top, so all pages up to the requested one are fetched:
                    // PageIndex 2 with PageSize 10 asks for 30 hits.
                    TopDocs top = searcher.Search(BuildQuery(query, analyzer), (query.PageIndex + 1) * query.PageSize);
                    // TotalHits counts every match, not only the fetched ones.
                    results.TotalRecords = top.TotalHits;
                    // Only the requested page is converted: in the same example i runs from 20 to
                    // 29, or stops sooner when fewer than 30 hits came back.
                    for (int i = query.PageIndex * query.PageSize; i < top.ScoreDocs.Length; i++)
                        results.Records.Add(ToItem(searcher.Doc(top.ScoreDocs[i].Doc)));
                }
            }
            // Rounded to milliseconds; the early returns leave it unset.
            results.SearchDuration = Math.Round(watch.Elapsed.TotalSeconds, 3);
            return results;
        }

        /// <summary>
        /// 关键词在标题、正文和标签中；其余条件都必须满足，只搜索公开的内容
        /// The keyword in the subject, body or tags; every other condition must hold, and only
        /// public items are found.
        /// </summary>
        private static Query BuildQuery(PostFullTextQuery query, Analyzer analyzer)
        {
            // The parser uses the same version and analyzer as indexing, so keyword tokens match
            // the indexed ones.
            MultiFieldQueryParser parser = new MultiFieldQueryParser(IndexServer<PostSearchItem>.Version, SearchedFields, analyzer);
            // A single word that the analyzer splits into several tokens is searched as a phrase.
            parser.AutoGeneratePhraseQueries = true;
            BooleanQuery booleanQuery = new BooleanQuery();
            // Escape turns query-syntax characters in the keyword into plain text.
            booleanQuery.Add(parser.Parse(QueryParserBase.Escape(query.PostKeyword.Trim())), Occur.MUST);
            booleanQuery.Add(new TermQuery(new Term("IsPublic", "1")), Occur.MUST);

            ApplicationType[] types = ApplicationTypesOf(query.FullTextSearchType);
            if (types != null)
            {
                // The types are OR-ed inside one clause, and that clause as a whole is required;
                // null from ApplicationTypesOf adds no type filter.
                BooleanQuery typeQuery = new BooleanQuery();
                foreach (ApplicationType type in types)
                    typeQuery.Add(new TermQuery(new Term("ApplicationType", ((int)type).ToString())), Occur.SHOULD);
                booleanQuery.Add(typeQuery, Occur.MUST);
            }
            // A positive UserID wins over SearchScopeUserID: UserID 0 with SearchScopeUserID 7
            // filters on "7", and both at or below 0 add no filter. ClubID follows the same rule.
            AddFilter(booleanQuery, "UserID", query.UserID > 0 ? query.UserID : query.SearchScopeUserID);
            AddFilter(booleanQuery, "ClubID", query.ClubID > 0 ? query.ClubID : query.SearchScopeClubID);
            AddFilter(booleanQuery, "SectionID", query.SectionID);
            // 资讯是不属于圈子的论坛帖子 News are the forum posts of no club
            if (query.FullTextSearchType == FullTextSearchType.News)
                booleanQuery.Add(new TermQuery(new Term("ClubID", "0")), Occur.MUST);
            return booleanQuery;
        }

        private static void AddFilter(BooleanQuery booleanQuery, string field, int value)
        {
            // Zero or less means no filter, so ClubID "0" is only required by the explicit News
            // clause.
            if (value > 0)
                booleanQuery.Add(new TermQuery(new Term(field, value.ToString())), Occur.MUST);
        }

        /// <summary>
        /// 搜索种类对应的应用，null 为全部
        /// The applications a kind of search looks in; null for all.
        /// </summary>
        private static ApplicationType[] ApplicationTypesOf(FullTextSearchType searchType)
        {
            switch (searchType)
            {
                case FullTextSearchType.Blog: return new[] { ApplicationType.Weblog };
                case FullTextSearchType.Gallery: return new[] { ApplicationType.Gallery };
                case FullTextSearchType.File: return new[] { ApplicationType.File };
                case FullTextSearchType.Forum: return new[] { ApplicationType.Forum };
                // News searches the Forum application as well; BuildQuery tells them apart by also
                // requiring ClubID 0.
                case FullTextSearchType.News: return new[] { ApplicationType.Forum };
                case FullTextSearchType.Bookmark: return new[] { ApplicationType.Bookmark };
                default: return null;
            }
        }

        private static PostSearchItem ToItem(Document document)
        {
            PostSearchItem item = new PostSearchItem();
            item.ApplicationType = (ApplicationType)int.Parse(document.Get("ApplicationType"));
            item.PostID = int.Parse(document.Get("PostID"));
            item.ThreadID = int.Parse(document.Get("ThreadID"));
            item.SectionID = int.Parse(document.Get("SectionID"));
            item.UserID = int.Parse(document.Get("UserID"));
            item.ClubID = int.Parse(document.Get("ClubID"));
            item.CategoryID = int.Parse(document.Get("CategoryID"));
            item.IsPublic = document.Get("IsPublic") == "1";
            item.LastUpdatedDate = new DateTime(long.Parse(document.Get("LastUpdatedDate"), CultureInfo.InvariantCulture));
            item.Subject = document.Get("Subject");
            item.Body = document.Get("Body");
            item.Tags = document.GetValues("Tags");
            // Each stored RelativeUserIDs value is parsed back to an int.
            item.RelativeUserIDs = Array.ConvertAll(document.GetValues("RelativeUserIDs"), int.Parse);
            item.Author = document.Get("Author");
            item.ClubName = document.Get("ClubName");
            item.SectionName = document.Get("SectionName");
            item.PostUrl = document.Get("PostUrl");
            item.SectionUrl = document.Get("SectionUrl");
            item.UserProfileUrl = document.Get("UserProfileUrl");
            return item;
        }
    }
}
