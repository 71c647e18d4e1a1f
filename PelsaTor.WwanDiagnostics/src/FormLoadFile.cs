/*
 * A dialog for picking a PRL or ERI file and uploading it to the service, together with the MSL
 * given to the constructor. The constructor sets the title, prompt and localized messages from the
 * command type. Typing a path or browsing runs ToggleOKButton, which turns on Upload only while
 * the trimmed path names an existing file. btnUpload_Click asks the user to confirm, reads the
 * file through ReadFileIn into base64, sends a set request through Utility.InteractWithService,
 * then starts an asynchronous PRL command with a fresh request and sets the result to Retry. mReq
 * is shared by the upload handler and HasPassedMSLValidating.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Configuration;
using System.ComponentModel;
using IXVEVO.Controls;

using PelsaTor.Common;
using PelsaTor.Controls;
using PelsaTor.Presentation;

namespace PelsaTor.WwanDiagnostics
{
	/// <summary>
	/// Dialog for uploading a PRL or ERI file.
	/// </summary>
	public class FormLoadFile : HPForm, IPPCommond
	{
		private IXVEVO.Controls.HPButton    btnCancel;
		/// <summary>
		/// errorProviderFile is the provider that shows messages here, from ToggleOKButton and
		/// ReadFileIn; the MSL, MDN, SID and MIN providers are only cleared.
		/// </summary>
		private System.Windows.Forms.ErrorProvider errorProviderFile;
		private System.Windows.Forms.ErrorProvider errorProviderMSL;
		private System.Windows.Forms.ErrorProvider errorProviderMDN;
		private System.Windows.Forms.ErrorProvider errorProviderSID;
		private System.Windows.Forms.ErrorProvider errorProviderMIN; 

		private IXVEVO.Controls.HPButton btnUpload;
		private System.ComponentModel.IContainer components = null;
		private IXVEVO.Controls.HPGroupBox hpGroupBox1;
		private IXVEVO.Controls.HPTextBox tbFile;
		private IXVEVO.Controls.HPLabel lblFilePrompt;
		private IXVEVO.Controls.HPButton btnLocator;
		/// <summary>
		/// The MSL from the constructor; btnUpload_Click copies it into the unlock code of both
		/// requests it builds.
		/// </summary>
		private string m_strMSL = string.Empty;

		private IXVEVO.Controls.HPLabel label1;
		private IXVEVO.Controls.HPTextBox textBox1;
		private IXVEVO.Controls.HPPanel panel1;

		/// <summary>
		/// mReq is replaced by a fresh request after each upload, so HasPassedMSLValidating reads
		/// whichever request was built last.
		/// </summary>
		private PoundPoundCommandRequestLDF		mReq;
		private PoundPoundCommandResponseLDF	mResp;
		/// <summary>
		/// mType picks the title, the file prompt, the browse folder and the command passed to the
		/// service for the upload.
		/// </summary>
		private PoundPoundCommandType			mType;

		/// <summary>
		/// Set by the browse dialog, but ToggleOKButton and ReadFileIn read the path from tbFile,
		/// so a typed path works too.
		/// </summary>
		private string	m_strFilePathName;
		/// <summary>
		/// Read only in FrmLoadFile_Load, so it has an effect only when set before the form loads.
		/// </summary>
		private bool    mbDisableUploadButton;

		// Latin-1: one character per byte, both when the file is read and when it is encoded.
		private static readonly Encoding m_fileEncoding = Encoding.GetEncoding( "iso-8859-1" );

		private string	m_strFileNotFoundErrMsg = string.Empty;
		private string 		m_strUploadWarningTitle = string.Empty;
		private string 		m_strUploadWarningMsgBody = string.Empty;
		private string 		m_strUploadBarTitle = string.Empty;
		private string 		m_strUploadBarAdvisaryMessage = string.Empty;
		private string 		m_strMissingSIDErrMsg = string.Empty;
		private string 		m_strInvalidSIDErrMsg = string.Empty;
		private string 		m_strMissingMDNErrMsg = string.Empty;
		private string 		m_strInvalidMDNErrMsg = string.Empty;
		private string 		m_strMissingMINErrMsg = string.Empty;
		private string 		m_strInvalidMINErrMsg = string.Empty;
		private string 		m_strMissingSPCErrMsg = string.Empty;
		private string 		m_strInvalidSPCErrMsg = string.Empty;


		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		

		/// <summary>
		/// Overrides designer styling: label1 is red in the designer and becomes black here, and
		/// both labels and both text boxes get the shared field font.
		/// </summary>
		public void PostTreatment()
		{
			this.label1.Font			= IXVEVO.Controls.SeltaRel.FieldLabelFont;
			this.lblFilePrompt.Font		= IXVEVO.Controls.SeltaRel.FieldLabelFont;
			this.label1.LabelType		= IXVEVO.Controls.LabelType.Normal;
			this.lblFilePrompt.LabelType = IXVEVO.Controls.LabelType.Normal;
			this.label1.ForeColor		= Color.Black;
			this.lblFilePrompt.ForeColor = Color.Black;
			this.tbFile.Font			= IXVEVO.Controls.SeltaRel.FieldLabelFont;
			this.textBox1.Font			= IXVEVO.Controls.SeltaRel.FieldLabelFont;
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnCancel                    = new IXVEVO.Controls.HPButton( this.components );
			this.errorProviderFile            = new System.Windows.Forms.ErrorProvider( this.components );
			this.errorProviderMSL             = new System.Windows.Forms.ErrorProvider( this.components );
			this.errorProviderMDN             = new System.Windows.Forms.ErrorProvider( this.components );
			this.errorProviderSID             = new System.Windows.Forms.ErrorProvider( this.components );
			this.errorProviderMIN             = new System.Windows.Forms.ErrorProvider( this.components );
			this.btnUpload = new IXVEVO.Controls.HPButton(this.components);
			this.hpGroupBox1				  = new IXVEVO.Controls.HPGroupBox( this.components );
			this.tbFile						  = new IXVEVO.Controls.HPTextBox( this.components );
			this.lblFilePrompt				  = new IXVEVO.Controls.HPLabel( this.components );
			this.btnLocator					  = new IXVEVO.Controls.HPButton( this.components );
			this.panel1							= new IXVEVO.Controls.HPPanel();
			this.label1 = new IXVEVO.Controls.HPLabel(this.components);
			this.textBox1 = new IXVEVO.Controls.HPTextBox(this.components);
			((System.ComponentModel.ISupportInitialize)(this.errorProviderFile)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProviderMSL)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProviderMDN)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProviderSID)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProviderMIN)).BeginInit();
			this.hpGroupBox1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.BackColor = System.Drawing.Color.Transparent;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle            = System.Windows.Forms.FlatStyle.Standard;
			this.btnCancel.Location             = new System.Drawing.Point( 356, 310 );
			this.btnCancel.Name                 = "btnCancel";
			this.btnCancel.Size                 = new System.Drawing.Size( 70, 25 );
			this.btnCancel.TabIndex             = 7;
			this.btnCancel.Text                 = "&Close";
			this.btnCancel.UseVisualStyleBackColor = false;
			this.btnCancel.Click                += new System.EventHandler( this.btnCancel_Click );
			// 
			// errorProviderFile
			// 
			this.errorProviderFile.ContainerControl = this;
			// 
			// errorProviderMSL
			// 
			this.errorProviderMSL.ContainerControl = this;
			// 
			// errorProviderMDN
			// 
			this.errorProviderMDN.ContainerControl = this;
			// 
			// errorProviderSID
			// 
			this.errorProviderSID.ContainerControl = this;
			// 
			// errorProviderMIN
			// 
			this.errorProviderMIN.ContainerControl = this;
			// 
			// btnUpload
			// 
			this.btnUpload.Location = new System.Drawing.Point(134, 247);
			this.btnUpload.Name = "btnUpload";
			this.btnUpload.Size = new System.Drawing.Size(144, 25);
			this.btnUpload.TabIndex = 17;
			this.btnUpload.Text = "&Upload PRL File";
			this.btnUpload.UseVisualStyleBackColor = true;
			this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
			// 
			// hpGroupBox1
			// 
			this.hpGroupBox1.Controls.Add(this.btnUpload);
			this.hpGroupBox1.Controls.Add(this.tbFile);
			this.hpGroupBox1.Controls.Add(this.lblFilePrompt);
			this.hpGroupBox1.Controls.Add(this.btnLocator);
			this.hpGroupBox1.Controls.Add(this.panel1);
			this.hpGroupBox1.Location = new System.Drawing.Point(12, 9);
			this.hpGroupBox1.Name = "hpGroupBox1";
			this.hpGroupBox1.Size = new System.Drawing.Size(413, 286);
			this.hpGroupBox1.TabIndex = 18;
			this.hpGroupBox1.TabStop = false;
			this.hpGroupBox1.Text = "Update PRL File";
			// 
			// tbFile
			// 
			this.tbFile.Location = new System.Drawing.Point(78, 193);
			this.tbFile.MaxLength = 254;
			this.tbFile.Name = "tbFile";
			this.tbFile.Size = new System.Drawing.Size(279, 20);
			this.tbFile.TabIndex = 21;
			this.tbFile.TextChanged += new System.EventHandler(this.tbFile_TextChanged);
			// 
			// lblFilePrompt
			// 
			this.lblFilePrompt.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.lblFilePrompt.Location = new System.Drawing.Point(20, 196);
			this.lblFilePrompt.Name = "lblFilePrompt";
			this.lblFilePrompt.ShadowColor = System.Drawing.Color.DarkGray;
			this.lblFilePrompt.Size = new System.Drawing.Size(59, 15);
			this.lblFilePrompt.TabIndex = 28;
			this.lblFilePrompt.Text = "123 File:";
			this.lblFilePrompt.UseMnemonic = false;
			// 
			// btnLocator
			// 
			this.btnLocator.BackColor = System.Drawing.Color.Transparent;
			this.btnLocator.FlatStyle            = System.Windows.Forms.FlatStyle.Standard;
			this.btnLocator.Location             = new System.Drawing.Point( 363, 191 );
			this.btnLocator.Name                 = "btnLocator";
			this.btnLocator.Size                 = new System.Drawing.Size( 27, 25 );
			this.btnLocator.TabIndex             = 22;
			this.btnLocator.Text                 = "...";
			this.btnLocator.UseVisualStyleBackColor = true;
			this.btnLocator.Click                += new System.EventHandler( this.btnLocator_Click );
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.textBox1);
			this.panel1.Location = new System.Drawing.Point(20, 21);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(373, 144);
			this.panel1.TabIndex = 23;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.label1.ForeColor = System.Drawing.Color.Red;
			this.label1.Location = new System.Drawing.Point(86, 85);
			this.label1.Name = "label1";
			this.label1.ShadowColor = System.Drawing.Color.DarkGray;
			this.label1.Size = new System.Drawing.Size(184, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "PLEASE DO NOT INTERRUPT THE";
			this.label1.UseMnemonic = false;
			// 
			// textBox1
			// 
			this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox1.ForeColor = System.Drawing.Color.Red;
			this.textBox1.Location = new System.Drawing.Point(12, 12);
			this.textBox1.MaxLength = 254;
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.Size = new System.Drawing.Size(348, 66);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "Please make sure there are no other applications using the mobile broadband card" +
    ". Please make sure the AC power adaptor is plugged into your computer before pro" +
    "ceeding. ";
			// 
			// FormLoadFile
			// 
			this.AcceptButton = this.btnCancel;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(438, 344);
			this.Controls.Add(this.hpGroupBox1);
			this.Controls.Add( this.btnCancel );
			this.Name = "FormLoadFile";
			this.Text = "##PRL";
			this.Load += new System.EventHandler(this.FrmLoadFile_Load);
			((System.ComponentModel.ISupportInitialize)(this.errorProviderFile)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProviderMSL)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProviderMDN)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProviderSID)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProviderMIN)).EndInit();
			this.hpGroupBox1.ResumeLayout(false);
			this.hpGroupBox1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// 
		/// </summary>
		/// <param name="strMSL"></param>
		/// <param name="ti"></param>
		public FormLoadFile( string strMSL, PoundPoundCommandType ti )
		{
			// The dialog starts with no result; btnUpload_Click later sets Retry and
			// btnCancel_Click sets Cancel.
			this.DialogResult = System.Windows.Forms.DialogResult.None;

			m_strMSL = strMSL;
			// Must run before the label and button assignments below, because it creates those
			// controls.
			InitializeComponent();
			mType     = ti;
			mReq	  = new PoundPoundCommandRequestLDF();
			mResp	  = new PoundPoundCommandResponseLDF();
			m_strFilePathName = string.Empty;
			// The title is cleared first, so a type other than PRL or ERI leaves an empty title
			// while the prompt keeps its designer text.
			this.Text	  = string.Empty;
			switch( ti )
			{
				case PoundPoundCommandType.ENUM_PRL :
					this.Text = "##PRL";
					lblFilePrompt.Text = "PRL File:";
					break;
				case PoundPoundCommandType.ENUM_ERI : 
					this.Text = "##ERI";
					lblFilePrompt.Text = "ERI File:";
					break;
			}
			label1.Text = "PLEASE DO NOT INTERRUPT THE" + Environment.NewLine + 
				"APPLICATION IN ANY OTHER MANNER.";

			// Upload stays off until ToggleOKButton finds an existing file.
			this.btnUpload.Enabled = false;

			// Messages come from resources by key, so the wording shown to the user is set outside
			// this class.
			this.m_strFileNotFoundErrMsg		= SR.GetString("UCM_PPC_LDF_FileNotFoundErrMsg");
			this.m_strUploadWarningTitle		= SR.GetString("UCM_PPC_LDF_UploadWarningTitle");
			this.m_strUploadWarningMsgBody		= SR.GetString("UCM_PPC_LDF_UploadWarningMsgBody");
			this.m_strUploadBarTitle			= SR.GetString("UCM_PPC_LDF_UploadBarTitle");
			this.m_strUploadBarAdvisaryMessage	= SR.GetString("UCM_PPC_LDF_UploadBarAdvisaryMessage");
			this.m_strMissingSIDErrMsg			= SR.GetString("UCM_PPC_LDF_MissingSIDErrMsg");
			this.m_strInvalidSIDErrMsg			= SR.GetString("UCM_PPC_LDF_InvalidSIDErrMsg");
			this.m_strMissingMDNErrMsg			= SR.GetString("UCM_PPC_LDF_MissingMDNErrMsg");
			this.m_strInvalidMDNErrMsg			= SR.GetString("UCM_PPC_LDF_InvalidMDNErrMsg");
			this.m_strMissingMINErrMsg			= SR.GetString("UCM_PPC_LDF_MissingMINErrMsg");
			this.m_strInvalidMINErrMsg			= SR.GetString("UCM_PPC_LDF_InvalidMINErrMsg");
			this.m_strMissingSPCErrMsg			= SR.GetString("UCM_PPC_LDF_MissingSPCErrMsg");
			this.m_strInvalidSPCErrMsg			= SR.GetString("UCM_PPC_LDF_InvalidSPCErrMsg");
		}

		//*******************************************************************************
		// Public Property
		//*******************************************************************************
		public bool BDisableUploadButton
		{
			get{ return mbDisableUploadButton; }
			set{ mbDisableUploadButton = value; }
		}
		private void tbFile_TextChanged(object sender, System.EventArgs e)
		{
			// Each edit of the path re-checks the disk, so the button follows the text as it is
			// typed.
			ToggleOKButton();
		}

		private void btnLocator_Click( object sender, System.EventArgs e )
		{
			System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
			dlg.DefaultExt = "*.*";
			// Each type reads its own app setting for the starting folder of the browse dialog.
			switch( mType )
			{
				case PoundPoundCommandType.ENUM_ERI : 
					dlg.InitialDirectory = ConfigurationManager.AppSettings["ERI_INITIALDIRECTORY"];
					break;
				case PoundPoundCommandType.ENUM_PRL : 
					dlg.InitialDirectory = ConfigurationManager.AppSettings["PRL_INITIALDIRECTORY"];
					break;
			}

			System.Windows.Forms.DialogResult ret = dlg.ShowDialog();
			if( System.Windows.Forms.DialogResult.OK == ret)
			{
				m_strFilePathName = dlg.FileName;
				this.tbFile.Text = m_strFilePathName;              
			}
			// Needed even after OK: if the same path is chosen again, or the dialog is cancelled,
			// tbFile's text does not change and TextChanged does not fire.
			ToggleOKButton();
	
		}


		//******************************************************************************
		// Function: private bool HasValue( ref HPTextBox txt )
		// 
		// ___PARAMETERS__________________________________________________________________
		//	txt     [an input] - variable contains the value of the corresponding control  
		//*******************************************************************************
		private bool HasValue( ref HPTextBox txt )
		{
			
			// Null, empty and whitespace-only text count as no value; for example "   " trims to
			// length 0 and gives false.
			if( null == txt.Text || txt.Text.Length < 0 || txt.Text.Trim().Length <= 0 )
				return false;
			return true;
			
		}

		//******************************************************************************
		// Function: private void ToggleOKButton()
		//*******************************************************************************
		private void ToggleOKButton()
		{
			// Disabled first, so every early return below leaves Upload off.
			btnUpload.Enabled = false;

			if( false == HasValue( ref tbFile ) ) return ;

			string strFileName = this.tbFile.Text.Trim();
			// File.Exists also gives false for a directory or a path that cannot be checked, so
			// those show the not-found message too.
			if( !File.Exists( strFileName ) )
			{
				errorProviderFile.SetError(this.tbFile, m_strFileNotFoundErrMsg);
				return;
			}
			else
			{
				errorProviderFile.Clear();
				btnUpload.Enabled = true;
			}
		}

		private String Encode2Base64( string toEncode )
		{ 
			// Latin-1 maps each character below 0x100 back to the byte it was read from, so a
			// file read by ReadFileIn is sent byte for byte; "AB" becomes "QUI=".
			byte[] bytes = m_fileEncoding.GetBytes( toEncode);
			return Convert.ToBase64String( bytes ); 
		}

		private String DecodeFromBase64( string encodedData )
		{ 
			byte[] bytes = Convert.FromBase64String( encodedData );
			return Encoding.ASCII.GetString( bytes );
		}

		/// <summary>
		/// Returns the file as base64, or null after putting the reason beside tbFile; existence is
		/// checked again because the file may be gone since the button was enabled.
		/// </summary>
		private string ReadFileIn()
		{
			string strFileName = this.tbFile.Text.Trim();
			if( !File.Exists( strFileName ) )
			{
				errorProviderFile.SetError(this.tbFile, m_strFileNotFoundErrMsg);
				return null;
			}

			string strRet = string.Empty;
			try
			{
				// A PRL or ERI file is binary: it is read as Latin-1, one character per byte, with
				// no byte-order mark detection, so Encode2Base64 gets every byte back unchanged.
				StreamReader sr = new StreamReader( strFileName, m_fileEncoding, false );
				strRet = sr.ReadToEnd(); 
				sr.Close();

			}
			catch( Exception ex )
			{
				string msg = ex.Message;
				// An unreadable file is shown beside the file box, and null tells the caller to
				// send nothing.
				errorProviderFile.SetError(this.tbFile, msg);
				return null;
			}


			return Encode2Base64( strRet );

		}

		private void mTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
		}

		//******************************************************************************
		// subroutine:  void btnUpload_Click()
		//******************************************************************************

		private void btnUpload_Click( object sender, System.EventArgs e )
		{
			try
			{
				string bodyMessage = m_strUploadWarningMsgBody;
				string titleMessage = m_strUploadWarningTitle;

				// If the user declines, nothing is sent and the button stays enabled.
				if( false == Utility.HasConfirmedWithUser( this, titleMessage, bodyMessage ) )
					return ;

				// Kept off while the request is built and sent, so a second click cannot start
				// another upload.
				this.btnUpload.Enabled = false;

				//******************************************************************************
				// mReq.unlockCode is the MSL passed in when the dialog was created.
				//******************************************************************************

				mReq.actionType		= PoundPoundCommandActionType.ENUM_SET;

				mReq.unlockCode = m_strMSL;
				Object[] args = new Object[2];

				// The SID goes into the upload request as 0.
				mReq.m_intSystemIdentificationNumber = -1;
				try
				{
					int sid = 0;
					mReq.m_intSystemIdentificationNumber = sid;
				}
				catch( System.Exception )
				{
					this.btnUpload.Enabled = false;
					return;
				}


				mReq.m_strFile			= this.ReadFileIn();
				if( null == mReq.m_strFile )
				{
					// ReadFileIn has already put the error on tbFile; the button comes back on so
					// the user can fix the path and try again.
					this.btnUpload.Enabled = true;
					return;
				}
				args[0] = mReq;

		 
				// args is passed by reference with the request in slot 0; slot 1 is read below as
				// the service's response.
				Utility.InteractWithService( mType, ref args ); 
				// A null result is only traced; the steps after it still run.
				if( null == args )
				{
					SMTraceUtility.Trace( TraceType.Error,
											"Result of interacting with service for uploading file is null!" );
				}

				#region Do asyncoperation to read PRL/ERI file
				// The follow-up command is PRL whatever mType is, and its request carries only the
				// MSL.
				PoundPoundCommandType commandType = PoundPoundCommandType.ENUM_PRL;

				mReq = new PoundPoundCommandRequestLDF();
				mReq.unlockCode = m_strMSL;

				object info = mReq;
				object o = new object();

				Utility.DoAsyncOperationForPPCommand( this, info, commandType, ref o );

				
		
				// When the form is shown with ShowDialog, assigning DialogResult closes it, so the
				// caller sees Retry after an upload attempt.
				this.DialogResult = System.Windows.Forms.DialogResult.Retry;
				this.btnUpload.Enabled = true;
		
				#endregion

		
				// A null response is traced as an error and the handler returns without further
				// action.
				PoundPoundCommandResponse response = (PoundPoundCommandResponse)args[1];
				if( null == response )
				{
					SMTraceUtility.Trace( TraceType.Error,
											"Result from service of uploading file is null!" );
					return ;
				}
			}
			catch( System.Exception ex )
			{
				// Any exception in the sequence is traced as fatal and not passed on to the
				// caller.
				SMTraceUtility.Trace( TraceType.Fatal, ex );
			}
		}

		
		private void btnCancel_Click( object sender, System.EventArgs e )
		{
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Close();
		}

		private void FrmLoadFile_Load(object sender, System.EventArgs e)
		{
			// Load runs after the constructor has disabled Upload; a path typed later can still
			// enable it through ToggleOKButton.
			if( mbDisableUploadButton )
				btnUpload.Enabled = false;
			btnUpload.Focus();
		}

		public void Bind2Data( bool bIsInitial )
		{
		}

		/// <summary>
		/// True at once when the current request is already validated; otherwise it sets the
		/// request's unlock code to empty and returns bcodeValidated as read after that assignment.
		/// </summary>
		public bool	HasPassedMSLValidating()
		{
			if( mReq.bcodeValidated ) return true;

			string msl = string.Empty;
			mReq.unlockCode = msl;
			return mReq.bcodeValidated;
		}

		private bool txtMDL_TextChangedHelper()
		{
			errorProviderMDN.Clear();

			this.ToggleOKButton();
			return true;
		}

		private void txtMDL_TextChanged(object sender, System.EventArgs e)
		{
			txtMDL_TextChangedHelper();
		}

		private bool txtMIN_TextChangedHelper()
		{
			errorProviderMIN.Clear();

			this.ToggleOKButton();
			return true;
		}

		private void txtMIN_TextChanged(object sender, System.EventArgs e)
		{
			txtMIN_TextChangedHelper();
 
		}

		private bool txtSIN_TextChangedHelper()
		{
			
			errorProviderSID.Clear();

			this.ToggleOKButton();
			return true;
		}

		private void txtSIN_TextChanged(object sender, System.EventArgs e)
		{
			txtSIN_TextChangedHelper();
	
		}

		private bool tbMsl_TextChangedHelper()
		{
			errorProviderMSL.Clear();

			this.ToggleOKButton();
			return true;
		}



		private void tbSPC_TextChanged(object sender, System.EventArgs e)
		{
			tbMsl_TextChangedHelper();
		}
	}

	
}
