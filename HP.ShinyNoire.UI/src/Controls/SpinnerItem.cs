/*
 * A content control holding a string value and an integer index, set only by the constructor and
 * exposed read-only.
 */
using System;
using System.Windows;
using System.Windows.Controls;
namespace hp.BRANEREX.UI.Controls
{
    public class SpinnerItem:ContentControl 
    {
        string _value;         
        int _index;

        public string Value {
            get { return _value; }
        }

        public int Index {
            get { return _index; }
        }
        /// <summary>
        /// Stores both arguments as given, without checking for null or range.
        /// </summary>
        public SpinnerItem(string value, int index)
        {       
            this._value = value;            
            this._index = index;
        }
    }
}
