namespace IXVEVO.Controls
{
  partial class HPNavigationButton1
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HPNavigationButton1));
      this.smlButtonText = new SMLabel();
      this.smpIcon = new SMPictureBox(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.smpIcon)).BeginInit();
      this.SuspendLayout();
      // 
      // smlButtonText
      // 
      this.smlButtonText.AutoEllipsis = true;
      this.smlButtonText.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
      this.smlButtonText.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.smlButtonText, "smlButtonText");
      this.smlButtonText.ForeColor = System.Drawing.Color.White;
      this.smlButtonText.Name = "smlButtonText";
      this.smlButtonText.ShadowColor = System.Drawing.Color.Transparent;
      this.smlButtonText.UseMnemonic = false;
      this.smlButtonText.MouseHover += new System.EventHandler(this.smlButtonText_MouseHover);
      // 
      // smpIcon
      // 
      this.smpIcon.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.smpIcon, "smpIcon");
      this.smpIcon.Name = "smpIcon";
      this.smpIcon.TabStop = false;
      this.smpIcon.MouseHover += new System.EventHandler(this.smpIcon_MouseHover);
      // 
      // HPNavigationButton1
      // 
      this.BackColor = System.Drawing.Color.Transparent;
      this.BackgroundImage = global::IXVEVO.Controls.Properties.Resources.leftnav1_static;
      this.Controls.Add(this.smlButtonText);
      this.Controls.Add(this.smpIcon);
      this.Name = "HPNavigationButton1";
      resources.ApplyResources(this, "$this");
      this.BackgroundImageChanged += new System.EventHandler(this.HPNavigationButton1_BackgroundImageChanged);
      ((System.ComponentModel.ISupportInitialize)(this.smpIcon)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private SMPictureBox smpIcon;
    private SMLabel smlButtonText;
  }
}
