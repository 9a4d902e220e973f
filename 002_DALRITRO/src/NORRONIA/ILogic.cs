namespace NORRONIA
{
    /// <summary>
    /// Marks a variable that logic decorators (and, or, not) can read.
    /// </summary>
    public interface ILogic
    {
    }
}
