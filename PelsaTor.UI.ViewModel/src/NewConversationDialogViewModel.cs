/*
 * Backs a dialog for writing a new SMS or email to one or more recipients, who are typed into one
 * text field and separated by ';' or ','. Each assignment to ContactInfoTextField reparses that
 * text, keeps the ContactInfo collection in the same order as its entries, resolves each entry's
 * name and address through SMSListManager, recomputes each entry's caret range and retitles the
 * window. The caret position (SelectionStart) and the selected list item follow each other in both
 * directions, and a guard flag stops the two setters from feeding back into each other. Sending
 * collects the addresses and hands them, with the text, to SMSListManager; the completion callback
 * then either closes the window or shows an error, and closing runs OnDispose. The counter,
 * tooltip, maximum length and error text are computed in property getters and refresh one another
 * through change notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Media;
using PelsaTor.UI.Models;
using hp.BRANEREX.UI.Controls;
using PelsaTor.UI.ViewModel.Properties;
using PelsaTor.Interop;
using PelsaTor.Common;
using System.Windows.Input;
using System.Windows.Threading;
using PelsaTor.Resources.WPF;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;

namespace PelsaTor.UI.ViewModel
{
    public class NewConversationDialogViewModel : ViewModelBase, IHelpProvider
    {
        #region Fields
        /// <summary>
        /// Window hosting the dialog. Its events drive the read-only state and disposal, its
        /// dispatcher runs the callback's UI work, and its title shows the recipients.
        /// </summary>
        readonly StyleWindow _window;
        /// <summary>
        /// Guards _contactInfoList. Every loop over or edit of the list in this class takes this
        /// lock, including the SIM-contacts refresh raised by SMSListManager.
        /// </summary>
        readonly object _lockContactInfoList = new object();  
        /// <summary>
        /// Holds the message text. Its Text and IsUnicode feed the counter, the error code and the
        /// send check, and Update() is called again when the recipients involve email.
        /// </summary>
        readonly SMSTextInfo _smsTextInfo = new SMSTextInfo();

        private RelayCommand _sendSmsCommand;
        private RelayCommand _showPhonebookCommand;
        private RelayCommand _showAddressbookCommand;
        private PhonebookViewModel _phonebookViewModel;
        private string _contactInfoTextField;
        /// <summary>
        /// True from the start of a send until the completion callback or a send exception. While
        /// it is set, CanExecuteSendSmsCommand returns false, so the send command is disabled.
        /// </summary>
        private bool _isSendingSMS;
        /// <summary>
        /// Set by the SmsTextCounter getter from the reported message count and read by
        /// ErrorDescription.
        /// </summary>
        private bool _isMultiSegmentSms;
        /// <summary>
        /// True when at least one entry in the recipient text is recognized as an email by
        /// SMSListManager.IsEmail.
        /// </summary>
        private bool _isEmail;
        private string _smsCounterToolTip;
        /// <summary>
        /// True while the window is deactivated or being dragged; exposed as IsContactInfoReadOnly
        /// for the recipient box.
        /// </summary>
        private bool _isContactInfoReadOnly;
        private SMMPBWrapper smmpbWrapper = new SMMPBWrapper();
        object _scrollItemLocker = new object();
        private System.Windows.Input.ICommand _scrollToItem;
        /// <summary>
        /// Starts as 0 when the provider supports multi-segment messages, otherwise as the
        /// provider's limit. After that it is overwritten by the out value of SmsTextCounter each
        /// time the counter is read.
        /// </summary>
        private int _maxMessageLength;
        private ContactInfo _selectedContactInfoItem;
        /// <summary>
        /// While true, the SelectionStart setter only stores and announces the value.
        /// SelectedContactInfoItem sets it while moving the caret, so the caret lookup does not
        /// reselect an item.
        /// </summary>
        private bool _ignoreChangingSelectionaStartLogic;
        private int _selectionStart;
        private int _selectionLength;
        readonly ObservableCollection<ContactInfo> _contactInfoList =
            new ObservableCollection<ContactInfo>();
        private string _errorDescription = string.Empty;   
        private bool _isExistIncorrectContactAdress;
        /// <summary>
        /// Last error code seen by ErrorDescription; the error text and visibility are rebuilt only
        /// when a newly computed code differs from it.
        /// </summary>
        private SmsListManagerErrorCode _smsListManagerErrorCodeLast;
        /// <summary>
        /// Counter value parsed from the last SmsTextCounter read, or 0 when that text is not
        /// numeric. Sending is allowed only while it is greater than -1.
        /// </summary>
        private int _smsTextCounterSave;
        #endregion //Fields

        #region Constructors

        public NewConversationDialogViewModel(StyleWindow window)
        {
            _window = window;
         
            _smsTextInfo.Update(string.Empty);
            // Assigning through the setter rather than the field parses the empty text. That marks
            // the recipients invalid and sets the default title, so sending is disabled from the
            // start.
            ContactInfoTextField = string.Empty;
            _maxMessageLength = SMSListManager.Instance.IsProviderSupportMultiSegment ? 0 : SMSListManager.Instance.MaxMessageLengthByProvider;
            ErrorDescVisibility = Visibility.Collapsed;
        
            // Each handler attached here is detached in OnDispose, and the Closed handler is what
            // calls OnDispose.
            _window.Deactivated += window_Deactivated;
            _window.Activated += window_Activated;

            _window.DragStarted += _window_DragStarted;
            
            _window.DragCompleted += _window_DragCompleted;
              
            _window.Closed += _window_Closed;

            // This manager event is raised when SIM contacts change; the handler refreshes the
            // names and addresses of the listed recipients.
            SMSListManager.Instance.SimContactsListUpdated += Instance_SimContactsListUpdated;
            _isContactInfoReadOnly = false;
        }


        private void _window_Closed(object sender, EventArgs e)
        {
            OnDispose();
        }

        /// <summary>
        /// Walks the visual tree depth-first from the given element and clears all bindings on each
        /// node, visiting children from last to first. A null node ends that branch.
        /// </summary>
        private void Clear(DependencyObject temp)
        {
            if (temp != null)
            {
                BindingOperations.ClearAllBindings(temp);
                for (int i = VisualTreeHelper.GetChildrenCount(temp) - 1; i >= 0; i--)
                    Clear(VisualTreeHelper.GetChild(temp, i));
            }
        }

        /// <summary>
        /// Runs once the window has closed. Bindings in the whole visual tree are cleared and the
        /// DataContext is dropped. Then every handler attached in the constructor is removed, so
        /// neither the window nor the SMSListManager singleton calls into this instance any more.
        /// </summary>
        protected override void OnDispose()
        {
            Clear(_window);
            _window.DataContext = null;

            _window.Deactivated -= window_Deactivated;
            _window.Activated -= window_Activated;

            _window.DragStarted -= _window_DragStarted;
            
            _window.DragCompleted -= _window_DragCompleted;
            _window.Closed -= _window_Closed;

            SMSListManager.Instance.SimContactsListUpdated -= Instance_SimContactsListUpdated;

            GC.Collect();

            base.OnDispose();
        }

        /// <summary>
        /// Handler for SMSListManager's SimContactsListUpdated. It resolves every listed recipient
        /// again from its typed text (Original), so names and addresses reflect the changed SIM
        /// contacts. Only the items change; the recipient text, caret ranges and window title stay
        /// as they are.
        /// </summary>
        void Instance_SimContactsListUpdated()
        {
            lock (_lockContactInfoList)
            {
                foreach (var contactInfoItem in _contactInfoList)
                {
                    string name;
                    string adress;
                    SMSListManager.Instance.GetNameAndDestination(contactInfoItem.Original, out name, out adress);
                    contactInfoItem.Name = name;
                    contactInfoItem.Adress = adress;
                }
            }
        }

        void _window_DragCompleted()
        {
            if (_isContactInfoReadOnly)
            {
                _isContactInfoReadOnly = false;
                OnPropertyChanged("IsContactInfoReadOnly");
            }
        }

        /// <summary>
        /// The recipient box turns read-only when a drag starts and editable again when it
        /// completes. The property change is raised only when the state actually flips.
        /// </summary>
        void _window_DragStarted()
        {
            if (!_isContactInfoReadOnly)
            {
                _isContactInfoReadOnly = true;
                OnPropertyChanged("IsContactInfoReadOnly");
            }

        }

        void window_Activated(object sender, EventArgs e)
        {
            if (_isContactInfoReadOnly)
            {
                _isContactInfoReadOnly = false;
                OnPropertyChanged("IsContactInfoReadOnly");
            }
        }

        /// <summary>
        /// Losing activation makes the recipient box read-only, and window_Activated makes it
        /// editable again. As with dragging, a notification is raised only on a real change.
        /// </summary>
        void window_Deactivated(object sender, EventArgs e)
        {
            if (!_isContactInfoReadOnly)
            {
                _isContactInfoReadOnly = true;
                OnPropertyChanged("IsContactInfoReadOnly");
            }
        }

        public string SMSCounterToolTip
        {
            get
            {
                return _smsCounterToolTip;
            }
        }

        /// <summary>
        /// The setter stores the value without raising PropertyChanged; the window event handlers
        /// write the field and raise the notification themselves.
        /// </summary>
        public bool IsContactInfoReadOnly
        {
            get
            {
                return _isContactInfoReadOnly;
            }
            set
            {
                _isContactInfoReadOnly = value;
            }
        }

        /// <summary>
        /// Prefills the message text after the chained constructor has hooked the window and set
        /// the empty recipient text.
        /// </summary>
        public NewConversationDialogViewModel(StyleWindow window, string smsText)
            : this(window)
        {
            _smsTextInfo.Update(smsText);
        }

        /// <summary>
        /// Command supplied by the view. It is executed with a ContactInfo when the list changes or
        /// the caret moves, to bring that item into view; while it is null, no scrolling happens.
        /// </summary>
        public System.Windows.Input.ICommand ScrollToItem
        {
            get { return _scrollToItem; }
            set
            {
                lock (_scrollItemLocker)
                {
                    _scrollToItem = value;
                }
            }
        }
        /// <summary>
        /// Created once on first access. The command opens the phonebook as a modal child window
        /// centered on screen and, on an OK result, appends the chosen number to the recipient
        /// text.
        /// </summary>
        public ICommand ShowPhonebookCommand
        {
            get
            {
                if (_showPhonebookCommand == null)
                {
                    _showPhonebookCommand = new RelayCommand((obj) =>
                        {
                            var styleWindow = new StyleWindow();
                            styleWindow.IsAutoSetMaxHeight = true;
                            _phonebookViewModel = new PhonebookViewModel(styleWindow);
                            styleWindow.Owner = _window;
                            styleWindow.Content = _phonebookViewModel;
                            styleWindow.DataContext = _phonebookViewModel;
                            styleWindow.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                            styleWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            var dialogResult = styleWindow.ShowDialog();

                            if (dialogResult.HasValue)
                            {
                                if (dialogResult == true)
                                {
                                    // A ';' is added only when text already exists. Picking "555"
                                    // into an empty field gives "555", and then picking "777"
                                    // gives "555;777".
                                    if (ContactInfoTextField != string.Empty)
                                    {
                                        ContactInfoTextField += ";";
                                    }
                                    // The += goes through the ContactInfoTextField setter, which
                                    // reparses the recipients. That setter raises no change for
                                    // the field itself, hence the explicit notification below.
                                    ContactInfoTextField += _phonebookViewModel.ResultNumber;

                                    OnPropertyChanged("ContactInfoTextField");
                                }
                            }
                            // The phonebook view model is disposed and released after every
                            // dialog, whatever the result was.
                            _phonebookViewModel.Dispose();
                            _phonebookViewModel = null;
                        });
                }
                return _showPhonebookCommand;
            }
        }

        /// <summary>
        /// Created once on first access; execution and the can-execute check go to ShowAddressBook
        /// and CanShowAddressBook.
        /// </summary>
        public ICommand ShowAddressbookCommand
        {
            get
            {
                if (_showAddressbookCommand == null)
                {
                    _showAddressbookCommand = new RelayCommand((obj) => ShowAddressBook(obj), (obj) => CanShowAddressBook(obj));
                }
                return _showAddressbookCommand;
            }
        }

        public int MaxMessageLength
        {
            get { return _maxMessageLength; }
        }

        bool CanShowAddressBook(object obj)
        {
            if (smmpbWrapper.IsPhoneBookAvailable(SMMPBWrapper.PhoneBook.SIM) || smmpbWrapper.IsPhoneBookAvailable(SMMPBWrapper.PhoneBook.Internal))
                return true;
            else
                return true;
        }


        public ObservableCollection<ContactInfo> ContactInfoList
        {
            get
            {
                return _contactInfoList;
            }
        }


        /// <summary>
        /// Reads all entries of the SIM phonebook when it is available, otherwise those of the
        /// internal one. It appends the first mobile number of each entry to the recipient text and
        /// skips entries without a mobile number.
        /// </summary>
        void ShowAddressBook(object obj)
        {

            var phoneBook = smmpbWrapper.IsPhoneBookAvailable(SMMPBWrapper.PhoneBook.SIM) ? SMMPBWrapper.PhoneBook.SIM : SMMPBWrapper.PhoneBook.Internal;

            smmpbWrapper = new SMMPBWrapper();
            var result = smmpbWrapper.GetEntries(phoneBook);

            foreach (PhoneBookEntry pbEntry in result)
            {
                PhoneNumber mobileNumber = pbEntry.PhoneNumbers.FirstOrDefault(num => num.Type == PhoneNumber.PhoneNumberType.MOBILE);
                if (mobileNumber != null)
                {
                    // Each append passes through the ContactInfoTextField setter, so the recipient
                    // list is rebuilt once per added number, with ';' before every number after
                    // the first.
                    if (ContactInfoTextField != string.Empty)
                    {
                        ContactInfoTextField += ";";
                    }
                    ContactInfoTextField += mobileNumber.Number;
                }
            }
            OnPropertyChanged("ContactInfoTextField");
        }


        /// <summary>
        /// Created once on first access. Execution gathers the destinations, flags the send as
        /// running and passes them to SMSListManager.SendSms, with SendSms_finished as the
        /// completion handler.
        /// </summary>
        public ICommand SendSmsCommand
        {
            get
            {
                if (_sendSmsCommand == null)
                {
                    _sendSmsCommand = new RelayCommand(
                        (obj) =>
                        {
                            try
                            {
                                List<string> phones = new List<string>();
                                lock (_lockContactInfoList)
                                {
                                    // An empty list means the field holds at most one entry,
                                    // because the setter clears the list in that case. The whole
                                    // field text is then resolved to one address; otherwise each
                                    // listed item's resolved address is used, in list order.
                                    if (_contactInfoList.Count == 0)
                                    {
                                        string name;
                                        string address;
                                        SMSListManager.Instance.GetNameAndDestination(_contactInfoTextField, out name, out address);
                                        phones.Add(address);
                                    }
                                    else
                                    {
                                        foreach (var contactInfo in _contactInfoList)
                                        {
                                            phones.Add(contactInfo.Adress);
                                        }
                                    }
                                }

                                // The flag, requery and wait cursor are set before the send call.
                                // InvalidateRequerySuggested makes WPF check
                                // CanExecuteSendSmsCommand again, and it now returns false.
                                _isSendingSMS = true;
                                CommandManager.InvalidateRequerySuggested();
                                _window.Cursor = System.Windows.Input.Cursors.Wait;

                                // Builds a string such as "a;b;" from the destinations, used only
                                // in the trace lines.
                                var t = new StringBuilder();
                                foreach (var phone in phones)
                                {
                                    t.Append(phone);
                                    t.Append(";");
                                }
                                SMTraceUtility.Info((int)VerbosityType.Verbose_3, "NewConversationDialogViewModel SendSmsCommand; Call SMSListManager.Instance.SendSms,phone={"
                               + t + "};_smsText=" + _smsTextInfo.Text);

                                SMSListManager.Instance.SendSms(phones, _smsTextInfo, _window, new GenericEventHandler<BroadbandSendSMSResponse>(this.SendSms_finished));

                                SMTraceUtility.Info((int)VerbosityType.Verbose_3, "NewConversationDialogViewModel END SendSmsCommand; Call SMSListManager.Instance.SendSms,phone={"
                               + t + "};_smsText=" + _smsTextInfo.Text);
                            }
                            catch (Exception ex)
                            {
                                // If preparing or starting the send throws, the error is traced
                                // and the sending flag and cursor are restored, so the command can
                                // run again without SendSms_finished.
                                SMTraceUtility.Trace(SMTraceUtility.Level.ErrorLevel, ex);
                                _isSendingSMS = false;
                                _window.Cursor = null;
                                CommandManager.InvalidateRequerySuggested();
                            }
                        },
                        (obj) => CanExecuteSendSmsCommand(obj)
                    );
                }
                return _sendSmsCommand;
            }
        }

        /// <summary>
        /// Completion handler for SendSms. Its UI work goes through the window's Dispatcher.Invoke,
        /// so it runs on the window's thread whichever thread raises this handler.
        /// </summary>
        void SendSms_finished(object sender, GenericEventArgs<BroadbandSendSMSResponse> e)
        {
            SMTraceUtility.Info((int)VerbosityType.Verbose_3, "NewConversationDialogViewModel: Entered SendSms_finished method");

            _isSendingSMS = false;

            _window.Dispatcher.Invoke(DispatcherPriority.Normal,
               new System.Action(() =>
               {
                   _window.Cursor = null;
               }
           ));


            // Success needs a response with a message whose NetworkErrorCode is 0. A null
            // argument, a null message or any other code takes the error path.
            if (e != null && e.Message != null && e.Message.NetworkErrorCode == 0)
            {
                SMTraceUtility.Info((int)VerbosityType.Verbose_3, "NewConversationDialogViewModel SendSms_finished; TRUE");

                // Closing the window raises Closed, which runs OnDispose.
                _window.Dispatcher.Invoke(DispatcherPriority.Normal, new MethodInvoker(this._window.Close));
            }
            else
            {
                SMTraceUtility.Info((int)VerbosityType.Verbose_3, "NewConversationDialogViewModel SendSms_finished; FALSE");

                // The requery re-enables the send command now that _isSendingSMS is false; the
                // "not sent" message is shown after it.
                _window.Dispatcher.Invoke(new MethodInvoker(CommandManager.InvalidateRequerySuggested));

                _window.Dispatcher.Invoke(
                new System.Action(() =>
                {
                    EndeavorCommonErrorMessageViewModel.ShowErrorMessageDialog(SR.GetString("NotificationController_Sms_NotSent"),
                        SR.GetString("OBRANO_Title"));

                }));
            }

        }

        /// <summary>
        /// Setting the text updates _smsTextInfo and announces SmsTextCounter. Reading that counter
        /// in turn refreshes the tooltip, maximum length and error text.
        /// </summary>
        public string SMSText
        {
            get
            {
                return _smsTextInfo.Text;
            }
            set
            {
                _smsTextInfo.Update(value);
                OnPropertyChanged("SmsTextCounter");
            }
        }


        /// <summary>
        /// Selecting an item marks it selected, unmarks the previous one and moves the caret
        /// selection to that item's range in the recipient text. A value that is not a ContactInfo
        /// clears the selection and leaves the caret alone.
        /// </summary>
        public object SelectedContactInfoItem
        {
            get
            {
                return _selectedContactInfoItem;
            }
            set
            {
                if (_selectedContactInfoItem != null)
                {
                    _selectedContactInfoItem.IsSelected = false;
                }
                _selectedContactInfoItem = value as ContactInfo;

                if (_selectedContactInfoItem != null)
                {
                    // Suppresses the caret-to-item lookup in the SelectionStart setter while the
                    // caret is moved here, so that setter neither reselects nor scrolls.
                    _ignoreChangingSelectionaStartLogic = true;

                    SelectionLength = 0;
                    // Sets the caret to a different value before the target, so the bound text box
                    // sees a change even when the target equals the current caret. With current 0
                    // and target 0 this gives 1, then 0; in every other case it gives 0, then the
                    // target.
                    SelectionStart = SelectionStart == _selectedContactInfoItem.SelectionStart && _selectedContactInfoItem.SelectionStart == 0 ? 1 : 0;

                    SelectionStart = _selectedContactInfoItem.SelectionStart;
                    SelectionLength = _selectedContactInfoItem.SelectionLength;
                    _selectedContactInfoItem.IsSelected = true;

                    _ignoreChangingSelectionaStartLogic = false;

                }
            }
        }

        /// <summary>
        /// Finds where target's entry sits in the recipient text and stores that as the item's
        /// SelectionStart and SelectionLength. The same text can occur more than once, so it first
        /// counts earlier items whose Original equals or contains the target's Original, and the
        /// target is taken as that many plus one occurrences in.
        /// </summary>
        void UpdatePosition(ContactInfo target)
        {
            if (target != null)
            {
                var numberOfInstances = 1;
                lock (_lockContactInfoList)
                {
                    foreach (var contactInfo in _contactInfoList)
                    {
                        if (contactInfo.Original == target.Original || contactInfo.Original.Contains(target.Original))
                        {
                            if (object.ReferenceEquals(contactInfo, target))
                            {
                                break;
                            }
                            else
                            {
                                numberOfInstances++;
                            }
                        }
                    }
                }




                // Each pass finds the next occurrence of the target text, and between passes the
                // search jumps to the following ';' so a second match inside the same entry is not
                // counted. In "12;12" the second item has a count of 2: the first pass finds 0 and
                // jumps to 2, and the second pass finds 3.
                int start = -1;
                while (numberOfInstances != 0)
                {
                    start = _contactInfoTextField.IndexOf(target.Original, start + 1);
                    var next = _contactInfoTextField.IndexOf(';', start + 1);
                    numberOfInstances--;
                    if (next != -1 && numberOfInstances != 0)
                    {
                        start = next;
                    }
                }

                // The range runs from the found start to the next ';', or to the end of the text.
                // For the second item of "12;12" that gives start 3 and length 2.
                var sepCharactorPosition = _contactInfoTextField.IndexOf(';', start + 1);
                if (sepCharactorPosition == -1)
                {
                    sepCharactorPosition = _contactInfoTextField.Length;
                }
                var selectionLength = sepCharactorPosition - start;
                target.SelectionLength = selectionLength;
                target.SelectionStart = start;
            }
        }

        /// <summary>
        /// Unless the guard flag is set, the setter also finds the first item whose range contains
        /// the caret, marks it selected and scrolls to it. Failing that, it scrolls to the first
        /// item that starts after the caret, or to the last item when the caret lies past the last
        /// range.
        /// </summary>
        public int SelectionStart
        {
            get
            {
                return _selectionStart;
            }
            set
            {
                _selectionStart = value;
                OnPropertyChanged("SelectionStart");
                if (!_ignoreChangingSelectionaStartLogic)
                {
                    if (_selectedContactInfoItem != null)
                    {
                        _selectedContactInfoItem.IsSelected = false;
                    }

                    lock (_lockContactInfoList)
                    {
                        for (var i = 0; i < _contactInfoList.Count; i++)
                        {
                            var item = _contactInfoList[i];
                            // Range ends are inclusive, so a caret just after an entry, on its
                            // ';', still selects that entry. In "12;34" the first item covers 0 to
                            // 2 and the second covers 3 to 5.
                            if (value >= item.SelectionStart && value <= item.SelectionStart + item.SelectionLength)
                            {
                                if (_selectedContactInfoItem != null)
                                {
                                    _selectedContactInfoItem.IsSelected = false;
                                }
                                _selectedContactInfoItem = item;
                                item.IsSelected = true;
                                if (_scrollToItem != null)
                                    _scrollToItem.Execute(item);
                                break;
                            }
                            else if (value < item.SelectionStart)
                            {
                                if (_scrollToItem != null)
                                    _scrollToItem.Execute(item);
                                break;
                            }
                            else if (value > _contactInfoList[_contactInfoList.Count - 1].SelectionStart +
                                     _contactInfoList[_contactInfoList.Count - 1].SelectionLength)
                            {
                                if (_scrollToItem != null)
                                    _scrollToItem.Execute(_contactInfoList[_contactInfoList.Count - 1]);
                                break;
                            }
                        }
                    }
                }

            }
        }

        public int SelectionLength
        {
            get
            {
                return _selectionLength;
            }
            set
            {
                _selectionLength = value;
                OnPropertyChanged("SelectionLength");
            }
        }

        /// <summary>
        /// This setter parses the recipient text. It splits on ';' and ',', drops entries that are
        /// blank once spaces are removed, and notes whether any entry is an email. Two or more
        /// entries are synchronized into _contactInfoList; exactly one entry clears the list and
        /// only retitles the window; no entry, or text of only spaces, marks the recipients
        /// invalid. At the end it refreshes the message counter when email is involved and
        /// announces ErrorDescription.
        /// </summary>
        public string ContactInfoTextField
        {
            get { return _contactInfoTextField; }
            set
            {
                _isExistIncorrectContactAdress = false;
                _contactInfoTextField = value;
                var oldIsEmail = _isEmail;
                _isEmail = false;


                var temp = _contactInfoTextField.Replace(" ", "");
                if (temp.Length > 0)
                {
                    // Entries keep their spaces (part, not temp), so each Original is the exact
                    // substring that UpdatePosition later searches for in the text.
                    var array = _contactInfoTextField.Split(new[] { ';', ',' });
                    var count = 0;
                    Collection<string> s = new Collection<string>();
                    foreach (var part in array)
                    {
                        temp = part.Replace(" ", "");
                        if (!string.IsNullOrEmpty(temp))
                        {
                            count++;

                            s.Add(part);


                            if (SMSListManager.Instance.IsEmail(part))
                            {
                                _isEmail = true;
                            }
                        }
                    }

                    if (count > 1)
                    {
                        lock (_lockContactInfoList)
                        {
                            // Aligns the list with the entries by position, comparing
                            // case-insensitively. At a mismatch: if the entry equals the next
                            // item, the current item was deleted from the text and is removed; if
                            // the next entry equals the current item, a new entry was inserted;
                            // otherwise the item is resolved again in place. With items [a,b,c]
                            // and entries [a,c,d], b is removed at index 1 and d is appended
                            // below.
                            var minCount = (s.Count < _contactInfoList.Count) ? s.Count : _contactInfoList.Count;
                            for (var i = 0; i < minCount; i++)
                            {
                                if (!string.Equals(s[i], _contactInfoList[i].Original, StringComparison.OrdinalIgnoreCase))
                                {
                                    if (i < minCount - 1 && string.Equals(s[i], _contactInfoList[i + 1].Original, StringComparison.OrdinalIgnoreCase))
                                    {
                                        _contactInfoList.RemoveAt(i);
                                        minCount--;
                                        if (_scrollToItem != null)
                                            _scrollToItem.Execute(_contactInfoList[i]);
                                        // The index steps back so that the same position is
                                        // compared again against the item that moved into it.
                                        i--;
                                    }
                                    else if (i < minCount - 1 && string.Equals(s[i+1], _contactInfoList[i].Original, StringComparison.OrdinalIgnoreCase))
                                    {
                                        string name1;
                                        string adress1;
                                        SMSListManager.Instance.GetNameAndDestination(s[i],
                                                                                     
                                                                                     out  name1,
                                                                                     out  adress1);
                                        var newContactInfo = new ContactInfo(adress1, name1, s[i]) ;
                                        _contactInfoList.Insert(i, newContactInfo);
                                        if (_scrollToItem != null)
                                            _scrollToItem.Execute(newContactInfo);
                                    }
                                    else
                                    {
                                        string name1;
                                        string adress1;
                                        SMSListManager.Instance.GetNameAndDestination(s[i],
                                                                                     
                                                                                     out  name1,
                                                                                     out  adress1);
                                        _contactInfoList[i].Name = name1;
                                        _contactInfoList[i].Adress = adress1;
                                        _contactInfoList[i].Original = s[i];
                                        if (_scrollToItem != null)
                                            _scrollToItem.Execute(_contactInfoList[i]);
                                    }
                                }
                            }
                            // Entries beyond the end of the list are resolved and appended, and
                            // surplus items at the end are removed, so afterwards the list holds
                            // one item per entry.
                            if (s.Count > _contactInfoList.Count)
                            {
                                for (var i = _contactInfoList.Count; i < s.Count; i++)
                                {
                                    string name1;
                                    string adress1;
                                    SMSListManager.Instance.GetNameAndDestination(s[i],
                                                                                 
                                                                                 out  name1,
                                                                                 out  adress1);
                                    var newContactInfo = new ContactInfo(adress1, name1, s[i]);
                                    _contactInfoList.Add(newContactInfo);
                                    if (_scrollToItem != null)
                                        _scrollToItem.Execute(newContactInfo);
                                }
                            }
                            else if (s.Count < _contactInfoList.Count)
                            {
                                while(s.Count != _contactInfoList.Count)
                                {
                                    _contactInfoList.RemoveAt(_contactInfoList.Count-1);
                                }

                                if (_contactInfoList.Count != 0 )
                                {
                                    if (_scrollToItem != null)
                                    _scrollToItem.Execute(_contactInfoList[_contactInfoList.Count - 1]);
                                }
                            }

                            // The title uses the first recipient's name, or else its address,
                            // together with the count; an empty list gets the default title.
                            if (_contactInfoList.Count == 0)
                            {
                                ClearContactInfoData();
                            }
                            else if (!string.IsNullOrEmpty(_contactInfoList[0].Name))
                            {
                                UpdateWindowTitle(_contactInfoList[0].Name, _contactInfoList.Count);
                            }
                            else if (!string.IsNullOrEmpty(_contactInfoList[0].Adress))
                            {
                                UpdateWindowTitle(_contactInfoList[0].Adress, _contactInfoList.Count);
                            }

                            // Any item with an incorrect address marks the recipients invalid, and
                            // every item's caret range is recomputed against the new text.
                            foreach (var contactInfo in _contactInfoList)
                            {
                                if (contactInfo.IsIncorrectAdress)
                                {
                                    _isExistIncorrectContactAdress = true;
                                }
                                UpdatePosition(contactInfo);
                            }
                        }

                    }
                    else if (count == 1)
                    {
                        // With a single entry no ContactInfo is kept, and sending later resolves
                        // the whole field text directly. Here the entry is resolved only to title
                        // the window and to mark the recipients invalid when it yields no address.
                        ClearContactInfoData();
                        string name;
                        string adress;
                        SMSListManager.Instance.GetNameAndDestination(s[0], out  name, out  adress);
                        if (!string.IsNullOrEmpty(name))
                        {
                            UpdateWindowTitle(name, 1);
                        }
                        else if (!string.IsNullOrEmpty(adress))
                        {
                            UpdateWindowTitle(adress, 1);
                        }
                        if (string.IsNullOrEmpty(adress))
                        {
                            _isExistIncorrectContactAdress = true;
                        }
                    }
                    else
                    {
                        // Reached when the text holds only separators and spaces, e.g. "; ,".
                        _isExistIncorrectContactAdress = true;
                        ClearContactInfoData();
                    }
                }
                else
                {
                    _isExistIncorrectContactAdress = true;
                    ClearContactInfoData();
                }


                // The message text is evaluated again whenever email is involved, either now or
                // before this change, because the counter and the maximum length depend on
                // _isEmail.
                if (_isEmail != oldIsEmail)
                {
                    _smsTextInfo.Update();
                    OnPropertyChanged("SmsTextCounter");
                    OnPropertyChanged("MaxMessageLength");
                }
                else
                    if (_isEmail)
                    {
                        _smsTextInfo.Update();
                        OnPropertyChanged("SmsTextCounter");
                        OnPropertyChanged("MaxMessageLength");
                    }
                OnPropertyChanged("ErrorDescription");
            }
        }

        /// <summary>
        /// Titles longer than 35 characters are cut to 35 with "..." added, and the count is shown
        /// only for more than one contact. A 40-character name with 3 contacts gives its first 35
        /// characters followed by "...(3)".
        /// </summary>
        void UpdateWindowTitle(string destination, int contactsCount)
        {
            if (contactsCount > 1)
            {
                if (destination.Length > 35)
                {
                    _window.Title = destination.Substring(0, 35) + "...(" + contactsCount + ")";
                }
                else
                {
                    _window.Title = destination + "(" + contactsCount + ")";
                }
            }
            else
            {
                if (destination.Length > 35)
                {
                    _window.Title = destination.Substring(0, 35) + "...";
                }
                else
                {
                    _window.Title = destination;
                }
            }
        }   

        /// <summary>
        /// Restores the default title and empties the list under the list lock.
        /// </summary>
        private void ClearContactInfoData()
        {
            _window.Title = SR_VM.GetString("NewConversationDialog_Title");
            lock (_lockContactInfoList)
            {
                _contactInfoList.Clear();
            }
        }

       
        /// <summary>
        /// Changed only by the ErrorDescription getter, which raises the notification when the
        /// value flips.
        /// </summary>
        public Visibility ErrorDescVisibility { get; private set; }
        public string ErrorDescription
        {
            get
            {
                // The code depends on the recipient kind, the multi-segment state, whether the
                // text is Unicode, and the text length. The mapped text and the visibility are
                // rebuilt only when this code differs from the last one.
                SmsListManagerErrorCode code =
                    SMSListManager.Instance.GetErrorDescriptionCode(_isEmail, _isMultiSegmentSms, _smsTextInfo.IsUnicode, _smsTextInfo.Text.Length);
                if (_smsListManagerErrorCodeLast != code)
                {
                    _smsListManagerErrorCodeLast = code;
                    var lastErrorDescriptionVisibility = ErrorDescVisibility;
                    ErrorDescVisibility = code != SmsListManagerErrorCode.NoError ? Visibility.Visible : Visibility.Collapsed;
                    if (ErrorDescVisibility != lastErrorDescriptionVisibility)
                    {
                        OnPropertyChanged("ErrorDescVisibility");
                    }
                    _errorDescription = SmsErrorTextMapper.GetErrorTextByCode(code);
                }
                return _errorDescription;
            }
        }


        public SMSTextInfo SmsTextInfo
        {
            get
            {
                return _smsTextInfo;
            }
        }

        /// <summary>
        /// Reading the counter has side effects. It asks SMSListManager for the counter text,
        /// message count and characters per message, overwrites _maxMessageLength, rebuilds the
        /// tooltip, sets _isMultiSegmentSms, stores the parsed counter and announces the properties
        /// that depend on these.
        /// </summary>
        public string SmsTextCounter
        {
            get
            {
                int messagesCount;
                int charsInMessage;
                var counterValue = SMSListManager.Instance.SmsTextCounter(_smsTextInfo, _contactInfoTextField, _isEmail, out messagesCount, out _maxMessageLength, out charsInMessage);

                if (charsInMessage == 1)
                {
                    _smsCounterToolTip = SR_VM.GetString("SMS_CounterTooltip_1Char");
                }
                else
                {
                    _smsCounterToolTip = string.Format(SR_VM.GetString("SMS_CounterTooltip_Characters", charsInMessage));
                }

                if (messagesCount == 1)
                {
                    _smsCounterToolTip = _smsCounterToolTip + "\n" +
                                         SR_VM.GetString("SMS_CounterTooltip_1Message");
                }
                else
                {
                    _smsCounterToolTip = _smsCounterToolTip + "\n" +
                                          string.Format(SR_VM.GetString("SMS_CounterTooltip_Messages", messagesCount));
                }

                // Any count other than 1, 0 included, counts as multi-segment.
                _isMultiSegmentSms = messagesCount == 1 ? false : true;

                // TryParse leaves 0 when the counter text is not a number, and 0 still passes the
                // > -1 check in CanExecuteSendSmsCommand.
                Int32.TryParse(counterValue, out _smsTextCounterSave);

                OnPropertyChanged("SMSCounterToolTip");
                OnPropertyChanged("MaxMessageLength");
                // Raised after _isMultiSegmentSms is updated, so ErrorDescription computes its
                // code from the current message count.
                OnPropertyChanged("ErrorDescription");
                return counterValue;
            }
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Sending is blocked by an invalid recipient, email combined with Unicode text, a send in
        /// progress, the manager refusing sends, or empty text. Otherwise it needs non-empty text,
        /// a non-empty recipient field and a counter value above -1.
        /// </summary>
        private bool CanExecuteSendSmsCommand(object sender)
        {
            if (_isExistIncorrectContactAdress || (_isEmail && _smsTextInfo.IsUnicode) ||
                _isSendingSMS || !SMSListManager.Instance.IsCanSendSms ||
                string.IsNullOrEmpty(SMSText))
            {
                SMTraceUtility.Info((int)VerbosityType.Verbose_3, "NewConversationDialogViewModel CanExecuteSendSmsCommand=FALSE ==(_isExistIncorrectContactAdress="
               + _isExistIncorrectContactAdress + "||(_isEmail=" + _isEmail + " && _isUnicode=" + _smsTextInfo.IsUnicode +
                                 ") || _isSendingSMS=" + _isSendingSMS + " || !SMSListManager.Instance.IsCanSendSms=" + !SMSListManager.Instance.IsCanSendSms + " || string.IsNullOrEmpty(SMSText)=" + string.IsNullOrEmpty(SMSText) + " || string.IsNullOrEmpty(ContactInfoTextField)=" + string.IsNullOrEmpty(ContactInfoTextField) + ")");

                return false;
            }
            else
            {
                SMTraceUtility.Info((int)VerbosityType.Verbose_3, "NewConversationDialogViewModel CanExecuteSendSmsCommand ==(SMSText.Length=" + SMSText.Length + " > 0 && ContactInfoTextField.Length=" + ContactInfoTextField.Length + " > 0 && _smsTextCounterSave=" + _smsTextCounterSave + " > -1");

                return SMSText.Length > 0 && ContactInfoTextField.Length > 0 && _smsTextCounterSave > -1;
            }
        }

        /// <summary>
        /// Opens the help file at the start-conversation topic taken from the settings.
        /// </summary>
        public void ShowHelp()
        {
            Help.ShowHelp(null, HelpProvider.HelpFilePath, HelpNavigator.Topic, Settings.Default.Help_Message_Start_Conversation);
        }
        #endregion //Methods
    }
}
