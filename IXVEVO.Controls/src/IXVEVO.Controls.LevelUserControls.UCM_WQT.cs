/*
 * Builds a fixed 428 by 371 control with a white main panel above a grey quick-task panel that
 * holds a caption label. The constructor runs the designer layout, then swaps in shared font and
 * color values from SeltaRel, and the Size override keeps the control at its fixed size.
 */
using System.Drawing;
using System.Windows.Forms;
using PelsaTor.Common;

namespace IXVEVO.Controls
{
    /// <summary>
    /// Summary description for HPControl_Level1.
    /// </summary>
    public class HPControl_Level1_UCM_wQT : HPUserControl
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public HPControl_Level1_UCM_wQT()
        {
            // Must come first, because the label and panel styled below are created there.
            InitializeComponent();

            // Force the size here 
            Size = new Size( 428, 371 );
            // Set Some of the properties or each IXVEVO User control
            Font = SeltaRel.FieldLabelFont;
            // Replaces the Arial 12 pixel font that InitializeComponent gives the label.
            hpLabelQuickTask.Font = SeltaRel.QuickTaskFont;
            // Overrides the light grey color that InitializeComponent gives this panel.
            hpPanelQuickTask.BackColor = SeltaRel.QuickTaskColor;
        }
        #endregion

        #region Property Size
        new public Size Size
        {
            // The setter ignores its value and always applies 428 by 371. Neither the designer nor
            // callers can resize this control through Size.
            get
            {
                return base.Size;
            }
            set
            {
                // Force the size here 
                base.Size = new Size( 428, 371 );
            }
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Anchors the main panel on all four sides so it stretches with the control, and the
        /// quick-task panel to bottom, left and right so it keeps its height along the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.hpPanelMainItems = new IXVEVO.Controls.HPPanel();
            this.hpPanelQuickTask = new IXVEVO.Controls.HPPanel();
            this.hpLabelQuickTask = new IXVEVO.Controls.HPLabel(components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.hpPanelQuickTask.SuspendLayout();
            this.SuspendLayout();
            // 
            // hpPanelMainItems
            // 
            this.hpPanelMainItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.hpPanelMainItems.BackColor = System.Drawing.Color.White;
            this.hpPanelMainItems.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.hpPanelMainItems.Location = new System.Drawing.Point(11, 11);
            this.hpPanelMainItems.Name = "hpPanelMainItems";
            this.hpPanelMainItems.Padding = new System.Windows.Forms.Padding(6);
            this.hpPanelMainItems.Size = new System.Drawing.Size(388, 245);
            this.hpPanelMainItems.TabIndex = 0;
            // 
            // hpPanelQuickTask
            // 
            this.hpPanelQuickTask.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.hpPanelQuickTask.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(216)))), ((int)(((byte)(221)))));
            this.hpPanelQuickTask.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.hpPanelQuickTask.Controls.Add(this.hpLabelQuickTask);
            this.hpPanelQuickTask.Location = new System.Drawing.Point(11, 267);
            this.hpPanelQuickTask.Name = "hpPanelQuickTask";
            this.hpPanelQuickTask.Padding = new System.Windows.Forms.Padding(6);
            this.hpPanelQuickTask.Size = new System.Drawing.Size(388, 75);
            this.hpPanelQuickTask.TabIndex = 1;
            // 
            // hpLabelQuickTask
            // 
            this.hpLabelQuickTask.AutoSize = true;
            this.hpLabelQuickTask.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.hpLabelQuickTask.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.hpLabelQuickTask.ForeColor = System.Drawing.SystemColors.ControlText;
            this.hpLabelQuickTask.Location = new System.Drawing.Point(9, 6);
            this.hpLabelQuickTask.Name = "hpLabelQuickTask";
            this.hpLabelQuickTask.ShadowColor = System.Drawing.Color.DarkGray;
            this.hpLabelQuickTask.Size = new System.Drawing.Size(75, 15);
            this.hpLabelQuickTask.TabIndex = 0;
            this.hpLabelQuickTask.Text = "Quick Tasks";
            // 
            // HPControl_Level1_UCM_wQT
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.hpPanelQuickTask);
            this.Controls.Add(this.hpPanelMainItems);
            this.ForeColor = System.Drawing.SystemColors.Desktop;
            this.Name = "HPControl_Level1_UCM_wQT";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.Size = new System.Drawing.Size(428, 371);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.hpPanelQuickTask.ResumeLayout(false);
            this.hpPanelQuickTask.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        #region Data Members
        private HPLabel hpLabelQuickTask;
        /// <summary>
        /// Derived classes can reach both panels, while the label stays private to this class.
        /// </summary>
        protected HPPanel hpPanelMainItems;
        protected HPPanel hpPanelQuickTask;
        #endregion

    }
}
