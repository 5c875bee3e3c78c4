namespace Cysaren.Shell
{
    /// <summary>
    /// An item of the shell namespace that a shell control shows.
    /// </summary>
    public interface IShellItem
    {
    }
}
