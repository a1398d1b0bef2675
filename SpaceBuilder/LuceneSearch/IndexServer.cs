using System;
using System.Collections.Generic;
using System.IO;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Lucene.Net.Util;

namespace SpaceBuilder.LuceneSearch
{
    /// <summary>
    /// 一类内容的 Lucene 索引：把内容转换成文档写入索引目录
    /// A Lucene index of one kind of item: turns the items into documents and adds them to an
    /// index folder.
    /// </summary>
    public abstract class IndexServer<T>
    {
        internal static readonly LuceneVersion Version = LuceneVersion.LUCENE_48;

        internal static Analyzer CreateAnalyzer()
        {
            return new StandardAnalyzer(Version);
        }

        /// <summary>
        /// 把内容加入索引目录中的索引，目录中没有索引时新建
        /// Adds the items to the index in the folder; a folder with no index gets a new one.
        /// </summary>
        public void Insert(IList<T> items, string indexDirectory)
        {
            System.IO.Directory.CreateDirectory(indexDirectory);
            using (FSDirectory directory = FSDirectory.Open(indexDirectory))
            using (Analyzer analyzer = CreateAnalyzer())
            using (IndexWriter writer = new IndexWriter(directory, new IndexWriterConfig(Version, analyzer) { OpenMode = OpenMode.CREATE_OR_APPEND }))
            {
                foreach (T item in items)
                {
                    if (item != null)
                        writer.AddDocument(ToDocument(item));
                }
                writer.Commit();
            }
        }

        /// <summary>
        /// 内容转换成文档
        /// The item as a document.
        /// </summary>
        protected abstract Document ToDocument(T item);
    }
}
