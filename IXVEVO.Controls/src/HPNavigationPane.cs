/*
 * Lays out navigation buttons in a column and tracks which one is active. The public AddButton
 * overloads pick a launcher or pillar style and pass on to the protected overload. That overload
 * places each new button by its running index, wires the caller's handler, stores the button in a
 * list and starts it passive. The ActiveButton setter demotes the previous button before promoting
 * the new one. GetButton and SelectButton look buttons up by the index they were added at.
 */
using Microsoft.Win32;
using PelsaTor.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace IXVEVO.Controls
{
    public class HPNavigationPane : HPUserControl
    {

        #region Members

        private HPNavigationButton1 activeButton = null;
        private int buttonCount = 0;
        private HelpProvider mainFormHelpProvider = null;
        private List<HPNavigationButton1> buttons = new List<HPNavigationButton1>();
        private System.ComponentModel.IContainer components = null;

        #endregion Members

        #region Constructors

        public HPNavigationPane() : base()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        public HPNavigationButton1 ActiveButton
        {
            get
            {
                return activeButton;
            }
            set
            {
                // Assigning the button that is already active does nothing. Assigning null demotes
                // the current button and leaves none active.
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

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Only the first non-null help provider passed in is kept. Later providers are ignored.
        /// </summary>
        protected void AddButton(NavigationButtonType buttonStyle, string buttonText, Icon buttonIconActive, Icon buttonIconPassive, object tag, EventHandler buttonClick, HelpProvider mainFormHelpProvider)
        {
            if (this.mainFormHelpProvider == null)
            {
                this.mainFormHelpProvider = mainFormHelpProvider;
            }
            HPNavigationButton1 navBtn = new HPNavigationButton1();
            if (buttonIconActive != null)
                navBtn.IconActive = buttonIconActive.ToBitmap();
            if (buttonIconPassive != null)
                navBtn.IconPassive = buttonIconPassive.ToBitmap();
            navBtn.ButtonStyle = buttonStyle;
            navBtn.Name = "plugInButton" + buttonCount.ToString();

            // In right-to-left layout, the button is right-aligned using its width at creation
            // time. A later resize of the pane does not move it.
            int xCoord = 0;
            if (RightToLeft == RightToLeft.Yes)
                xCoord = this.Width - navBtn.Width;
            if (navBtn.ButtonStyle == NavigationButtonType.PillarButton)
            {
                // Pillar buttons 0 to 5 sit 57 apart from y=11, so button 5 is at 296. From index
                // 6 on, the formula gives 11+(n-1)*57+54: button 6 is at 350 (54 below button 5)
                // and button 7 is at 407.
                if (buttonCount < 6)
                    navBtn.Location = new System.Drawing.Point(xCoord, 11 + buttonCount * 57);
                else
                    navBtn.Location = new System.Drawing.Point(xCoord, 11 + (buttonCount - 1) * 57 + 46 + 8);
            }
            else
            {
                // Launcher buttons sit 64 apart from y=12. For example, index 2 lands at 140.
                navBtn.Location = new System.Drawing.Point(xCoord, 12 + buttonCount * 64);
            }
            navBtn.TabIndex = buttonCount;
            navBtn.Tag = tag;
            navBtn.Text = buttonText;
            // The same handler runs on both hover and click.
            navBtn.MouseHover += buttonClick;

            navBtn.Click += buttonClick;
            this.Controls.Add(navBtn);
            buttons.Add(navBtn);
            navBtn.State = NavigationButtonState.Passive;
            // The count sets the name, tab order and position of the next button. Buttons are
            // never removed, so it stays equal to the list length.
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

        public HPNavigationButton1 GetButton(int buttonIndex)
        {
            HPNavigationButton1 button = null;
            // A bad index makes the list throw ArgumentOutOfRangeException, and that exception
            // reaches the caller.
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
                // Unlike GetButton, an out-of-range index is silently ignored here.
                buttons[buttonIndex].SetActive();
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Methods

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // HPNavigationPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "HPNavigationPanel";
            this.Size = new System.Drawing.Size(221, 486);
            this.ResumeLayout(false);

        }

        #endregion Private Methods

    }
}
