using System;
using System.Collections.Generic;
using System.IO;


namespace PSoC_Programmer
{
    /// <summary>
    /// Most-recent-first list of opened files, holding at most MaxFileCount entries with no
    /// duplicates.
    /// </summary>
    public class RecentFileList : IRecentFileList
    {
        const int S_OK = 0;
        const int E_FAIL = -1;
        private int MaxFileCount;
        private List<String> FileList = new List<String>();
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="maxFileCount">maximum no. of files to remember</param>
        public RecentFileList(int maxFileCount)
        {
            MaxFileCount = maxFileCount;
        }

        /// <summary>
        /// Validates the file path and adds it to the list
        /// </summary>
        /// <param name="path">path of the file</param>
        /// <returns>S_OK if success, EFAIL</returns>
        public int SetFile(string path)
        {
            if (path == "")
                return E_FAIL;
            // A string that does not parse as an absolute URI is ignored, yet S_OK is still
            // returned.
            if (IsValidUri(path))
            {
                Uri uriResult = new Uri(path);
                // Only loopback (local) paths are checked on disk; other URIs are added without
                // any existence check.
                if (uriResult.IsLoopback == true)
                {
                    if (File.Exists(path))
                        AddHexFile(path);
                    else
                        return E_FAIL;
                }
                else
                    AddHexFile(path);
            }
            return S_OK;
        }


        /// <summary>
        /// Returns a list with full path
        /// </summary>
        /// <returns>List of strings containing full path of files</returns>
        public List<String> GetFileList()
        {
            // Returns the internal list itself, not a copy, so changes by the caller alter this
            // object's state.
            return FileList;
        }

        /// <summary>
        /// Returns the list of file names with trailing truncated path
        /// </summary>
        /// <returns>List of truncated strings</returns>
        public List<String> GetTrancatedFileList()
        {
            List<String> truncList = new List<String>();
            for (int i = 0; i < FileList.Count; i++)
            {
                // Menu entries are cut to at most 60 characters.
                truncList.Add(TruncatePath(FileList[i], 60));
            }
            return truncList;
        }

        /// <summary>
        /// Set the list of recently opened files
        /// </summary>
        /// <param name="fileList">List of paths to be set</param>
        public void SetFileList(List<String> fileList)
        {
            // A copy, as the list may be the one GetFileList returned.
            fileList = new List<String>(fileList);
            FileList.Clear();
            for (int i = 0; i < fileList.Count; i++)
                SetFile(fileList[fileList.Count - i - 1]);
        }

        /// <summary>
        /// Returns modified time for all the files in the list
        /// </summary>
        /// <returns>List of modified time strings</returns>
        public List<String> GetLastModifiedTime()
        {
            List<String> modifiedTime = new List<String>();
            for (int i = 0; i < FileList.Count; i++)
            {
                try
                {
                    modifiedTime.Add(File.GetLastWriteTime(FileList[i]).ToString());
                }
                catch (Exception)
                {
                    // Keeps one entry per file so this list stays index-aligned with FileList even
                    // when a lookup fails.
                    modifiedTime.Add(String.Empty);
                }
            }
            return modifiedTime;
        }

        /// <summary>
        /// Returns No. of files in the list
        /// </summary>
        /// <returns></returns>
        public int GetFileCount()
        {
            return FileList.Count;
        }

        /// <summary>
        /// Check if the string specified is a valid path
        /// </summary>
        /// <param name="uri">Path in string</param>
        /// <returns>true if valid</returns>
        private bool IsValidUri(String uri)
        {
            try
            {
                Uri newUri = new Uri(uri);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a path such that it is of the maxLength specified
        /// </summary>
        /// <param name="path">Path to be truncated</param>
        /// <param name="maxLength">Maximum length of the path</param>
        /// <returns>trucated path string</returns>
        private string PathCompactPath(string path, int maxLength)
        {
            int len, lastslashpos;
            len = path.Length;
            string retval;

            // nothing to do?
            if (len > maxLength)
            {
                // With three or fewer characters there is no room for any text besides the dots.
                if (maxLength <= 3) return ("...");

                lastslashpos = path.LastIndexOf('\\');

                // if no slash, nothing to split at
                if (lastslashpos < 0)
                {
                    retval = path.Substring(0, maxLength - 3) + "...";
                    // split at last slash
                }
                else
                {
                    // Number of characters that must go so the result, including the three dots,
                    // is exactly maxLength long.
                    int endlen = len + 3 - maxLength;
                    // if last path item is longer than space, just truncate
                    if (lastslashpos < endlen)
                    {
                        retval = path.Substring(0, maxLength - 3) + "...";
                        // else truncate middle
                    }
                    else
                    {
                        // Keeps the head and the last segment from its slash onward, dropping
                        // endlen characters before the slash. Example: len 80, maxLength 60 gives
                        // endlen 23, so 80 - 23 + 3 = 60 characters.
                        retval = path.Substring(0, lastslashpos - endlen) + "..." + path.Substring(lastslashpos);
                    }
                }
            }
            else
            {
                retval = path;
            }
            return retval;
        }

        /// <summary>
        /// Truncate path string to the given length
        /// </summary>
        /// <param name="path">string to be truncated</param>
        /// <param name="length">Maximum length of the returned string</param>
        /// <returns>Truncated string</returns>
        string TruncatePath(String path, int length)
        {
            return PathCompactPath(path, length);
        }

        /// <summary>
        /// Adds the given path into the list
        /// </summary>
        /// <param name="path">path to be added</param>
        private void AddHexFile(String path)
        {
            bool sameFileFound = false;
            int sameIndex = 0;
            for (int i = 0; i < FileList.Count; i++)
            {
                if (FileList[i] == path)
                {
                    sameFileFound = true;
                    sameIndex = i;
                    break;
                }
            }
            // A new path goes to the front, and anything past MaxFileCount is removed from the
            // tail, keeping the list capped.
            if (sameFileFound == false)
            {
                FileList.Insert(0, path);
                if (FileList.Count > MaxFileCount)
                    FileList.RemoveAt(MaxFileCount);
            }
            else
            {
                // A path already present is moved to the front rather than duplicated. The match
                // is case-sensitive.
                FileList.RemoveAt(sameIndex);
                FileList.Insert(0, path);
            }
        }
    }
}
