/*
 * Shows a dialog listing ## commands: on load it sends a List request and response pair to the
 * service, reads back the response the call leaves, and fills a two-column list view from its
 * command string. Double-clicking a row hands that row's command, with the idle flag and carrier
 * given at construction, to the diagnostic launcher. The constructor creates the request, response
 * and command type once, and the load handler reuses them.
 */
namespace PelsaTor.WwanDiagnostics
{
    using System;
    using System.Windows.Forms;
    using System.Collections.Generic;

    using Presentation;
    using PelsaTor.Common;

    /// <summary>
    /// Dialog that asks the service for the carrier's ## command list and launches the command the
    /// user double-clicks.
    /// </summary>
    public class FormList : IXVEVO.Controls.HPForm, IPPCommond
    {
        private IXVEVO.Controls.HPPanel pnlMain;
        private IXVEVO.Controls.HPButton btnClose;
        private IXVEVO.Controls.HPListView lvCommands;
        private ColumnHeader Options;
        private ColumnHeader Description;
        private PoundPoundCommandRequest mReq;
        /// <summary>
        /// Replaced on load by whatever object the service leaves in slot 1 of the request array.
        /// </summary>
        private PoundPoundCommandResponseLIST mResp;
        private bool m_bIsIdel = false;
        private CarrierEnum m_ceCarrier;

        /// <summary>
        /// Set to List in the constructor and used for both the service call and filling the list
        /// view.
        /// </summary>
        private PoundPoundCommandType mType;

        /// <summary>
        /// The container disposed here is created in InitializeComponent and owns the list view and
        /// the close button.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        public void PostTreatment()
        { }

        /// <summary>
        /// btnClose is both the accept and the cancel button, so Enter and Esc both close the form,
        /// with DialogResult Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlMain = new IXVEVO.Controls.HPPanel();
            this.lvCommands = new IXVEVO.Controls.HPListView(this.components);
            this.Options = new ColumnHeader();
            this.Description = new ColumnHeader();
            this.btnClose = new IXVEVO.Controls.HPButton(this.components);
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.AutoScroll = true;
            this.pnlMain.Controls.Add(this.lvCommands);
            this.pnlMain.Location = new System.Drawing.Point(8, 12);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(299, 201);
            this.pnlMain.TabIndex = 2;
            // 
            // lvCommands
            // 
            this.lvCommands.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.lvCommands.Columns.AddRange(new ColumnHeader[] {
                        this.Options,
                        this.Description});
            this.lvCommands.FullRowSelect = true;
            this.lvCommands.Location = new System.Drawing.Point(8, 3);
            this.lvCommands.MultiSelect = false;
            this.lvCommands.Name = "lvCommands";
            this.lvCommands.Size = new System.Drawing.Size(282, 195);
            this.lvCommands.TabIndex = 1;
            this.lvCommands.UseCompatibleStateImageBehavior = false;
            this.lvCommands.View = System.Windows.Forms.View.Details;
            this.lvCommands.SelectedIndexChanged += new System.EventHandler(this.lvCommands_SelectedIndexChanged);
            this.lvCommands.DoubleClick += new System.EventHandler(this.lvCommands_DoubleClick);
            // 
            // Options
            // 
            this.Options.Text = "## Options";
            this.Options.Width = 80;
            // 
            // Description
            // 
            this.Description.Text = "Description";
            this.Description.Width = 197;
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.Transparent;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.FlatStyle = FlatStyle.Standard;
            this.btnClose.Location = new System.Drawing.Point(227, 219);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(70, 25);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // FormList
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScroll = true;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(314, 254);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.pnlMain);
            this.Name = "FormList";
            this.Text = "##LIST";
            this.Load += new System.EventHandler(this.FrmList_Load);
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// bIsIdel and ceCarrier are only passed on to the diagnostic launch.
        /// </summary>
        public FormList(bool bIsIdel, CarrierEnum ceCarrier)
        {
            m_bIsIdel = bIsIdel;
            InitializeComponent();

            mType = PoundPoundCommandType.List;
            mReq = new PoundPoundCommandRequest();
            mResp = new PoundPoundCommandResponseLIST();

            m_ceCarrier = ceCarrier;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FrmList_Load(object sender, EventArgs e)
        {
            try
            {
                // This check always passes in this form, so the list request is always made.
                if (HasPassedMSLValidating() == false)
                {
                    return;
                }
                btnClose.Focus();

                // The service works on this array by ref. The response is read back from slot 1
                // because the call may put a different object there.
                object[] arrObjRequest = new object[2];
                arrObjRequest[0] = mReq;
                arrObjRequest[1] = mResp;
                Utility.InteractWithService(mType, ref arrObjRequest);
                // A different type in slot 1 makes this cast throw, and a null makes the next line
                // throw; either way the catch below traces it.
                mResp = (PoundPoundCommandResponseLIST)arrObjRequest[1];

                string commands = mResp.m_strListOfCommands;
                // The list view field is passed by ref, so the utility can replace the control
                // this field refers to.
                Utility.PopulateListView(ref lvCommands, commands, mType, true);
            }
            catch (System.Exception ex)
            {
                // A failure is traced and the form stays open, showing whatever the list held
                // before the failure.
                SMTraceUtility.Trace(SMTraceLevel.Error, ex);
            }
        }

        private void lvCommands_SelectedIndexChanged(object sender, EventArgs e)
        { }

        #region IPPCommond Members

        public void Bind2Data(bool bIsInitial)
        {
            if (mResp == null)
            {
                return;
            }
        }

        public bool HasPassedMSLValidating()
        {
            return true;
        }

        private void lvCommands_DoubleClick(object sender, EventArgs e)
        {
            // Column 0 holds the command text. MultiSelect is off, so at most one item is
            // selected.
            string cmd = lvCommands.SelectedItems[0].SubItems[0].Text;
            // The ##LIST entry names the list command this form has already run, so
            // double-clicking it does nothing.
            if (!cmd.Equals("##LIST"))
            {
                Utility.DoQualcommDiagnosticLaunch(cmd, m_bIsIdel, m_ceCarrier);
            }
        }

        #endregion
    }
}
