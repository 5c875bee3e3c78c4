using System;

namespace Cysaren.Shell
{
	/// <summary>
	/// Will be passed to consumers as an argument of the ProgressChanged event.
	/// </summary>
	public class SearchProgressChangedEventArgs : EventArgs
	{		
		readonly string _LastFileSeen;
		readonly string _CurrentFolder;
		readonly int _PercentageEstimated;
		int _MatchCount;

		/// <summary>
		/// Constructor for search progress changed event args
		/// </summary>
		/// <param name="p_LastSeenFile">Last found file name</param>
		/// <param name="p_CurrentFolder">Current folder to enumerated</param>
		public SearchProgressChangedEventArgs(string p_LastSeenFile, string p_CurrentFolder) : this (p_LastSeenFile, p_CurrentFolder, 0)
        {
        }

		/// <summary>
		/// Constructor for search progress changed event args
		/// </summary>
		/// <param name="p_LastSeenFile">Last found file name</param>
		/// <param name="p_CurrentFolder">Current folder to enumerated</param>
		/// <param name="p_PercentageEstimated">Percenteage estimated</param>
		public SearchProgressChangedEventArgs(string p_LastSeenFile, string p_CurrentFolder, int p_PercentageEstimated)
		{
			_CurrentFolder = p_CurrentFolder;
			_LastFileSeen = p_LastSeenFile;
			_PercentageEstimated = p_PercentageEstimated;
		}

		/// <summary>
		/// Last file encountered during enumeration
		/// </summary>
		public string LastFileSeen
		{
			get { return _LastFileSeen; }
		}

		/// <summary>
		/// Current enumerated folder
		/// </summary>		
		public string CurrentFolder
		{
			get { return _CurrentFolder; }
		}

		/// <summary>
		/// If the filters are set such that files will be enumerated recursively and ShellBrowser
		/// takes some educated guesses, this may return an indication if 20, 40, 60, or 80 percent
		/// of the search has completed. Off course, the estimation is waaaay off.
		/// </summary>		
		public int PercentageEstimated
		{
			get { return _PercentageEstimated; }
		}

		/// <summary>
		/// Number of items that were encountered until this moment, and match the search criteria
		/// </summary>
		public int MatchCount
		{
			get { return _MatchCount; }
			set { _MatchCount = value; }
		}
	}	
}
