using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Cysaren.Shell;

namespace Cysaren.Search
{
    /// <summary>
    /// Walks folders on a BackgroundWorker and keeps the files and folders that match the search options
    /// until they are copied into a FileList.
    /// </summary>
    public class FileSearcher
    {
        // the search mode that reports an estimated percentage
        private const byte EstimateMode = 2;
        // the least time between two progress reports
        private const int ReportInterval = 100;

        private readonly SearchOptions m_Options;
        private readonly string[] m_Paths;
        private readonly BackgroundWorker m_Worker;
        private readonly IFileMatcher m_Matcher;
        private readonly byte m_Mode;
        private readonly List<string> m_PendingFiles = new List<string>();
        private int m_FoldersDone;
        private int m_FoldersEstimated;
        private int m_MatchCount;
        private int m_LastReport = Environment.TickCount;

        /// <summary>Raised on the worker when an exception occurs on one item; unless handled it ends the search.</summary>
        public event EventHandler<SearchExceptionEventArgs> SearchException;

        /// <summary>Creates a search of p_Paths; mode 2 estimates the percentage done.</summary>
        public FileSearcher(SearchOptions p_Options, string[] p_Paths, BackgroundWorker p_Worker, IFileMatcher p_Matcher, byte p_Mode)
        {
            m_Options = new SearchOptions(p_Options);
            m_Paths = p_Paths;
            m_Worker = p_Worker;
            m_Matcher = p_Matcher;
            m_Mode = p_Mode;
            m_Worker.DoWork += Search;
        }

        /// <summary>Starts the search on the worker.</summary>
        public void StartSearch()
        {
            m_Worker.RunWorkerAsync();
        }

        /// <summary>Asks the worker to stop.</summary>
        public void CancelSearch()
        {
            if (m_Worker.IsBusy)
                m_Worker.CancelAsync();
        }

        /// <summary>Adds the matches found so far to p_List and forgets them.</summary>
        public void CopyResultsTo(FileList p_List)
        {
            foreach (string path in TakePendingFiles())
                p_List.Add(path);
        }

        /// <summary>Forgets the matches not yet copied.</summary>
        public void ClearPendingFiles()
        {
            TakePendingFiles();
        }

        private List<string> TakePendingFiles()
        {
            lock (m_PendingFiles)
            {
                var files = new List<string>(m_PendingFiles);
                m_PendingFiles.Clear();
                return files;
            }
        }

        private void Search(object sender, DoWorkEventArgs e)
        {
            if (m_Mode == EstimateMode)
                foreach (string path in m_Paths)
                    m_FoldersEstimated += 1 + (m_Options.RecursiveSearch ? Directory.GetDirectories(path).Length : 0);
            foreach (string path in m_Paths)
            {
                if (!SearchFolder(path, 0))
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        // searches one folder at p_Depth below a searched path; false when cancelled
        private bool SearchFolder(string p_Folder, int p_Depth)
        {
            string lastFile = p_Folder;
            foreach (string entry in Directory.GetFileSystemEntries(p_Folder))
            {
                if (m_Worker.CancellationPending)
                    return false;
                lastFile = entry;
                try
                {
                    var info = new FileInfo(entry);
                    bool isFolder = (info.Attributes & FileAttributes.Directory) != 0;
                    if (!m_Options.IncludeHidden && (info.Attributes & FileAttributes.Hidden) != 0)
                        continue;
                    if (Matches(info, isFolder))
                    {
                        lock (m_PendingFiles)
                            m_PendingFiles.Add(entry);
                        m_MatchCount++;
                    }
                    if (isFolder && m_Options.RecursiveSearch && !SearchFolder(entry, p_Depth + 1))
                        return false;
                }
                catch (Exception ex)
                {
                    var args = new SearchExceptionEventArgs(ex);
                    if (SearchException != null)
                        SearchException(this, args);
                    if (!args.Handled)
                        throw;
                }
                Report(lastFile, p_Folder, false);
            }
            if (p_Depth <= 1)
                m_FoldersDone++;
            Report(lastFile, p_Folder, true);
            return true;
        }

        private bool Matches(FileInfo p_Info, bool p_IsFolder)
        {
            if (p_IsFolder && m_Options.FilesOnly)
                return false;
            if (!p_IsFolder && (p_Info.Length < m_Options.MinFileSize || p_Info.Length > m_Options.MaxFileSize))
                return false;
            return m_Options.FilterMatches(p_Info.Name) && m_Matcher.FileMatches(m_Options, p_Info.FullName);
        }

        private void Report(string p_LastFile, string p_Folder, bool p_Always)
        {
            if (!p_Always && Environment.TickCount - m_LastReport < ReportInterval)
                return;
            m_LastReport = Environment.TickCount;
            int percentage = m_FoldersEstimated > 0 ? Math.Min(100, m_FoldersDone * 100 / m_FoldersEstimated) : 0;
            var args = new SearchProgressChangedEventArgs(p_LastFile, p_Folder, percentage);
            args.MatchCount = m_MatchCount;
            m_Worker.ReportProgress(percentage, args);
        }
    }
}
