/*
 * Resolves data-form resource IDs from a "dfres" text file in the configuration folder. Its lines
 * have the form key|value, and results per key go through an on-load cache. FolderMetaData reads a
 * folder's metadata.txt, an ini-style file with title and order keys. It uses the listed file
 * order to sort the files found in that folder, with unlisted files placed after listed ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.Utils.IO;

namespace FendaVan.WebPluginFramework.Settings
{
    sealed class DataFormSettings : IDataFormSettings
    {
        public string ResolveResource(string resID)
        {
            // Lookups go through mKeyHash, whose loader delegate below scans the file for a key it
            // does not hold.
            return mKeyHash[resID];
        }

        private readonly IOnLoadObjectCache<string, string> mKeyHash
            = new OnLoadObjectCache<string, string>( key =>
                {
                    LineReader file;
                    try
                    {
                        // Only FileNotFoundException is turned into a null result for the key. Any
                        // other open failure propagates to the caller.
                        file = new LineReader(new StreamReader(
                             FS.OpenRead(Path.Combine(Wpf.Settings.ConfigFolder, "dfres"))), false);
                    }
                    catch (FileNotFoundException)
                    {
                        return null;
                    }

                    foreach (var line in file)
                    {
                        // Shorter lines cannot hold the key plus the separator, and this check
                        // also keeps the index below in range.
                        if (line.Length < key.Length + 1)
                            continue;

                        // The first matching line wins and its value is trimmed. With key "ab",
                        // the line "ab|x " yields "x", while "abc|x" is rejected because the
                        // character after the key is 'c'.
                        if (line.StartsWith(key) && line[key.Length] == '|')
                            return line.Substring(key.Length + 1).Trim();

                    }

                    return null;
                });
    }


    public class FolderMetaData
    {
        private readonly string mTitle;

        /// <summary>
        /// A title-only instance gets the CollectionUtil null list as its file order.
        /// </summary>
        public FolderMetaData(string title)
            : this(title, CollectionUtil.GetNullList<string>())
        {
        }

        public string Folder { get; set; }

        /// <summary>
        /// The initializer is replaced by whichever list the constructor receives.
        /// </summary>
        private readonly IList<string> mFileOrder = new List<String>();
        public FolderMetaData(string title, IList<string> fileorder)
        {
            mTitle = title;
            mFileOrder = fileorder;
        }

        public string Title
        {
            get { return mTitle; }
        }


        public IList<string> FileOrder
        {
            get { return mFileOrder; }
        }

        /// <summary>
        /// Reads metadata.txt as UTF-8. A missing folder or file defers to onNotExist, and any key
        /// other than title or order throws a WpfException naming the file.
        /// </summary>
        public static FolderMetaData ParseFolder(string folder, Func<FolderMetaData> onNotExist)
        {
            var file = Path.Combine(folder, "metadata.txt");

            FolderMetaData metadata;

            try
            {
                string title = null;
                IList<string> order = null;
                using (var parser = new IniFileReader(new StreamReader(FS.OpenRead(file), Encoding.UTF8)))
                {
                    foreach (var pair in parser.ReadPairs())
                        switch (pair.Key)
                        {
                            case "title":
                                title = pair.Value.Trim();
                                break;
                            case "order":
                                order = ParseOrder(pair.Value);
                                break;
                            default:
                                throw new WpfException("[FolderMetaData] 文件'{0}'格式错误，不认识的key: {1}", file, pair.Key);
                        }
                }

                // Without a title key, the title becomes the folder's last name followed by a
                // fixed suffix. Without an order key, the order list is an empty null list.
                metadata = new FolderMetaData(title ?? Path.GetFileName(folder) + "目录title没有设置", order ?? CollectionUtil.GetNullList<string>());
            }
            catch (DirectoryNotFoundException)
            {
               metadata= onNotExist();
            }
            catch (FileNotFoundException)
            {
                metadata= onNotExist();
            }

            // onNotExist may return null; Folder is only set on a real instance, and
            // GetFilesInOrder relies on it being set.
            if (metadata != null)
                metadata.Folder = folder;
            return metadata;
        }

        private static IList<string> ParseOrder(string s)
        {
            s = s.Trim();
            // Order entries are colon-separated and empty pieces are dropped, so " a.txt::b.txt: "
            // gives ["a.txt", "b.txt"]; each piece is not trimmed on its own.
            return s.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private int IndexOf(string f)
        {
            // Matching uses only the last path part, and unlisted files get Int32.MaxValue so they
            // sort after every listed one.
            var i = FileOrder.IndexOf(PathUtil.GetLastPart(f));
            if (i == -1)
                i = Int32.MaxValue;
            return i;
        }

        public IList<string> GetFilesInOrder(string filepattern)
        {
            var files = FS.GetFiles(Folder, filepattern);
            SortFileNames(files);
            return files;
        }

        public void SortFileNames(IList<string> files)
        {
            // Indices are never negative, so the subtraction stays in range (0 - Int32.MaxValue is
            // still valid). Two unlisted files compare as equal.
            files.EDefinitizedSort((x, y) =>
                IndexOf(x) - IndexOf(y));
        }


    }
    
}
