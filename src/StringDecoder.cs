namespace Cysaren.Shell
{
    /// <summary>
    /// Gives the strings that the code keeps encoded. No decoder is written here: the argument is returned unchanged.
    /// </summary>
    internal static class StringDecoder
    {
        /// <summary>Returns the given string unchanged.</summary>
        public static string Decode(string p_Encoded)
        {
            return p_Encoded;
        }
    }
}
