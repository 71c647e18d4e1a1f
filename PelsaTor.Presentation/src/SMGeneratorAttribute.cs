namespace PelsaTor.Presentation
{
    using System;

    /// <summary>
    /// Names the methods the message generator provides for a payload class (see ClassMethods).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SMGeneratorAttribute : Attribute
    {
        public ClassMethods ClassMethods;
    }
}
