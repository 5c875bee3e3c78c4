namespace Cysaren.Shell
{
    /// <summary>
    /// An item of one of the shell's list controls.
    /// </summary>
    public interface IListBaseItem
    {
    }
}
