using System;
using UnityEngine;

/// <summary>
/// Tags a serialized field with the name of the property that wraps it.
/// </summary>
public class SetPropertyAttribute : PropertyAttribute
{
    /// <summary>
    /// property name
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// is property dirty
    /// </summary>
    public bool IsDirty { get; set; }

    public SetPropertyAttribute(String name)
    {
        Name = name;
    }
}
