namespace NORRONIA
{
    /// <summary>
    /// Marks a variable that comparison decorators (equal, greater, lesser) can read.
    /// </summary>
    public interface ICompare
    {
    }
}
