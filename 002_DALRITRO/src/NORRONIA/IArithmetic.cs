namespace NORRONIA
{
    /// <summary>
    /// Marks a variable with arithmetic operators.
    /// </summary>
    public interface IArithmetic
    {
    }
}
