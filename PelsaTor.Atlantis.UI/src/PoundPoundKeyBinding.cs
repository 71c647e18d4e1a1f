/*
 * A key binding whose gesture must be a MultiKeyGesture. In markup, the gesture string is
 * converted through MultiKeyGestureConverter, and assigning any other gesture type throws
 * ArgumentException.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace PelsaTor.Atlantis.UI
{
    public class PoundPoundKeyBinding : InputBinding
    {
        [TypeConverter(typeof(MultiKeyGestureConverter))]
        public override InputGesture Gesture
        {
            get { return base.Gesture as MultiKeyGesture; }
            set
            {
                if (value is MultiKeyGesture == false )
                {
                    throw new ArgumentException();
                }
                base.Gesture = value;
            }
        }

    }
}
