/*
 * Converts between Contact objects and CSV text in two fixed column layouts, with one column table
 * serving both directions. Import reads the whole stream into rows of strings with a small
 * quote-aware parser. It then matches the first row's headers against the header names of both
 * layouts, gathers each later row into values keyed by contact item and builds a Contact from
 * them. Export looks up one layout, writes its header names as the first row, then one fully
 * quoted row per contact. Only the static column table is shared, so calls need no particular
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using SpaceBuilder.Components;
using SpaceBuilder.Contacts.Components;
using SpaceBuilder.Utils;

namespace SpaceBuilder.Contacts
{
    /// <summary>
    /// 讯友和 CSV 文件（中文 Outlook、Outlook Express 的格式，GB2312 编码）之间的导入导出
    /// Contacts to and from CSV files in the column layouts of Chinese Outlook and Outlook
    /// Express, encoded in GB2312. The first row names the columns.
    /// </summary>
    public static class CSVHelper
    {
        /// <summary>
        /// Used for both reading and writing. On import the reader detects byte order marks, so a
        /// stream that begins with one is read in the encoding that mark names instead.
        /// </summary>
        private static readonly Encoding FileEncoding = Encoding.GetEncoding("GB2312");

        #region 列 Columns

        /// <summary>
        /// For each layout, its items in CSV column order paired with their header text. Export
        /// writes columns in exactly this order and looks the layout up by key, so a CSVType with
        /// no entry here throws KeyNotFoundException. Import uses only the header texts, in any
        /// order.
        /// </summary>
        private static readonly Dictionary<CSVType, KeyValuePair<ContactItemMappedCSV, string>[]> Columns = new Dictionary<CSVType, KeyValuePair<ContactItemMappedCSV, string>[]>
        {
            { CSVType.Outlook_CN, new KeyValuePair<ContactItemMappedCSV, string>[] {
                Column(ContactItemMappedCSV.New_DisplayName_Firstname, "名"),
                Column(ContactItemMappedCSV.New_DisplayName_Lastname, "姓"),
                Column(ContactItemMappedCSV.Nickname, "昵称"),
                Column(ContactItemMappedCSV.Birthday, "生日"),
                Column(ContactItemMappedCSV.Gender, "性别"),
                Column(ContactItemMappedCSV.PersonEmail, "电子邮件地址"),
                Column(ContactItemMappedCSV.Mobile, "移动电话"),
                Column(ContactItemMappedCSV.HomeTel, "住宅电话"),
                Column(ContactItemMappedCSV.HomeFax, "住宅传真"),
                Column(ContactItemMappedCSV.PersonAddress, "住宅地址 街道"),
                Column(ContactItemMappedCSV.New_PersonArea_City, "住宅地址 市/县"),
                Column(ContactItemMappedCSV.New_PersonArea_Province, "住宅地址 省/市/自治区"),
                Column(ContactItemMappedCSV.PersonPostcode, "住宅地址 邮政编码"),
                Column(ContactItemMappedCSV.New_PersonArea_Country, "住宅地址 国家/地区"),
                Column(ContactItemMappedCSV.PersonWebAddress, "网页"),
                Column(ContactItemMappedCSV.CompanyName, "公司"),
                Column(ContactItemMappedCSV.Title, "职务"),
                Column(ContactItemMappedCSV.WorkTel, "商务电话"),
                Column(ContactItemMappedCSV.CompanyFax, "商务传真"),
                Column(ContactItemMappedCSV.CompanyAddress, "商务地址 街道"),
                Column(ContactItemMappedCSV.New_CompanyArea_City, "商务地址 市/县"),
                Column(ContactItemMappedCSV.New_CompanyArea_Province, "商务地址 省/市/自治区"),
                Column(ContactItemMappedCSV.CompanyPostcode, "商务地址 邮政编码"),
                Column(ContactItemMappedCSV.New_CompanyArea_Country, "商务地址 国家/地区"),
                Column(ContactItemMappedCSV.CompanyWebAddress, "商务网页"),
                Column(ContactItemMappedCSV.Remark, "附注") } },
            { CSVType.OutlookExpress_CN, new KeyValuePair<ContactItemMappedCSV, string>[] {
                Column(ContactItemMappedCSV.New_DisplayName_Firstname, "名"),
                Column(ContactItemMappedCSV.New_DisplayName_Lastname, "姓"),
                Column(ContactItemMappedCSV.Nickname, "昵称"),
                Column(ContactItemMappedCSV.PersonEmail, "电子邮件地址"),
                Column(ContactItemMappedCSV.PersonAddress, "街道"),
                Column(ContactItemMappedCSV.New_PersonArea_City, "市/县"),
                Column(ContactItemMappedCSV.PersonPostcode, "邮政编码"),
                Column(ContactItemMappedCSV.New_PersonArea_Province, "省/自治区"),
                Column(ContactItemMappedCSV.New_PersonArea_Country, "国家/地区"),
                Column(ContactItemMappedCSV.HomeTel, "住宅电话"),
                Column(ContactItemMappedCSV.HomeFax, "住宅传真"),
                Column(ContactItemMappedCSV.Mobile, "移动电话"),
                Column(ContactItemMappedCSV.PersonWebAddress, "个人网页"),
                Column(ContactItemMappedCSV.CompanyAddress, "商务所在街道"),
                Column(ContactItemMappedCSV.New_CompanyArea_City, "商务所在市/县"),
                Column(ContactItemMappedCSV.CompanyPostcode, "商务邮政编码"),
                Column(ContactItemMappedCSV.New_CompanyArea_Province, "商务所在省/自治区"),
                Column(ContactItemMappedCSV.New_CompanyArea_Country, "商务所在国家/地区"),
                Column(ContactItemMappedCSV.CompanyWebAddress, "公司网页"),
                Column(ContactItemMappedCSV.WorkTel, "商务电话"),
                Column(ContactItemMappedCSV.CompanyFax, "商务传真"),
                Column(ContactItemMappedCSV.CompanyName, "公司"),
                Column(ContactItemMappedCSV.Title, "职务"),
                Column(ContactItemMappedCSV.Gender, "性别"),
                Column(ContactItemMappedCSV.Birthday, "生日"),
                Column(ContactItemMappedCSV.Remark, "附注") } }
        };

        private static KeyValuePair<ContactItemMappedCSV, string> Column(ContactItemMappedCSV item, string header)
        {
            return new KeyValuePair<ContactItemMappedCSV, string>(item, header);
        }

        #endregion

        #region 导入 Import

        /// <summary>
        /// 读取 CSV 文件中的讯友；按第一行的列名识别两种格式的列，其他列被忽略，全空的行被跳过
        /// Reads the contacts of a CSV file. The first row's column names are matched against
        /// both layouts; other columns are ignored and rows with no value are skipped. Names join
        /// last and first name, areas country, province and city.
        /// </summary>
        public static Contact[] ImportFromCSV(Stream inStream)
        {
            // Maps header text to item, merged from both layouts so a file in either layout is
            // recognized without being told which. Headers that both layouts share, such as 名 or
            // 住宅电话, map to the same item in each, so the overwrite leaves one consistent entry.
            Dictionary<string, ContactItemMappedCSV> items = new Dictionary<string, ContactItemMappedCSV>();
            foreach (KeyValuePair<ContactItemMappedCSV, string>[] columns in Columns.Values)
                foreach (KeyValuePair<ContactItemMappedCSV, string> column in columns)
                    items[column.Value] = column.Key;

            List<Contact> contacts = new List<Contact>();
            // The whole file is parsed before any contact is built. Row 0 holds the headers, so
            // reading starts at row 1, and an empty or header-only file yields an empty array.
            List<List<string>> rows = ReadRows(new StreamReader(inStream, FileEncoding, true));
            for (int r = 1; r < rows.Count; r++)
            {
                Dictionary<ContactItemMappedCSV, string> values = new Dictionary<ContactItemMappedCSV, string>();
                bool isEmpty = true;
                // Cells past the end of the header row are ignored. A row shorter than the header
                // leaves its trailing items unset, and ToContact reads those as empty strings.
                for (int c = 0; c < rows[r].Count && c < rows[0].Count; c++)
                {
                    ContactItemMappedCSV item;
                    // Headers are trimmed before lookup, so padding around a name still matches. A
                    // cell under an unknown header is not stored and does not count toward a row
                    // being non-empty. If a file repeats a header, the cell further right wins.
                    if (items.TryGetValue(rows[0][c].Trim(), out item))
                    {
                        values[item] = rows[r][c].Trim();
                        // Stays true only while every matched cell trims to nothing. For example,
                        // a row whose only text lies under an unknown header is still skipped.
                        isEmpty = isEmpty && values[item].Length == 0;
                    }
                }
                if (!isEmpty)
                    contacts.Add(ToContact(values));
            }
            return contacts.ToArray();
        }

        private static Contact ToContact(Dictionary<ContactItemMappedCSV, string> values)
        {
            // Gives the empty string for an item the file had no column for, so every property
            // below gets a non-null string.
            Func<ContactItemMappedCSV, string> v = item => values.ContainsKey(item) ? values[item] : string.Empty;

            Contact contact = new Contact();
            // The last name comes first with no separator: last name "X" and first name "Y" give
            // "XY". The areas below join the same way, country then province then city.
            contact.DisplayName = v(ContactItemMappedCSV.New_DisplayName_Lastname) + v(ContactItemMappedCSV.New_DisplayName_Firstname);
            contact.Nickname = v(ContactItemMappedCSV.Nickname);
            contact.Birthday = v(ContactItemMappedCSV.Birthday);
            // Only the exact texts 男 and 女 are recognized; anything else, including an empty cell,
            // gives Gender.X. GetValue writes the same two texts back, so the gender survives a
            // round trip.
            contact.Gender = v(ContactItemMappedCSV.Gender) == "男" ? Gender.Male : v(ContactItemMappedCSV.Gender) == "女" ? Gender.Female : Gender.X;
            contact.PersonEmail = v(ContactItemMappedCSV.PersonEmail);
            contact.Mobile = v(ContactItemMappedCSV.Mobile);
            contact.HomeTel = v(ContactItemMappedCSV.HomeTel);
            contact.HomeFax = v(ContactItemMappedCSV.HomeFax);
            contact.PersonArea = v(ContactItemMappedCSV.New_PersonArea_Country) + v(ContactItemMappedCSV.New_PersonArea_Province) + v(ContactItemMappedCSV.New_PersonArea_City);
            contact.PersonAddress = v(ContactItemMappedCSV.PersonAddress);
            contact.PersonPostcode = v(ContactItemMappedCSV.PersonPostcode);
            contact.PersonWebAddress = v(ContactItemMappedCSV.PersonWebAddress);
            contact.Title = v(ContactItemMappedCSV.Title);
            contact.CompanyName = v(ContactItemMappedCSV.CompanyName);
            contact.WorkTel = v(ContactItemMappedCSV.WorkTel);
            contact.CompanyFax = v(ContactItemMappedCSV.CompanyFax);
            contact.CompanyArea = v(ContactItemMappedCSV.New_CompanyArea_Country) + v(ContactItemMappedCSV.New_CompanyArea_Province) + v(ContactItemMappedCSV.New_CompanyArea_City);
            contact.CompanyAddress = v(ContactItemMappedCSV.CompanyAddress);
            contact.CompanyPostcode = v(ContactItemMappedCSV.CompanyPostcode);
            contact.CompanyWebAddress = v(ContactItemMappedCSV.CompanyWebAddress);
            contact.Remark = v(ContactItemMappedCSV.Remark);
            return contact;
        }

        /// <summary>
        /// 读取 CSV 的各行：逗号分隔，双引号内可含逗号、换行和成对的双引号
        /// Reads CSV rows: fields separated by commas; within double quotes a field may hold
        /// commas, line breaks and doubled quotes.
        /// </summary>
        private static List<List<string>> ReadRows(TextReader reader)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            // quoted is true between an opening quote and its closing quote. hasField records that
            // the line has begun a field, by a comma or a quote, so a line holding only empty
            // fields such as "" or , is kept as a row, while a line with no characters is dropped.
            bool quoted = false, hasField = false;
            int c;
            while ((c = reader.Read()) != -1)
            {
                char ch = (char)c;
                if (quoted)
                {
                    // Inside quotes, everything including commas and line breaks is field text. A
                    // doubled quote adds one quote and a single quote ends quoting, so "say
                    // ""hi""" reads as say "hi".
                    if (ch != '"')
                        field.Append(ch);
                    else if (reader.Peek() == '"')
                        field.Append((char)reader.Read());
                    else
                        quoted = false;
                }
                else if (ch == '"')
                    quoted = hasField = true;
                else if (ch == ',')
                {
                    // A comma closes the current field even when it is empty, so a,,b yields three
                    // fields with an empty middle one.
                    row.Add(field.ToString());
                    field.Length = 0;
                    hasField = true;
                }
                else if (ch == '\r' || ch == '\n')
                {
                    // CR LF is consumed as one break, so Windows line endings do not produce extra
                    // blank rows; a lone CR or LF also ends a line.
                    if (ch == '\r' && reader.Peek() == '\n')
                        reader.Read();
                    // The line's last field is added whenever the line had any content, so a
                    // trailing comma still yields an empty last field: x, gives x and an empty
                    // string.
                    if (hasField || field.Length > 0)
                    {
                        row.Add(field.ToString());
                        rows.Add(row);
                    }
                    row = new List<string>();
                    field.Length = 0;
                    hasField = false;
                }
                else
                    field.Append(ch);
            }
            // Adds the final row when the input does not end with a line break.
            if (hasField || field.Length > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }

        #endregion

        #region 导出 Export

        /// <summary>
        /// 把讯友写成 CSV（存储形式的文本转换回纯文本），null 项被跳过；流不被关闭
        /// Writes the contacts as CSV, their stored text turned back into plain text; null
        /// entries are skipped and the stream is left open. Names go into the first name column,
        /// areas into the city columns.
        /// </summary>
        public static void ExprotToCSV(Stream outStream, Contact[] contacts, CSVType csvType)
        {
            KeyValuePair<ContactItemMappedCSV, string>[] columns = Columns[csvType];
            StreamWriter writer = new StreamWriter(outStream, FileEncoding);

            // One array is reused for the header and every contact row. WriteRow writes it out
            // before the next fill, so no row sees another's values.
            string[] fields = new string[columns.Length];
            for (int i = 0; i < columns.Length; i++)
                fields[i] = columns[i].Value;
            WriteRow(writer, fields);

            foreach (Contact contact in contacts)
            {
                if (contact == null)
                    continue;
                for (int i = 0; i < columns.Length; i++)
                    fields[i] = Transforms.ConvertPlainTextForEdit(GetValue(contact, columns[i].Key));
                WriteRow(writer, fields);
            }
            // Needed because the writer is never disposed; without the flush, buffered text may
            // never reach outStream.
            writer.Flush();
        }

        private static string GetValue(Contact contact, ContactItemMappedCSV item)
        {
            switch (item)
            {
                // Only the first name and city columns carry the name and areas. The last name,
                // province and country columns fall to the default and are written empty. On
                // re-import, an empty last name then joins the exported DisplayName text, and
                // empty country and province join the area text, so nothing is duplicated.
                case ContactItemMappedCSV.New_DisplayName_Firstname: return contact.DisplayName;
                case ContactItemMappedCSV.Nickname: return contact.Nickname;
                case ContactItemMappedCSV.Birthday: return contact.Birthday;
                case ContactItemMappedCSV.Gender: return contact.Gender == Gender.Male ? "男" : contact.Gender == Gender.Female ? "女" : string.Empty;
                case ContactItemMappedCSV.PersonEmail: return contact.PersonEmail;
                case ContactItemMappedCSV.Mobile: return contact.Mobile;
                case ContactItemMappedCSV.HomeTel: return contact.HomeTel;
                case ContactItemMappedCSV.HomeFax: return contact.HomeFax;
                case ContactItemMappedCSV.New_PersonArea_City: return contact.PersonArea;
                case ContactItemMappedCSV.PersonAddress: return contact.PersonAddress;
                case ContactItemMappedCSV.PersonPostcode: return contact.PersonPostcode;
                case ContactItemMappedCSV.PersonWebAddress: return contact.PersonWebAddress;
                case ContactItemMappedCSV.Title: return contact.Title;
                case ContactItemMappedCSV.CompanyName: return contact.CompanyName;
                case ContactItemMappedCSV.WorkTel: return contact.WorkTel;
                case ContactItemMappedCSV.CompanyFax: return contact.CompanyFax;
                case ContactItemMappedCSV.New_CompanyArea_City: return contact.CompanyArea;
                case ContactItemMappedCSV.CompanyAddress: return contact.CompanyAddress;
                case ContactItemMappedCSV.CompanyPostcode: return contact.CompanyPostcode;
                case ContactItemMappedCSV.CompanyWebAddress: return contact.CompanyWebAddress;
                case ContactItemMappedCSV.Remark: return contact.Remark;
                default: return string.Empty;
            }
        }

        private static void WriteRow(TextWriter writer, string[] fields)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                if (i > 0)
                    writer.Write(',');
                // Every field is quoted with its quotes doubled, the form ReadRows decodes. For
                // example a"b is written as "a""b", and a field holding a comma or line break
                // stays one field.
                writer.Write('"' + fields[i].Replace("\"", "\"\"") + '"');
            }
            // CRLF ends each row, and ReadRows treats it as a single break.
            writer.Write("\r\n");
        }

        #endregion
    }
}
