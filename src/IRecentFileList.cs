using System.Collections.Generic;
using System.Windows.Forms;


namespace PSoC_Programmer
{
    /// <summary>
    /// Defines what a file list interface should have...
    /// </summary>
    public interface IRecentFileList
    {
        /// <summary>
        /// Returns an int status, not the new list.
        /// </summary>
        int SetFile(string path);
        List<string> GetFileList();
        /// <summary>
        /// The method name is spelled as it stands; implementers must match it exactly.
        /// </summary>
        List<string> GetTrancatedFileList();
        void SetFileList(List<string> fileList);
        List<string> GetLastModifiedTime();

        int GetFileCount();
    }
}
