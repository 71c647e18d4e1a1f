/*
 * Event data for one check-box toggle in the optional checked list. The item text, its index, and
 * the proposed and previous states are fixed at construction. The list box creates it with the
 * apply flag set to true, raises the event, and then reads the flag back to decide whether to
 * store and draw the new state.
 */
using System;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Handlers get only the args, with no sender.
    /// </summary>
    public delegate void TorritixOptionalCheckStateEventHandler(TorritixOptionalCheckStateEventsArgs e);

    public class TorritixOptionalCheckStateEventsArgs : EventArgs
    {
        #region members

        private readonly string _item;
        private readonly int _index;

        private readonly OptionalCheckState _newState;
        private readonly OptionalCheckState _oldState;
        
        /// <summary>
        /// In the event-raising method the changes are reverted on the local layout
        /// if they are not available or not processed by the app
        /// </summary>
        private bool _isCanApplyNewState;

        #endregion

        // ---------------------------------

        #region constructor

        public TorritixOptionalCheckStateEventsArgs(string item, int index, OptionalCheckState newState, OptionalCheckState oldState, bool isCanApplyNewState)
        {
            _item = item;
            _index = index;

            _newState = newState;
            _oldState = oldState;

            _isCanApplyNewState = isCanApplyNewState; 
        }
        #endregion

        #region properties

        public string Item
        {
            get
            {
                return _item;
            }
        }

        public int Index
        {
            get
            {
                return _index;
            }
        }

        public OptionalCheckState NewState
        {
            get
            {
                return _newState;
            }
        }

        public OptionalCheckState OldState
        {
            get
            {
                return _oldState;
            }
        }

        /// <summary>
        /// This is the only writable member; a handler sets it to false to stop the list from
        /// storing and repainting NewState.
        /// </summary>
        public bool IsCanApplyNewState
        {
            get
            {
                return _isCanApplyNewState;
            }

            set
            {
                _isCanApplyNewState = value;
            }
        }

        #endregion
    }
}
