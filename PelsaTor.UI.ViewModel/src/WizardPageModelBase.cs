/*
 * Abstract base for wizard pages. It holds the header text given at construction, the owning
 * wizard and window, and the page's outcome as NextAction and NextPage, which only the page itself
 * can set. Start resets the outcome to show-next-page with no specific page, so an override that
 * sets its own outcome must call base.Start first. Validate accepts by default and
 * OnNextButtonClicked does nothing.
 */
using System.Windows;
using PelsaTor.Business.Controllers;

namespace PelsaTor.UI.ViewModel
{
    public abstract class WizardPageModelBase : ViewModelBase
    {
        protected WizardPageModelBase(string headerText)
        {
            this.HeaderText = headerText;
        }

        public NextActionType NextAction
        {
            get;
            protected set;
        }

        public WizardPageModelBase NextPage
        {
            get;
            protected set;
        }

        public WizardViewModelBase WizardViewModel
        {
            get;
            set;
        }

        public string HeaderText
        {
            get;
            protected set;
        }

        public Window OwnerWindow
        {
            get;
            set;
        }

        public virtual bool Validate()
        {
            return true;
        }

        public virtual void Start()
        {
            this.NextAction = NextActionType.ShowNextPage;
            this.NextPage = null;
        }

        public virtual void OnNextButtonClicked()
        {
        }
    }
}
