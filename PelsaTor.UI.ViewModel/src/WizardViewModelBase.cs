using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using PelsaTor.Business.Controllers;

namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// Hosts a wizard: shows one page (WizardPageModelBase) at a time and moves on by what the page
    /// asks for in NextAction once it validates; Back returns to the pages shown before. The dialog
    /// closes on RequestClose.
    /// </summary>
    public abstract class WizardViewModelBase : ViewModelBase
    {
        public enum WizardResults
        {
            Done,
            Cancel,
            Close
        }

        private readonly Stack<WizardPageModelBase> _history = new Stack<WizardPageModelBase>();
        private WizardPageModelBase _currentPage;
        private Window _ownerWindow;
        private bool _isDisabled;
        private bool _isClosed;
        private RelayCommand _nextCommand;
        private RelayCommand _backCommand;
        private RelayCommand _cancelCommand;

        public event GenericEventHandler<WizardResults> RequestClose;

        public Window OwnerWindow
        {
            get { return _ownerWindow; }
            set
            {
                _ownerWindow = value;
                if (_currentPage != null)
                {
                    _currentPage.OwnerWindow = value;
                }
            }
        }

        public WizardPageModelBase CurrentPage
        {
            get { return _currentPage; }
        }

        /// <summary>
        /// Set by a page while it works (a firmware load): the wizard's buttons are off meanwhile.
        /// </summary>
        public bool IsDisabled
        {
            get { return _isDisabled; }
            set
            {
                _isDisabled = value;
                OnPropertyChanged("IsDisabled");
            }
        }

        public bool CanGoBack
        {
            get { return _history.Count > 0; }
        }

        /// <summary>
        /// True when Next on the current page ends the wizard rather than showing another page.
        /// </summary>
        public bool IsLastPage
        {
            get { return _currentPage != null && _currentPage.NextAction != NextActionType.ShowNextPage && _currentPage.NextAction != NextActionType.ShowCurrentPage; }
        }

        public ICommand NextCommand
        {
            get { return _nextCommand ?? (_nextCommand = new RelayCommand(param => Next(), param => !IsDisabled && _currentPage != null)); }
        }

        public ICommand BackCommand
        {
            get { return _backCommand ?? (_backCommand = new RelayCommand(param => Back(), param => !IsDisabled && CanGoBack)); }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(param => Close(WizardResults.Cancel), param => !IsDisabled)); }
        }

        /// <summary>
        /// Shows the first page.
        /// </summary>
        protected void Start(WizardPageModelBase firstPage)
        {
            _history.Clear();
            ShowPage(firstPage);
        }

        /// <summary>
        /// Next: the page validates and handles the click, then the wizard does its NextAction.
        /// A page that moved the wizard on meanwhile (ForceNextPage) is not acted on twice.
        /// </summary>
        public void Next()
        {
            WizardPageModelBase page = _currentPage;
            if (page == null || !page.Validate())
            {
                return;
            }
            page.OnNextButtonClicked();
            if (page == _currentPage && !_isClosed)
            {
                DoNextAction(page);
            }
        }

        /// <summary>
        /// Does the current page's NextAction without validating it, for a page that finished
        /// its own work.
        /// </summary>
        public void ForceNextPage()
        {
            if (_currentPage != null && !_isClosed)
            {
                DoNextAction(_currentPage);
            }
        }

        public void Back()
        {
            if (_history.Count > 0)
            {
                ShowPage(_history.Pop());
            }
        }

        private void DoNextAction(WizardPageModelBase page)
        {
            switch (page.NextAction)
            {
                case NextActionType.ShowNextPage:
                    if (page.NextPage != null)
                    {
                        _history.Push(page);
                        ShowPage(page.NextPage);
                    }
                    break;
                case NextActionType.OK:
                    Close(WizardResults.Done);
                    break;
                case NextActionType.Cancel:
                    Close(WizardResults.Cancel);
                    break;
                case NextActionType.End:
                    Close(WizardResults.Close);
                    break;
            }
        }

        private void ShowPage(WizardPageModelBase page)
        {
            page.WizardViewModel = this;
            page.OwnerWindow = _ownerWindow;
            _currentPage = page;
            page.Start();
            OnPropertyChanged("CurrentPage");
            OnPropertyChanged("CanGoBack");
            OnPropertyChanged("IsLastPage");
            CommandManager.InvalidateRequerySuggested();
        }

        protected void Close(WizardResults result)
        {
            _isClosed = true;
            if (RequestClose != null)
            {
                RequestClose(this, new GenericEventArgs<WizardResults>(result));
            }
        }
    }
}
