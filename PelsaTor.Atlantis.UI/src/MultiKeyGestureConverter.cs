/*
 * Turns a string such as "Ctrl+A,B" into a MultiKeyGesture. The text before the first ',' is split
 * on '+': its first token is parsed as the modifiers and its second as the first key. Every later
 * comma-separated token adds one more key, in order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;

namespace PelsaTor.Atlantis.UI
{
	public class MultiKeyGestureConverter : TypeConverter
	{
		private readonly KeyConverter _keyConverter;
		private readonly ModifierKeysConverter _modifierKeysConverter;

		public MultiKeyGestureConverter()
		{
			_keyConverter = new KeyConverter();
			_modifierKeysConverter = new ModifierKeysConverter();
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(
			ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
			{
				return null;
			}

			// Example: "Ctrl+A,B" gives modifiers Ctrl and keys [A, B]. The first segment must
			// hold a '+', or reading keyArr[1] throws.
			string[] arr = text.Split(',');
			string ctrl = arr[0];
			string[] keyArr = ctrl.Split('+');
			ModifierKeys modifierKeys = (ModifierKeys)_modifierKeysConverter.ConvertFrom(keyArr[0]);
			List<Key> keyList = new List<Key>();
			
			keyList.Add((Key)_keyConverter.ConvertFrom(keyArr[1]));
			for (int i = 1; i < arr.Length; i++)
			{
				keyList.Add((Key)_keyConverter.ConvertFrom(arr[i]));
			}
			return new MultiKeyGesture(keyList, modifierKeys);
		}
	}
}
