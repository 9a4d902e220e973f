/*
 * Marks a Data field for the config system; Data.Register overwrites name with that field's name.
 */
using System;

namespace UT_Config
{
    /// <summary>
    /// example
    /// </summary>
    public class FieldAttribute : Attribute
    {
        public string name;
        public FieldAttribute()
        {
            this.name = string.Empty;
        }
    }
}
