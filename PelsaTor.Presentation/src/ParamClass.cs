namespace PelsaTor.Presentation
{
    using System;
    using System.Collections;
    using System.Reflection;

    /// <summary>
    /// Base of every payload carried in SMApplicationMessage.Params. The controllers cache payloads
    /// by hash code and hand out clones, so a caller that edits a clone leaves the cache unchanged.
    /// </summary>
    [Serializable]
    public class ParamClass : ICloneable
    {
        /// <summary>
        /// Copies the object; lists, arrays and nested payloads are copied too, their items are shared.
        /// </summary>
        public virtual object Clone()
        {
            ParamClass copy = (ParamClass)MemberwiseClone();
            for (Type t = GetType(); t != typeof(ParamClass); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(this);
                    if (value is ParamClass)
                        f.SetValue(copy, ((ParamClass)value).Clone());
                    else if (value is Array)
                        f.SetValue(copy, ((Array)value).Clone());
                    else if (value is IList && value.GetType().IsGenericType)
                        f.SetValue(copy, Activator.CreateInstance(value.GetType(), value));
                }
            }
            return copy;
        }

        /// <summary>
        /// Settings are cached under the hash of their class name (SettingsController reads them with
        /// typeof(T).Name.GetHashCode(), and a DiscardCache event names the class in its Key).
        /// Profiles override this with the hash of their ID.
        /// </summary>
        public override int GetHashCode()
        {
            return GetType().Name.GetHashCode();
        }
    }
}
