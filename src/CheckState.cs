namespace Cysaren.Shell
{
    /// <summary>
    /// The check state of a shell item; the values are the state image indexes.
    /// </summary>
    public enum CheckState
    {
        /// <summary>No check box.</summary>
        None = 0,
        /// <summary>Not selected.</summary>
        UnChecked = 1,
        /// <summary>Selected, or below a selected folder.</summary>
        Checked = 2,
        /// <summary>Something below the item is selected.</summary>
        Grayed = 3
    }
}
