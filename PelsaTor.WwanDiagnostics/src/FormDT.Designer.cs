using System;
using System.Windows.Forms;
using IXVEVO.Controls;
using PelsaTor.Controls;

namespace PelsaTor.WwanDiagnostics
{
  public partial class FormDT
  {
    /// <summary>
    /// Container for the designer-created components; disposed in Dispose.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.hpGroupBox1 = new IXVEVO.Controls.HPGroupBox(this.components);
      this.lvProfiles = new IXVEVO.Controls.HPListView(this.components);
      this.colUserNAI = new System.Windows.Forms.ColumnHeader();
      this.colProfile = new System.Windows.Forms.ColumnHeader();
      this.colHomeIPAddress = new System.Windows.Forms.ColumnHeader();
      this.colPrimaryIPAddress = new System.Windows.Forms.ColumnHeader();
      this.colSecondaryIPAddress = new System.Windows.Forms.ColumnHeader();
      this.colAAASPI = new System.Windows.Forms.ColumnHeader();
      this.colHASPI = new System.Windows.Forms.ColumnHeader();
      this.colReverseTunnelling = new System.Windows.Forms.ColumnHeader();
      this.colEnabled = new System.Windows.Forms.ColumnHeader();
      this.cmbActiveUser = new IXVEVO.Controls.HPDropDownList(this.components);
      this.hpLabel1 = new IXVEVO.Controls.HPLabel(this.components);
      this.btnDisable = new IXVEVO.Controls.HPButton(this.components);
      this.btnEdit = new IXVEVO.Controls.HPButton(this.components);
      this.btnEnable = new IXVEVO.Controls.HPButton(this.components);
      this.hpTabControl1 = new IXVEVO.Controls.HPTabControl();
      this.hpTabPage1 = new IXVEVO.Controls.HPTabPage();
      this.btnInfo = new IXVEVO.Controls.HPLabel(this.components);
      this.btnSave = new IXVEVO.Controls.HPButton(this.components);
      this.btnClose = new IXVEVO.Controls.HPButton(this.components);
      this.hpGroupBox1.SuspendLayout();
      this.hpTabControl1.SuspendLayout();
      this.hpTabPage1.SuspendLayout();
      this.SuspendLayout();
      // 
      // hpGroupBox1
      // 
      this.hpGroupBox1.Controls.Add(this.lvProfiles);
      this.hpGroupBox1.Controls.Add(this.cmbActiveUser);
      this.hpGroupBox1.Controls.Add(this.hpLabel1);
      this.hpGroupBox1.Controls.Add(this.btnDisable);
      this.hpGroupBox1.Controls.Add(this.btnEdit);
      this.hpGroupBox1.Controls.Add(this.btnEnable);
      this.hpGroupBox1.Location = new System.Drawing.Point(15, 6);
      this.hpGroupBox1.Name = "hpGroupBox1";
      this.hpGroupBox1.Size = new System.Drawing.Size(777, 325);
      this.hpGroupBox1.TabIndex = 0;
      this.hpGroupBox1.TabStop = false;
      this.hpGroupBox1.Text = "User Profile";
      // 
      // lvProfiles
      // 
      this.lvProfiles.Alignment = System.Windows.Forms.ListViewAlignment.Left;
      this.lvProfiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colProfile,
            this.colUserNAI,
            this.colHomeIPAddress,
            this.colPrimaryIPAddress,
            this.colSecondaryIPAddress,
            this.colAAASPI,
            this.colHASPI,
            this.colReverseTunnelling,
            this.colEnabled});
      this.lvProfiles.FullRowSelect = true;
      this.lvProfiles.Location = new System.Drawing.Point(6, 23);
      this.lvProfiles.MultiSelect = false;
      this.lvProfiles.Name = "lvProfiles";
      this.lvProfiles.Size = new System.Drawing.Size(765, 265);
      this.lvProfiles.TabIndex = 12;
      this.lvProfiles.UseCompatibleStateImageBehavior = false;
      this.lvProfiles.View = System.Windows.Forms.View.Details;
      this.lvProfiles.SelectedIndexChanged += new System.EventHandler(this.lvProfiles_SelectedIndexChanged);
      // 
      // colUserNAI
      // 
      this.colUserNAI.DisplayIndex = 1;
      this.colUserNAI.Text = "User NAI";
      this.colUserNAI.Width = 75;
      // 
      // colProfile
      // 
      this.colProfile.DisplayIndex = 0;
      this.colProfile.Text = "Profile";
      this.colProfile.Width = 53;
      // 
      // colHomeIPAddress
      // 
      this.colHomeIPAddress.Text = "Home IP Address";
      this.colHomeIPAddress.Width = 123;
      // 
      // colPrimaryIPAddress
      // 
      this.colPrimaryIPAddress.Text = "Primary IP Address";
      this.colPrimaryIPAddress.Width = 135;
      // 
      // colSecondaryIPAddress
      // 
      this.colSecondaryIPAddress.Text = "Secondary IP Address";
      this.colSecondaryIPAddress.Width = 154;
      // 
      // colAAASPI
      // 
      this.colAAASPI.Text = "AAA SPI";
      this.colAAASPI.Width = 80;
      // 
      // colHASPI
      // 
      this.colHASPI.Text = "HA SPI";
      this.colHASPI.Width = 82;
      // 
      // colReverseTunnelling
      // 
      this.colReverseTunnelling.Text = "Reverse Tunneling";
      this.colReverseTunnelling.Width = 126;
      // 
      // colEnabled
      // 
      this.colEnabled.Text = "Enabled";
      this.colEnabled.Width = 56;
      // 
      // cmbActiveUser
      // 
      this.cmbActiveUser.FormattingEnabled = true;
      this.cmbActiveUser.Location = new System.Drawing.Point(688, 296);
      this.cmbActiveUser.MaxLength = 254;
      this.cmbActiveUser.Name = "cmbActiveUser";
      this.cmbActiveUser.Size = new System.Drawing.Size(83, 22);
      this.cmbActiveUser.TabIndex = 11;
      this.cmbActiveUser.SelectedIndexChanged += new System.EventHandler(this.cmbActiveUser_SelectedIndexChanged);
      // 
      // hpLabel1
      // 
      this.hpLabel1.AutoSize = true;
      this.hpLabel1.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
      this.hpLabel1.Location = new System.Drawing.Point(577, 299);
      this.hpLabel1.Name = "hpLabel1";
      this.hpLabel1.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
      this.hpLabel1.Size = new System.Drawing.Size(109, 15);
      this.hpLabel1.TabIndex = 9;
      this.hpLabel1.Text = "Active User Profile:";
      this.hpLabel1.UseMnemonic = false;
      // 
      // btnDisable
      // 
      this.btnDisable.Location = new System.Drawing.Point(168, 294);
      this.btnDisable.Name = "btnDisable";
      this.btnDisable.Size = new System.Drawing.Size(75, 25);
      this.btnDisable.TabIndex = 6;
      this.btnDisable.Text = "&Disable";
      this.btnDisable.UseVisualStyleBackColor = true;
      this.btnDisable.Click += new System.EventHandler(this.btnDisable_Click_1);
      // 
      // btnEdit
      // 
      this.btnEdit.Enabled = false;
      this.btnEdit.Location = new System.Drawing.Point(6, 294);
      this.btnEdit.Name = "btnEdit";
      this.btnEdit.Size = new System.Drawing.Size(75, 25);
      this.btnEdit.TabIndex = 4;
      this.btnEdit.Text = "&Edit...";
      this.btnEdit.UseVisualStyleBackColor = true;
      this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click_1);
      // 
      // btnEnable
      // 
      this.btnEnable.Location = new System.Drawing.Point(87, 294);
      this.btnEnable.Name = "btnEnable";
      this.btnEnable.Size = new System.Drawing.Size(75, 25);
      this.btnEnable.TabIndex = 5;
      this.btnEnable.Text = "E&nable";
      this.btnEnable.UseVisualStyleBackColor = true;
      this.btnEnable.Click += new System.EventHandler(this.btnEnable_Click_1);
      // 
      // hpTabControl1
      // 
      this.hpTabControl1.Controls.Add(this.hpTabPage1);
      this.hpTabControl1.Location = new System.Drawing.Point(12, 8);
      this.hpTabControl1.Name = "hpTabControl1";
      this.hpTabControl1.SelectedIndex = 0;
      this.hpTabControl1.Size = new System.Drawing.Size(814, 390);
      this.hpTabControl1.TabIndex = 0;
      // 
      // hpTabPage1
      // 
      this.hpTabPage1.Controls.Add(this.btnInfo);
      this.hpTabPage1.Controls.Add(this.hpGroupBox1);
      this.hpTabPage1.Location = new System.Drawing.Point(4, 24);
      this.hpTabPage1.Name = "hpTabPage1";
      this.hpTabPage1.Padding = new System.Windows.Forms.Padding(3);
      this.hpTabPage1.Size = new System.Drawing.Size(806, 362);
      this.hpTabPage1.TabIndex = 0;
      this.hpTabPage1.Text = "Mobile IP";
      this.hpTabPage1.UseVisualStyleBackColor = true;
      // 
      // btnInfo
      //
      this.btnInfo.AutoSize = true;
      this.btnInfo.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
      this.btnInfo.Location = new System.Drawing.Point(12, 334);
      this.btnInfo.Name = "btnInfo";
      this.btnInfo.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
      this.btnInfo.Size = new System.Drawing.Size(179, 15);
      this.btnInfo.TabIndex = 8;
      this.btnInfo.Text = "Profile 0 Reserved for Activation";
      this.btnInfo.UseMnemonic = false;
      // 
      // btnSave
      // 
      this.btnSave.Enabled = false;
      this.btnSave.Location = new System.Drawing.Point(670, 406);
      this.btnSave.Name = "btnSave";
      this.btnSave.Size = new System.Drawing.Size(75, 25);
      this.btnSave.TabIndex = 2;
      this.btnSave.Text = "&OK";
      this.btnSave.UseVisualStyleBackColor = true;
      this.btnSave.Click += new System.EventHandler(this.btnSave_Click_1);
      // 
      // btnClose
      // 
      this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnClose.Location = new System.Drawing.Point(751, 406);
      this.btnClose.Name = "btnClose";
      this.btnClose.Size = new System.Drawing.Size(75, 25);
      this.btnClose.TabIndex = 3;
      this.btnClose.Text = "&Cancel";
      this.btnClose.UseVisualStyleBackColor = true;
      this.btnClose.Click += new System.EventHandler(this.btnClose_Click_1);
      // 
      // FormDT
      // 
      this.AcceptButton = this.btnClose;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnClose;
      this.ClientSize = new System.Drawing.Size(838, 440);
      this.Controls.Add(this.hpTabControl1);
      this.Controls.Add(this.btnSave);
      this.Controls.Add(this.btnClose);
      this.Name = "FormDT";
      this.Text = "##DATA";
      this.Load += new System.EventHandler(this.FormDT_Load_1);
      this.KeyUp += new KeyEventHandler(FormDT_KeyUp);
      this.hpGroupBox1.ResumeLayout(false);
      this.hpGroupBox1.PerformLayout();
      this.hpTabControl1.ResumeLayout(false);
      this.hpTabPage1.ResumeLayout(false);
      this.hpTabPage1.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion

    private IXVEVO.Controls.HPGroupBox hpGroupBox1;
    private IXVEVO.Controls.HPTabControl hpTabControl1;
    private IXVEVO.Controls.HPTabPage hpTabPage1;
    private IXVEVO.Controls.HPButton btnDisable;
    private IXVEVO.Controls.HPButton btnEdit;
    private IXVEVO.Controls.HPButton btnEnable;
    private IXVEVO.Controls.HPLabel btnInfo;
    private IXVEVO.Controls.HPButton btnClose;
    private IXVEVO.Controls.HPButton btnSave;
    private IXVEVO.Controls.HPLabel hpLabel1;
    private IXVEVO.Controls.HPDropDownList cmbActiveUser;
    private IXVEVO.Controls.HPListView lvProfiles;
    private System.Windows.Forms.ColumnHeader colProfile;
    private System.Windows.Forms.ColumnHeader colUserNAI;
    private System.Windows.Forms.ColumnHeader colHomeIPAddress;
    private System.Windows.Forms.ColumnHeader colPrimaryIPAddress;
    private System.Windows.Forms.ColumnHeader colSecondaryIPAddress;
    private System.Windows.Forms.ColumnHeader colAAASPI;
    private System.Windows.Forms.ColumnHeader colHASPI;
    private System.Windows.Forms.ColumnHeader colReverseTunnelling;
    private System.Windows.Forms.ColumnHeader colEnabled;

    private FormDTDetail detail = null;
    /// <summary>
    /// Active profile index as reported by the device at load; -1 until a response arrives, and
    /// ToggleFont indexes by it, so it must be set before any row is selected.
    /// </summary>
    private int m_intOriginallyActiveProfileIndex = -1;
    private int m_intCurrentllyActiveProfileIndex = -1;

    private string m_strMSL = string.Empty;
    /// <summary>
    /// Index of the "Enabled" column in lvProfiles, the ninth header added in InitializeComponent;
    /// it must track that column order, because DoUpdateLV and FormDT_LoadHelper read and write
    /// sub-items by this position.
    /// </summary>
    private readonly int intEnabledColumnIndex         = 8;
    /// <summary>
    /// Index of the "Reverse Tunneling" column, the eighth header; the same column-order rule
    /// applies as for intEnabledColumnIndex.
    /// </summary>
    private readonly int intReverseTunnelingColumnIndex = 7;

    /// <summary>
    /// Text written to the Yes/No columns; when reading, a cell counts as true if its upper-cased
    /// text contains this or m_strPositiveString2, so "Yes", "yes" and "True" all give true.
    /// </summary>
    private readonly string m_strPositiveString  = "Yes";
    private readonly string m_strNegativeString  = "No";
    private readonly string m_strPositiveString2 = "True";
  }
}
