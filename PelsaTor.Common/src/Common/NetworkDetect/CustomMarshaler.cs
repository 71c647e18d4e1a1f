/*
 * Sums the native byte size of a table class from its public instance fields and their
 * CustomMarshalAs attributes; the sum does not depend on the order in which reflection returns the
 * fields.
 */
using System;
using System.Reflection;

namespace PelsaTor.Common.NetworkDetect
{
	/// <summary>
	/// Base of the IP Helper tables: holds the native buffer and sizes it from the declared fields.
	/// </summary>
	public abstract class CustomMarshaler
	{
		protected byte[] data;

		public int GetSize()
		{
			int size = 0;
			foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				CustomMarshalAsAttribute attr = (CustomMarshalAsAttribute)Attribute.GetCustomAttribute(field, typeof(CustomMarshalAsAttribute));
				Type type = field.FieldType;
				if (type == typeof(string))
				{
					// Strings count two bytes per character of SizeConst, so 256 characters take
					// 512 bytes; string and array fields need the attribute.
					size += attr.SizeConst * 2;
				}
				else if (type == typeof(byte[]))
				{
					size += attr.SizeConst;
				}
				else if (type.IsArray)
				{
					// The element count is read from the field named by SizeField, and each
					// element's size comes from a default instance. For example, 3 elements of 24
					// bytes add 72.
					int count = Convert.ToInt32(GetType().GetField(attr.SizeField).GetValue(this));
					size += count * ((CustomMarshaler)Activator.CreateInstance(type.GetElementType())).GetSize();
				}
				else
				{
					size += System.Runtime.InteropServices.Marshal.SizeOf(type);
				}
			}
			return size;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class CustomMarshalAsAttribute : Attribute
	{
		public int SizeConst { get; set; }

		public string SizeField { get; set; }
	}
}
