using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// The most recently used files, newest first.
    /// </summary>
    public class RecentFileList
    {
        private readonly List<RecentFile> recentFiles = new List<RecentFile>();

        public RecentFileList()
        {
            MaxFilesNumber = 10;
            RecentFiles = new ReadOnlyCollection<RecentFile>(recentFiles);
        }

        public int MaxFilesNumber { get; set; }

        public ReadOnlyCollection<RecentFile> RecentFiles { get; private set; }

        /// <summary>
        /// Puts the file at the top; a file already listed moves up, and the oldest entries beyond
        /// MaxFilesNumber drop off.
        /// </summary>
        public void AddFile(string fileName)
        {
            recentFiles.RemoveAll(x => string.Equals(x.Path, fileName, StringComparison.OrdinalIgnoreCase));
            recentFiles.Insert(0, new RecentFile(fileName));

            if (recentFiles.Count > MaxFilesNumber)
            {
                recentFiles.RemoveRange(MaxFilesNumber, recentFiles.Count - MaxFilesNumber);
            }
        }
    }

    public class RecentFile
    {
        public RecentFile(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}
