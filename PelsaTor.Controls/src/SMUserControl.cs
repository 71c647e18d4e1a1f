using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Base panel for wizard steps. It reports edits of SM input controls, forwards page change
    /// requests and moves screen updates onto the UI thread.
    /// </summary>
    public class SMUserControl : System.Windows.Forms.UserControl
    {
        public SMUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event for a child control closing.
        /// </summary>
        public event ChildClosingEventHandler ChildClosing;

        public event EventHandler ControlChanged;
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        protected System.Windows.Forms.ErrorProvider errorProvider;
        private System.ComponentModel.IContainer components;
        private object settings;
        /// <summary>
        /// Returns an instance of the settings object.
        /// </summary>
        [Browsable(true)]
        [Category("Data")]
        [DefaultValue(null)]
        protected object Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        /// <summary>
        /// Keep this initializer equal to the DefaultValue attribute so the designer writes out
        /// only changed values.
        /// </summary>
        private bool changeTracking = false;
        /// <summary>
        /// Gets/Sets the change tracking flag, when true changes to standard input controls will
        /// raise the control changed event.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool ChangeTracking
        {
            get { return changeTracking; }
            // Handlers are rewired only at run time. Controls added after this setter runs are not
            // tracked until the flag is set again.
            set { changeTracking = value; if (!DesignMode) {SetupSubControlsChangeTracking(this);} }
        }

        /// <summary>
        /// Implements the behavior of the <see cref="PelsaTor.Presentation.SMUserControl.ChildClosing"/> handler.
        /// </summary>
        /// <param name="eventArgs"></param>
        protected virtual void OnChildClosing(ref ChildClosingEventArgs eventArgs)
        {
            if (ChildClosing != null)
            {
                ChildClosing(this, eventArgs);
            }
        }

        /// <summary>
        /// Attaches or detaches the change handler on the standard input controls
        /// below the given parent, depending on the change tracking flag.
        /// </summary>
        /// <param name="parent"> </param>
        protected void SetupSubControlsChangeTracking(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                // Recursing first also reaches input controls inside nested panels and group
                // boxes.
                SetupSubControlsChangeTracking(control);

                if (control is SMCheckbox)
                {
                    (control as SMCheckbox).CheckedChanged -= new EventHandler(ControlValueChanged);
                    if (changeTracking)
                    {
                        (control as SMCheckbox).CheckedChanged += new EventHandler(ControlValueChanged);
                    }
                }

                if (control is SMTextBox)
                {
                    (control as SMTextBox).TextChanged -= new EventHandler(ControlValueChanged);
                    if (changeTracking)
                    {
                        (control as SMTextBox).TextChanged += new EventHandler(ControlValueChanged);
                    }
                }

                if (control is SMDropDownList)
                {
                    (control as SMDropDownList).SelectedIndexChanged -= new EventHandler(ControlValueChanged);
                    if (changeTracking)
                    {
                        (control as SMDropDownList).SelectedIndexChanged += new EventHandler(ControlValueChanged);
                    }
                }
            }
        }

        /// <summary>
        /// The initial value matches DefaultValue("") so the designer does not write it out.
        /// </summary>
        private string pageKey = "";
        /// <summary>
        /// Gets/Sets the pageKey
        /// </summary>
        [DefaultValue("")]
        [Category("Data")]
        [Browsable(true)]
        public string PageKey 
        { 
            get { return pageKey; }
            set { pageKey = value; } 
        }
        /// <summary>
        /// Handler for wizard button enabling.
        /// </summary>
        public virtual void EnteredPage()
        {
        }

        /// <summary>
        /// Catches the user exiting this page.
        /// </summary>
        public virtual void ExitedPage()
        {
        }

        /// <summary>
        /// Event for a child control to requesta page change
        /// </summary>
        public event PageChangeRequestEventHandler PageChangeRequest;

        /// <summary>
        /// Helper function to allow controls to fire a page change request
        /// </summary>
        /// <param name="pageIndex"></param>
        protected void PerformPageChangeRequest(int pageIndex, string pageKey)
        {
            if (PageChangeRequest != null)
            {
                PageChangeRequestEventArgs eventArgs = new PageChangeRequestEventArgs(pageIndex, pageKey);
                PageChangeRequest(this, eventArgs);

                // Subscribers run first, then the override hook. Neither runs when the event has
                // no subscribers.
                OnPageChangeRequest(eventArgs);
            }
        }

        /// <summary>
        /// Handles the page change request event generated by a sub-control.  THis method
        /// must be overriden to provide the page change functionality for a control.  This
        /// method will typically perform the <see cref="PelsaTor.Presentation.SMTabControl.TryChangePage"/> command,
        /// to change the currently visible tab.
        /// 
        /// This logic is not included in the base implementation because it would result in
        /// a build dependency between the wizardwindow and SMUserControl dlls.
        /// 
        /// The expected implementation is similar to:
        /// 	pageContainer.TryChangePage(eventArgs.PageIndex, ChangePageRequest.PageKey);
        /// 
        /// Where pageContainer is the tab control displaying the current wizard step.
        /// </summary>
        /// <param name="eventArgs"> </param>
        protected virtual void OnPageChangeRequest(PageChangeRequestEventArgs eventArgs)
        {
            //no default implementation
        }

        /// <summary>
        /// Returns true if the control should allow the wizard to continue forwards
        /// through the wizard.
        /// </summary>
        [Browsable(false)]
        public virtual bool NextWizardPageValid 
        {
            // Defaults to true so pages without their own checks never block navigation.
            get { return true; }
        }

        /// <summary>
        /// Returns true if the control should allow the wizard to continue backwards
        /// through the wizard.
        /// </summary>
        [Browsable(false)]
        public virtual bool PreviousWizardPageValid 
        {
            get { return true; }
        }

        /// <summary>
        /// Returns true if the control should allow the wizard to finish when the person
        /// clicks finish.
        /// </summary>
        [Browsable(false)]
        public virtual bool FinishWizardValid
        {
            get { return true; }
        }

        private bool wizardSetup = false;
        [Browsable(false)]
        public bool WizardSetup
        {
            get { return wizardSetup; }
        }

        private void ControlValueChanged(object sender, EventArgs e)
        {
            // Handlers stay attached if tracking was switched off in design mode, so the flag is
            // checked again here.
            if (changeTracking)
            {
                if (ControlChanged != null)
                {
                    // The sender passed on is the input control that changed, not this panel.
                    ControlChanged(sender, System.EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Generic function to validate that a text field is not empty.  Attach
        /// as an event handler of the 
        /// <see cref="PelsaTor.Presentation.SMTextBox.ValidatedString"/>
        /// when specifying an errorMethod.
        /// </summary>
        protected void EmptyStringValidation(object sender, ValidadtionEventArgs e)
        {
            // Senders other than SMTextBox are ignored.
            SMTextBox control = sender as SMTextBox;
            
            if (control != null)
            {
                // Only a zero-length text counts as empty, so whitespace passes.
                if (control.Text.Length == 0)
                {
                    errorProvider.SetError(control, e.Message);
                }
                else
                {
                    // An empty message clears the error icon for this control.
                    errorProvider.SetError(control, "");
                }
            }
        }

        /// <summary>
        /// Runs update on the UI thread, queueing it when called from another thread.
        /// </summary>
        protected virtual void ThreadSafeUpdate(UpdateControlCallback update)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    // Off the UI thread, this method re-queues itself with BeginInvoke and returns
                    // at once. The update runs later on the UI thread, so its exceptions do not
                    // reach this caller.
                    ThreadSafeUpdateControlCallback updater = new ThreadSafeUpdateControlCallback(ThreadSafeUpdate);
                    this.BeginInvoke(updater, new object[] { update});
                }
                else
                {
                    update();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected virtual void ThreadSafeUpdate<T>(T message, UpdateControlCallback<T> update)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    // Same re-queueing as the non-generic overload, with the message passed along
                    // as the first argument.
                    ThreadSafeUpdateControlCallback<T> updater = new ThreadSafeUpdateControlCallback<T>(ThreadSafeUpdate<T>);
                    this.BeginInvoke(updater, new object[] { message, update});
                }
                else
                {
                    update(message);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected virtual void SetText(string text)
        {
            try
            {
                this.Text = text;
            }
            catch (Exception)
            {
                throw;
            }
        }
        protected virtual void ThreadSafeSetText(string text)
        {
            try
            {
                // SetText is virtual, so an override is what runs on the UI thread.
                ThreadSafeUpdate<string>(text, SetText);
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected virtual void SetVisible(bool visible)
        {
            try
            {
                this.Visible = visible;
            }
            catch (Exception)
            {
                throw;
            }
        }
        protected virtual void ThreadSafeSetVisible(bool visible)
        {
            try
            {
                ThreadSafeUpdate<bool>(visible, SetVisible);
            }
            catch (Exception)
            {
                throw;
            }
        }


        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            //
            // errorProvider
            //

            this.components = new System.ComponentModel.Container();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();

            this.errorProvider.ContainerControl = this;

            this.Name = "SMUserControl";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }

    /// <summary>
    /// A messge indicating that should be displayed regarding a required field error.
    /// </summary>
    public class ValidadtionEventArgs : EventArgs
    {
        /// <summary>
        /// Text shown by errorProvider beside an empty text box.
        /// </summary>
        public string Message;
        
        public ValidadtionEventArgs(){}
    }
}
