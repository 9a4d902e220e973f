namespace UT_Config
{
    /// <summary>
    /// Turns a field value into the text of a table cell.
    /// </summary>
    public delegate string encoder(object target);
}
