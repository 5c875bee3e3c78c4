using System;
using System.Windows.Forms;

namespace Cysaren.Shell
{
	/// <summary>
	/// Utility class to set cursor to <see cref="Cursors.WaitCursor"/>, and store the old cursor.
	/// It restores the old cursor on Dispose(), so it can (should) be imediatly enclosed in a using (...)<br/>
	/// 
	/// Usage:
	/// <example>
	/// using (new SetCursor () )
	/// {
	///		// do something that takes a very, very, very, very long time
	/// }
	/// </example>
	/// 
	/// </summary>
	public sealed class SetCursor : IDisposable
	{
		System.Windows.Forms.Cursor _OldCursor;

		/// <summary>
		/// Sets cursor to <see cref="Cursors.WaitCursor"/>
		/// </summary>
		public SetCursor () : this (System.Windows.Forms.Cursors.WaitCursor)
		{
		}

		/// <summary>
		/// Sets cursor to desired value.
		/// </summary>
		/// <param name="p_NewCursor"></param>
		public SetCursor (System.Windows.Forms.Cursor p_NewCursor)
		{
			this._OldCursor = Cursor.Current;
			Cursor.Current = p_NewCursor;
		}

		/// <summary>
		/// Restore the previous cursor, again.
		/// </summary>
		public void Dispose()
		{
			Cursor.Current = _OldCursor;
		}

	}

}
