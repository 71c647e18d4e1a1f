namespace PelsaTor.Presentation
{
    using System;
    /// <summary>
    /// Attribute class to mark a class as cachable.
    /// </summary>
    public sealed class CachableAttribute : Attribute
    {
    }
}
