// Stands in for behaviac's marker on classes that its designer exported as code.
using System;

namespace behaviac
{
    [AttributeUsage(AttributeTargets.Class)]
    public class GeneratedTypeMetaInfoAttribute : Attribute
    {
    }
}
