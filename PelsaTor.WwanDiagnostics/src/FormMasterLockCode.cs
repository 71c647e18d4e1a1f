/*
 * Dialog that collects a master lock code, checks it with the service and reports whether it was
 * accepted. Typing enables OK; OK trims the text and passes it to HasMSLValidated, which enforces
 * a configurable maximum length and sends a PPC_MSL request through Utility.InteractWithService. A
 * rejected code shows an error box and keeps the dialog open, while an accepted one closes it.
 * Once the dialog closes, the caller reads MSLSupplied and BMSLValidated, which Cancel resets to
 * empty and false.
 */
using System;
using System.Configuration;
using System.Windows.Forms;

using IXVEVO.Controls;
using PelsaTor.Presentation;
using PelsaTor.Common;

namespace PelsaTor.WwanDiagnostics
{
    #region FormMasterLockCode Class

    /// <summary>
    /// Dialog that asks for the master lock code (MSL) and validates it with the service.
    /// </summary>
    public class FormMasterLockCode : HPForm
    {
        #region Constructor
        /// <summary>
        /// Class constructor
        /// </summary>
        public FormMasterLockCode()
        {
            InitializeComponent();

            // One request object is created per dialog and reused for every attempt.
            mReq = new PoundPoundCommandRequestMSL();
            m_strMasterLockCode = string.Empty;

            // The error texts are fetched once here, falling back to SR's built-in strings when
            // the resource file lacks them.
            SetErrorSettings();

            //
            // btnOK button states.
            //
            btnOK.Enabled = false;

            // A non-empty MSL_MAX_LENGTH setting overrides the default of 12; a non-numeric value
            // makes Convert.ToInt32 throw and the constructor fail, and because the field is
            // static the value applies to every instance.
            if (ConfigurationManager.AppSettings["MSL_MAX_LENGTH"] != null && ConfigurationManager.AppSettings["MSL_MAX_LENGTH"].Length > 0)
            {
                m_intMAX_LENGTH = Convert.ToInt32(ConfigurationManager.AppSettings["MSL_MAX_LENGTH"]);
            }

            // Escape on the form then clicks Cancel, which clears the code and the validation
            // state.
            this.CancelButton = btnCancel;
        }
        #endregion

        #region Property Methods
        public string MSLSupplied
        {
            get { return m_strMasterLockCode; }
        }

        /// <summary>
        /// True only when a response was received and it reports the code as validated.
        /// </summary>
        public bool BMSLValidated
        {
            get
            {
                if (mResp != null && mResp.mbValidated)
                    return true;
                else
                    return false;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Carries out the actions for handling the OK button being selected
        /// </summary>
        private void Do_OK()
        {
            // The stored code is trimmed, so surrounding spaces never reach the service.
            m_strMasterLockCode = tbCode.Text.Trim();

            if (!HasMSLValidated())
            {
                // On failure the dialog stays open so the user can retry or cancel.
                MessageBox.Show(m_strErrorMessage, m_strErrorCaption, MessageBoxButtons.OK);
            }
            else
                Close();
        }
        /// <summary>
        /// Event handler called to handle the Click event of the btnOK control
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Events arguments</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Do_OK();
        }

        /// <summary>
        /// Carries out the actions for handling the Cancel button being selected
        /// </summary>
        private void Do_Cancel()
        {
            // Clearing both values makes the caller see no code and no validation after Cancel,
            // even if an earlier response had validated.
            m_strMasterLockCode = string.Empty;
            if (mResp != null)
                mResp.mbValidated = false;
            this.Close();
        }
        /// <summary>
        /// Event handler called to handle the Click event of the btnCancel control
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Events arguments</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Do_Cancel();
        }

        private void SetErrorSettings()
        {
            m_strErrorMessage = SR.GetString("UCM_PPC_MSL_ErrMsgBody");
            m_strErrorCaption = SR.GetString("UCM_PPC_MSL_ErrMsgTitle");
        }

        #region additional methods
        private void FrmMasterLockCode_Load(object sender, EventArgs e)
        {
            tbCode.Focus();
        }
        private void tbCode_TextChanged(object sender, EventArgs e)
        {
            // OK is enabled only while the trimmed text is non-empty, so a box holding just spaces
            // keeps it disabled.
            if (tbCode.Text.Trim().Length > 0)
            {
                btnOK.Enabled = true;
            }
            else
            {
                btnOK.Enabled = false;
            }
        }

        
        /// <summary>
        /// Default maximum code length, replaced by the constructor when the setting is present.
        /// </summary>
        private static int m_intMAX_LENGTH = 12;

        /// <summary>
        /// Invokes the PPC MSL command to validate the supplied code.
        /// </summary>
        public bool HasMSLValidated()
        {
            try
            {

                mReq.m_strMSL = m_strMasterLockCode;

                // Codes longer than the limit fail without contacting the service; with the
                // default of 12, a 13-character code returns false.
                if (mReq.m_strMSL.Length > m_intMAX_LENGTH)
                    return false;

                // InteractWithService gets the request in slot 0 and is expected to leave the
                // response in slot 1; a null there fails the check and leaves mResp as it was.
                object[] obj = new object[2];
                obj[0] = mReq;

                Utility.InteractWithService(PoundPoundCommandType.PPC_MSL, ref obj);

                if (obj[1] == null)
                {
                    return false;
                }

                mResp = (PoundPoundCommandResponseMSL)obj[1];

                // The response alone decides validation through mbValidated.
                if ((mResp == null) || (mResp.mbValidated == false))
                {
                    return false;
                }
            }
            catch(Exception ex)
            {
                // Any exception from the service call or the cast is logged and treated as a
                // rejected code.
                SMTraceUtility.Trace((int)Trace.Error, ex);
                return false;
            }

            return true;
        }
        private void tbCode_KeyUp(object sender, KeyEventArgs e)
        {
            // Escape released inside the code box also cancels the dialog.
            if (e.KeyCode == Keys.Escape)
            {
                Do_Cancel();
            }
        }
        #endregion

        #region Method Methods
        /// <summary>
        /// Dispose function.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        //More processes after InitializeComponent().
        public void PostTreatment()
        {
            // Applies the shared label font and colours; the constructor does not call this, so
            // the owner must call it after creating the form for these styles to take effect.
            label1.Font = SeltaRel.FieldLabelFont;
            label1.LabelType = IXVEVO.Controls.LabelType.Normal;
            label1.ForeColor = System.Drawing.Color.Black;
            tbCode.Font = SeltaRel.FieldLabelFont;
            groupBox1.Font = SeltaRel.FieldLabelFont;
            
        }
        #endregion
        #endregion

        #region Member Fields
        private string m_strMasterLockCode;
        private string m_strErrorMessage;
        private string m_strErrorCaption;

        private PoundPoundCommandRequestMSL mReq;
        /// <summary>
        /// Holds the last response received, which BMSLValidated reads.
        /// </summary>
        private PoundPoundCommandResponseMSL mResp;
        #endregion

        #region Designer Generated Code
        private System.Windows.Forms.GroupBox groupBox1;
        private HPLabel label1;
        private HPButton btnOK;
        private HPButton btnCancel;
        private HPPasswordTextBox tbCode;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Method required for Designer support - do not modify
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new HPLabel(this.components);
            this.tbCode = new HPPasswordTextBox(this.components);
            this.btnCancel = new HPButton(this.components);
            this.btnOK = new HPButton(this.components);
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();

            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.tbCode);
            this.groupBox1.Location = new System.Drawing.Point(11, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(192, 56);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
            this.label1.Location = new System.Drawing.Point(6, 24);
            this.label1.Name = "label1";
            this.label1.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
            this.label1.Size = new System.Drawing.Size(72, 15);
            this.label1.TabIndex = 1;
            this.label1.Text = "Enter Code:";
            this.label1.UseMnemonic = false;
            //
            // tbCode
            //
            this.tbCode.AcceptsReturn = true;
            this.tbCode.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.tbCode.Location = new System.Drawing.Point(81, 21);
            this.tbCode.MaxLength = 30;
            this.tbCode.Name = "tbCode";
            this.tbCode.Size = new System.Drawing.Size(90, 21);
            this.tbCode.TabIndex = 2;                                    
            this.tbCode.UseSystemPasswordChar = true;
            this.tbCode.TextChanged += new System.EventHandler(this.tbCode_TextChanged);
            this.tbCode.KeyUp += new KeyEventHandler(this.tbCode_KeyUp);
            //
            // btnCancel
            //
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.FlatStyle = FlatStyle.Standard;
            this.btnCancel.Location = new System.Drawing.Point(133, 76);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(70, 25);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // btnOK
            //                              
            this.btnOK.BackColor = System.Drawing.Color.Transparent;
            this.btnOK.FlatStyle = FlatStyle.Standard;
            this.btnOK.Location = new System.Drawing.Point(55, 76);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(70, 25);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            // FormMasterLockCode
            //
            this.AcceptButton = this.btnOK;                               
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(215, 111);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOK);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "FormMasterLockCode";                            
            this.ShowIcon = false;
            this.Text = "Master lock code";                 
            this.Load += new System.EventHandler(this.FrmMasterLockCode_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
    #endregion
}
