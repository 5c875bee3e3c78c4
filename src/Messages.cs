namespace Cysaren.Shell
{
    /// <summary>
    /// The messages that the controls put into their exceptions.
    /// </summary>
    internal static class Messages
    {
        /// <summary>A property was set to null.</summary>
        public const string MESSAGE_PROPERTY_CANNOT_BE_NULL = "The property cannot be set to null.";

        /// <summary>A path that is no existing directory was given.</summary>
        public const string MESSAGE_NO_VALID_DIRECTORY = "The path is no valid directory.";

        /// <summary>The prefix of a message that the name of a null argument follows.</summary>
        public const string MESSAGE_ARGUMENT_NULL_SPECIFIED = "A null argument was specified: ";
    }
}
