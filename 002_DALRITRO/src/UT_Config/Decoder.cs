namespace UT_Config
{
    /// <summary>
    /// Turns the text of a table cell into a value of one field type.
    /// </summary>
    public delegate object decoder(string target);
}
