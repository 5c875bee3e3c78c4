namespace Cysaren.Shell
{
    /// <summary>
    /// The display style of a file list; the values of ListView's View.
    /// </summary>
    public enum ViewState
    {
        /// <summary>Large icons.</summary>
        LargeIcon = 0,
        /// <summary>Rows with columns.</summary>
        Details = 1,
        /// <summary>Small icons.</summary>
        SmallIcon = 2,
        /// <summary>A list of names.</summary>
        List = 3,
        /// <summary>Tiles.</summary>
        Tile = 4
    }
}
