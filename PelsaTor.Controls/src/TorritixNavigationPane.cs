/*
 * A Windows Forms pane that stacks navigation buttons vertically, keeps one of them active, and
 * activates a button once the mouse has rested on it for a delay. The AddButton overloads place
 * each new button using a running count and attach its click, hover, enter and leave handlers. On
 * mouse enter, a one-shot System.Threading timer starts, and its callback hands SetActive back to
 * the UI thread through Invoke. Mouse leave stops that timer. The delay is read from the current
 * user's registry at Load, and the timer is disposed when the pane is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using PelsaTor.Presentation.Properties;
using Timer = System.Threading.Timer;

namespace PelsaTor.Presentation
{
	/// <summary>
	/// Torritix Navigation Pane
	/// </summary>
    public class TorritixNavigationPane : TorritixUserControl
    {
        private IContainer components;
        List<TorritixNavigationButton1> buttons = new List<TorritixNavigationButton1>();
        /// <summary>
        /// Counts the buttons added so far and sets each new button's name suffix, tab index and
        /// vertical slot; nothing shown ever decrements it.
        /// </summary>
        int buttonCount;
        HelpProvider mainFormHelpProvider;
        private TorritixNavigationButton1 activeButton;
        private Timer _hoverTimer;
        private int _hoverTimeout;
        /// <summary>
        /// Sender of the latest mouse enter, so that a leave event from some other button does not
        /// cancel the newer pending activation.
        /// </summary>
        private object _selectedButton;

        #region Constructors

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        public TorritixNavigationPane()
        {
            InitializeComponent();
            Disposed += TorritixNavigationPane_Disposed;
            Load += TorritixNavigationPane_Load;
        }

        #endregion

        #region Methods
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(TorritixNavigationPane));
            ((ISupportInitialize)(errorProvider)).BeginInit();
            SuspendLayout();
            //
            // NavigationPane
            //
            BackgroundImage = Resources.bkgrd_leftnav_610;
            Name = "TorritixNavigationPane";
            resources.ApplyResources(this, "$this");
            ((ISupportInitialize)(errorProvider)).EndInit();
            ResumeLayout(false);

        }

        #endregion

        public TorritixNavigationButton1 ActiveButton
        {
            get { return activeButton; }
            set
            {
                // Assigning the current button changes nothing; otherwise the old button turns
                // passive before the new one turns active, and assigning null just clears the
                // active button.
                if (activeButton != value)
                {
                    if (activeButton != null) 
                        activeButton.State = NavigationButtonState.Passive;

                    activeButton = value;
                    if (activeButton != null)
                        activeButton.State = NavigationButtonState.Active;
                }
            }
        }

        /// <summary>
        /// Navigation Pane Load Event Handler
        /// </summary>
        private void TorritixNavigationPane_Load(object sender, EventArgs e)
        {
            _hoverTimeout = GetMouseHoverDelay();
        }

        /// <summary>
        /// Add button to Navigation Pane
        /// </summary>
        protected void AddButton(NavigationButtonType buttonStyle, string buttonText, Icon buttonIconActive, Icon buttonIconPassive, object tag, EventHandler buttonClick, HelpProvider mainFormHelpProvider)
        {
            // Only the first help provider passed in is kept; later ones are ignored.
            if (this.mainFormHelpProvider == null)
                this.mainFormHelpProvider = mainFormHelpProvider;
            
            var newButton = new TorritixNavigationButton1();

            if(buttonIconActive != null)
                newButton.IconActive = buttonIconActive.ToBitmap();
            if(buttonIconPassive != null)
                newButton.IconPassive = buttonIconPassive.ToBitmap();

            newButton.ButtonStyle = buttonStyle;
            newButton.Name = "plugInButton" + buttonCount;

            int locX = 0;
            // In right-to-left layout, buttons align to the right edge at x = pane width minus
            // button width.
            if(RightToLeft == RightToLeft.Yes)
                locX = Width - newButton.Width;

            if (newButton.ButtonStyle == NavigationButtonType.PillarButton)
            {
                // Pillar buttons step 57 pixels (45 plus 12) down from y=11, so index 2 sits at
                // 125. From index 6 on, the formula gives n*57-3, so index 6 lands at 350 instead
                // of 353.
                if (buttonCount < 6)
                {
                    newButton.Location = new Point(locX, 11 + buttonCount * (45+12));
                }
                else
                {
                    newButton.Location = new Point(locX, 11 + (buttonCount - 1) * (45+12)  + 46 + 8);
                }
            }
            else
            {
                // Launcher buttons step 64 pixels (50 plus 14) from y=12, so index 3 sits at 204.
                newButton.Location = new Point(locX, 12 + buttonCount * (50+14));
            }

            newButton.TabIndex = buttonCount;
            newButton.Tag = tag;
            newButton.Text = buttonText;

            // The caller's click handler also runs on MouseHover, in addition to the delayed
            // SetActive.
            newButton.MouseHover += buttonClick;
            newButton.MouseEnter += MenuButtonOnMouseEnter;
            newButton.MouseLeave += MenuButtonOnMouseLeave;
            newButton.Click += buttonClick;

            Controls.Add(newButton);
            buttons.Add(newButton);

            newButton.State = NavigationButtonState.Passive;

            buttonCount++;
        }

        public void AddButton(string buttonText, Icon buttonIconActive, Icon buttonIconPassive, object tag, EventHandler buttonClick, HelpProvider mainFormHelpProvider)
        {
            AddButton(NavigationButtonType.LauncherButton, buttonText, buttonIconActive, buttonIconPassive, tag, buttonClick, mainFormHelpProvider);
        }

        public void AddButton(string buttonText, object tag, EventHandler buttonClick, HelpProvider mainFormHelpProvider)
        {
            AddButton(NavigationButtonType.PillarButton, buttonText, null, null, tag, buttonClick, mainFormHelpProvider);
        }

        /// <summary>
        /// An index out of range makes the list indexer throw, and the catch rethrows that
        /// exception unchanged.
        /// </summary>
        public TorritixNavigationButton1 GetButton(int buttonIndex)
        {
            TorritixNavigationButton1 button = null;
            try
            {
                button = buttons[buttonIndex];
            }
            catch (Exception)
            {   
                throw;
            }
            return button;
        }

        public void SelectButton(int buttonIndex)
        {
            try
            {
                // An index below zero or past the end is silently ignored.
                buttons[buttonIndex].SetActive();
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }

        private void MenuButtonOnMouseEnter(object sender, EventArgs e)
        {
            _selectedButton = sender;
            // At most one timer exists. A dueTime of _hoverTimeout with a period of -1 makes it
            // fire once, with the entered button as its state.
            if (_hoverTimer == null)
            {
                _hoverTimer = new Timer(OnHoverTimerTick, sender, _hoverTimeout, -1);
            }
            else
            {
                _hoverTimer.Dispose();
                _hoverTimer = new Timer(OnHoverTimerTick, sender, _hoverTimeout, -1);
            }
        }

        private void MenuButtonOnMouseLeave(object sender, EventArgs e)
        {
            if (_hoverTimer != null)
            {
                if(sender == _selectedButton)
                    _hoverTimer.Change(-1,-1);
            }
            
        }

		/// <summary>
		/// Runs on a thread-pool thread, so the button must not be touched directly here.
		/// </summary>
		private void OnHoverTimerTick(object state)
		{
			var selectedButton = (TorritixNavigationButton1)state;
            try
            {
                // Invoke blocks until SetActive has run on the UI thread, and only then is the
                // timer stopped.
                Invoke(new MethodInvoker(selectedButton.SetActive));
                _hoverTimer.Change(-1,-1);
            }
            catch (InvalidOperationException)
            {
                // The pane was disposed or its handle destroyed before the delay elapsed.
                return;
            }
		}

        /// <summary>
        /// Navigation Pane Disposed Event Handler
        /// </summary>
        private void TorritixNavigationPane_Disposed(object sender, EventArgs e)
        {
            // The timer only exists if the mouse has entered some button.
            if (_hoverTimer != null)
            {
                _hoverTimer.Dispose();
            }
        }

        /// <summary>
        /// Returns 300 ms when the preferences key is missing. If the key exists but has no
        /// MouseHoverDelay value, the default is used as a string. Any value found is turned into a
        /// string and parsed, so a non-integer value makes int.Parse throw.
        /// </summary>
        private int GetMouseHoverDelay()
        {
            const int defaultMouseHoverDelay = 300;

            using (var subKey = Registry.CurrentUser.OpenSubKey(@"Software\Torritix\TorritixControlPoint\Preferences",RegistryKeyPermissionCheck.Default,System.Security.AccessControl.RegistryRights.ExecuteKey))
            {
                if (subKey != null)
                {
                    var mouseHoverDelayString = subKey.GetValue("MouseHoverDelay", defaultMouseHoverDelay.ToString()).ToString();
                    return int.Parse(mouseHoverDelayString, System.Globalization.NumberStyles.Integer);
                }                
            }
            return defaultMouseHoverDelay;
        }
    }
}
