using System;

namespace Cysaren.Shell
{
    /// <summary>
    /// A file that a search examines; FileMatchesSearchCriterion decides whether it is listed.
    /// </summary>
    public class FileMatchEventArgs : EventArgs
    {
        private readonly string m_FileName;
        private bool m_FileMatchesSearchCriterion;

        /// <summary>Creates the data of p_FileName.</summary>
        public FileMatchEventArgs(string p_FileName)
        {
            m_FileName = p_FileName;
        }

        /// <summary>The full path of the file.</summary>
        public string FileName
        {
            get { return m_FileName; }
        }

        /// <summary>True if the file is listed.</summary>
        public bool FileMatchesSearchCriterion
        {
            get { return m_FileMatchesSearchCriterion; }
            set { m_FileMatchesSearchCriterion = value; }
        }
    }
}
