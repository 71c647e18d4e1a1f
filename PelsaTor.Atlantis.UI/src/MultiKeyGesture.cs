using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace PelsaTor.Atlantis.UI
{
	/// <summary>
	/// A gesture of several keys typed one after the other with the same modifiers held, such as
	/// "Shift+D3,D3,L,I,S,T" for "##LIST". Each key that fits moves the gesture on (and is marked
	/// handled); a wrong key, other modifiers or a pause of more than a second starts it over.
	/// </summary>
	[TypeConverter(typeof(MultiKeyGestureConverter))]
	public class MultiKeyGesture : KeyGesture
	{
		private static readonly TimeSpan _maximumDelayBetweenKeyPresses = TimeSpan.FromSeconds(1);
		private readonly List<Key> _keys;
		private int _currentKeyIndex;
		private DateTime _lastKeyPress;

		public MultiKeyGesture(IEnumerable<Key> keys, ModifierKeys modifiers)
			: base(Key.None, modifiers)
		{
			_keys = new List<Key>(keys);
			if (_keys.Count == 0)
			{
				throw new ArgumentException("At least one key must be given.", "keys");
			}
		}

		public override bool Matches(object targetElement, InputEventArgs inputEventArgs)
		{
			KeyEventArgs args = inputEventArgs as KeyEventArgs;
			// The modifier keys themselves (held down, or pressed again between the keys) neither
			// move the gesture on nor start it over.
			if (args == null || IsModifierKey(args.Key))
			{
				return false;
			}
			if ((_currentKeyIndex != 0 && DateTime.Now - _lastKeyPress > _maximumDelayBetweenKeyPresses)
				|| Modifiers != Keyboard.Modifiers || _keys[_currentKeyIndex] != args.Key)
			{
				_currentKeyIndex = 0;
				return false;
			}
			if (++_currentKeyIndex < _keys.Count)
			{
				_lastKeyPress = DateTime.Now;
				inputEventArgs.Handled = true;
				return false;
			}
			_currentKeyIndex = 0;
			return true;
		}

		private static bool IsModifierKey(Key key)
		{
			return key == Key.LeftShift || key == Key.RightShift || key == Key.LeftCtrl || key == Key.RightCtrl
				|| key == Key.LeftAlt || key == Key.RightAlt || key == Key.LWin || key == Key.RWin || key == Key.System;
		}
	}
}
