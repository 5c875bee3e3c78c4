namespace Cysaren.Shell
{
    /// <summary>
    /// The type that the toolbox bitmaps of the controls are looked up beside.
    /// </summary>
    internal class Resfinder
    {
    }
}
