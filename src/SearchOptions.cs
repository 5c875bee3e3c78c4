using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Collections.Generic;

namespace Cysaren.Shell
{
	/// <summary>
	/// Started out as an argument to <see cref="ShellBrowser.GetChildren"/> but was merged into 
	/// ShellBrowser class. Will stay in the assembly for compatibility reasons, and is used in SearchEventArgs<br/>
	/// The default is to search recursively.
	/// </summary>
	[DebuggerDisplay("RecursiveSearch={RecursiveSearch} Filter={Filter} (Regex is {FilterRegex}) MaxFileSize={MaxFileSize} MinFileSize={MinFileSize} FilesOnly={FilesOnly}")]
	public class SearchOptions : ICustomTypeDescriptor
	{
		long _MaxFileSize;
		long _MinFileSize;
		bool _RecursiveSearch = true;
		DateTimeInterval _CreationInterval;
		DateTimeInterval _AccessInterval;
		DateTimeInterval _LastWriteInterval;
		bool _FilesOnly;
		bool _IncludeHidden;
		bool _FilterIgnoreCase = true;

		string _Filter;
		Regex _FilterRegex;

		List<string> _FilterList;

		/// <summary>
		/// Default constructor sets <see cref="RecursiveSearch"/>true and <see cref="MaxFileSize"/> to maximum.
		/// </summary>
		public SearchOptions()
		{
			_RecursiveSearch = true;
			_MaxFileSize = long.MaxValue;
			_FilterList = new List<string>();
			_Filter = "*";
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="other"></param>
		public SearchOptions(SearchOptions other) => this.Assign(other);

		/// <summary>
		/// Maximum size of files to return. The default is <see cref="long.MaxValue"/>
		/// </summary>
		public long MaxFileSize
		{
			get { return _MaxFileSize; }
			set { _MaxFileSize = value; }
		}

		/// <summary>
		/// Minimum size of files to return. The default is zero. 
		/// </summary>
		public long MinFileSize
		{
			get { return _MinFileSize; }
			set { _MinFileSize = value; }
		}

		/// <summary>
		/// Performs a recursive search when calling <see cref="ShellBrowser.GetChildren"/> and fires progress events.<br/>
		/// This is the default setting. ShellBrowser clients that only use the shell namespace
		/// should set this property to false to avoid losing performance.
		/// </summary>
		public bool RecursiveSearch { get => _RecursiveSearch; set => _RecursiveSearch = value; }

		/// <summary>
		/// String array of the filter list to apply for file enumeration.
		/// </summary>
		public string[] FilterList
		{
			get { return _FilterList.ToArray(); }
		}

		/// <summary>
		/// Get or set the <see cref="DateTimeInterval"/> for file creation times. If you wish to include items without creation information,
		/// pass an interval of <see cref="newInterval.IncludeNoValueItems">newInterval.IncludeNoValueItems</see> set to true.
		/// </summary>
		public DateTimeInterval CreationInterval
		{
			get { return _CreationInterval; }
			set { _CreationInterval = value; }
		}

		/// <summary>
		/// Get or set the <see cref="DateTimeInterval"/> for file access times. If you wish to include items without access information,
		/// pass an interval of <see cref="newInterval.IncludeNoValueItems">newInterval.IncludeNoValueItems</see> set to true.
		/// </summary>
		public DateTimeInterval AccessInterval
		{
			get { return _AccessInterval; }
			set { _AccessInterval = value; }
		}

		/// <summary>
		/// Get or set the <see cref="DateTimeInterval"/> for file write times. If you wish to include items without write information,
		/// pass an interval of <see cref="newInterval.IncludeNoValueItems">newInterval.IncludeNoValueItems</see> set to true.
		/// </summary>
		public DateTimeInterval LastWriteInterval
		{
			get { return _LastWriteInterval; }
			set { _LastWriteInterval = value; }
		}

		/// <summary>
		/// The default is false,
		/// will return FolderItem objects that are either files or Folders, depending on the PIDL they represent.
		/// </summary>
		[DefaultValue(false)]
		public bool FilesOnly { get => _FilesOnly; set => _FilesOnly = value; }

		/// <summary>
		/// If set to true, the enumeration will include hidden items.
		/// </summary>
		[DefaultValue(false)]
		public bool IncludeHidden { get => _IncludeHidden; set => _IncludeHidden = value; }

		public void Assign(SearchOptions other) {
			this._Filter = other._Filter;
			this._FilesOnly = other._FilesOnly;
			this._IncludeHidden = other._IncludeHidden;
			this._FilterList = new List<string>(other._FilterList);
			this._AccessInterval = other._AccessInterval;

			this._RecursiveSearch = other._RecursiveSearch;
			this._CreationInterval = other._CreationInterval;
			this._LastWriteInterval = other._LastWriteInterval;
			this._MaxFileSize = other._MaxFileSize;
			this._MinFileSize = other._MinFileSize;
			this._FilterIgnoreCase = other._FilterIgnoreCase;
			this._FilterRegex = other._FilterRegex;
		}
		
		/// <summary>
		/// Define a filter like *.txt so that only certain files will be enumerated
		/// </summary>
		[Category("ShellBrowser")]
		[DefaultValue("*")]
		[Description("Define a filter like *.txt so that only certain files will be enumerated")]
		public string Filter
		{
			get { return _Filter; }
			set
			{
				_Filter = value == null ? string.Empty : value;
				_FilterList = ShellBrowser.FilterParts(_Filter);

				_FilterRegex = _FilterIgnoreCase ? ShellBrowser.Filter2Regex(value) : ShellBrowser.Filter2Regex(value, RegexOptions.None);
			}
		}

		/// <summary>
		/// Set the FilterRegex property to match against a regular expression. This property is also set if the 'Filter' property is modified.
		/// </summary>
		[Category("ShellBrowser")]
		[DefaultValue(null)]
		[Description("Set the FilterRegex property to match against a regular expression. This property is also set if the 'Filter' property is modified.")]
		public Regex FilterRegex
		{
			get { return _FilterRegex; }
			set { _FilterRegex = value; }
		}

		/// <summary>
		/// Per default this property is true, if the Filter property is set to a wildcard, the files are filtered case-insensitive. 
		/// If this property is false, the files returned are case sensitive, e.g. setting Filter to "*.png" will not
		/// return any files with extensions like ".PNG".
		/// </summary>
		[Category("ShellBrowser")]
		[DefaultValue(true)]
		[Description("Per default this property is true, if the Filter property is set to a wildcard, the files are filtered case-insensitive. If this property is false," +
			"the files returned are case sensitive, e.g. setting Filter to \"*.png\" will not" +
			"return any files with extensions like \".PNG\".")]
		public bool FilterIgnoreCase
		{
			get { return _FilterIgnoreCase; }
			set
			{
				if (_FilterIgnoreCase == value)
					return;
				_FilterIgnoreCase = value;
				this.Filter = this.Filter;
			}
		}

		/// <summary>
		/// Assert whether the FolderItem compares to this search filter options
		/// </summary>
		/// <param name="p_ObjectName"></param>
		/// <returns></returns>
		public bool FilterMatches(string p_ObjectName)
		{
			if (_FilterRegex == null)
				return true;

			return _FilterRegex.Match(p_ObjectName).Success;
		}

		#region ICustomTypeDescriptor - ignores all properties
		public string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		public PropertyDescriptorCollection GetProperties()
		{
			var pdc = new PropertyDescriptorCollection(null);
			
			return pdc;
		}

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return GetProperties();
		}
		#endregion

	}
}
