namespace Cysaren.Shell
{
    /// <summary>
    /// The special folders of the shell namespace (the CSIDL values).
    /// </summary>
    public enum ShellFolder
    {
        /// <summary>No special folder.</summary>
        None = -1,
        /// <summary>The desktop, the root of the namespace.</summary>
        Desktop = 0x0,
        /// <summary>The user's documents (home) folder.</summary>
        Personal = 0x5
    }
}
