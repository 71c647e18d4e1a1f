/*
 * Carries the text a balloon shows and tells bindings through PropertyChanged whenever it is set.
 */
using System;
using System.ComponentModel;

namespace hp.BRANEREX.UI.ViewModel
{
    /// <summary>
    /// Content of a BalloonWindow: the message it shows.
    /// </summary>
    public class BalloonWindowViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        string _messageText;

        public String MessageText
        {
            get { return _messageText; }
            set
            {
                _messageText = value;
                // The event is null while nothing subscribes; it is raised on each assignment,
                // even of the same text.
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("MessageText"));
                }
            }
        }
    }
}
