using Cysaren.Shell;

namespace Cysaren.Search
{
    /// <summary>
    /// Decides whether a file that a search found is listed.
    /// </summary>
    public interface IFileMatcher
    {
        /// <summary>True if the file matches the options' criteria.</summary>
        bool FileMatches(SearchOptions p_SearchOptions, string filename);
    }
}
