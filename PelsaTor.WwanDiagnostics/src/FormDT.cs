/*
 * Runs a dialog that fetches a list of data profiles from a service, shows each one as a row in
 * lvProfiles, and lets the user enable, disable or edit a profile and choose which one is active
 * before saving. FormDT_LoadHelper sends a GET request through Utility.InteractWithService and
 * fills the list view from the response. It then builds one PPProfile per row in mDoc by parsing
 * that row's cells back into response fields. Edits go into a clone of mDoc shown in FormDTDetail,
 * and the clone replaces mDoc only when that dialog returns OK. The Enable and Disable buttons and
 * the active-user drop-down mark profiles as changed and turn on the OK button; btnSave_Click_1
 * checks the secrets of each changed profile and calls mDoc.Save only if all of them pass.
 */
using System.Windows.Forms;
using PelsaTor.Controls;
using System;
using System.Drawing;
using PelsaTor.Common;

using PelsaTor.Presentation;

namespace PelsaTor.WwanDiagnostics
{
  public partial class FormDT : IXVEVO.Controls.HPForm,
    IPPCommond
  {
    /// <summary>
    /// Back colour for the highlighted row, built from RGB 92, 158, 248.
    /// </summary>
    private Color colSimulated;
    /// <summary>
    /// Base font for the first cell of a row; the bold and regular fonts set on rows are derived
    /// from it.
    /// </summary>
    private Font fntDefault;
    /// <summary>
    /// Command type passed with the service call made by the load helper.
    /// </summary>
    private PoundPoundCommandType mType;
    /// <summary>
    /// Request sent on load; it carries the unlock code and the flag that records whether that code
    /// has been validated.
    /// </summary>
    private PoundPoundCommandRequestDATAProper mReqProp;
    /// <summary>
    /// Response from the GET request; it stays null until a load returns data, and until then
    /// Bind2Data does nothing.
    /// </summary>
    private PoundPoundCommandResponseDATAProper mRespProp;
    /// <summary>
    /// Holds one PPProfile per list row plus the previous and current active indices; an OK from
    /// the edit dialog replaces it as a whole.
    /// </summary>
    private PPDTDetailDoc mDoc;

    /// <summary>
    /// Stores the MSL string before InitializeComponent so that the request and the document built
    /// below carry it; no service call happens here, because the data is fetched in the Load
    /// handler.
    /// </summary>
    public FormDT(string strMSL)
    {
      m_strMSL = strMSL;
      InitializeComponent();
      // Keeps single selection and details view, since several handlers read only
      // SelectedIndices[0].
      this.lvProfiles.MultiSelect = false;
      this.lvProfiles.View        = View.Details;

      fntDefault = new Font("Arial", 11.0F);
      colSimulated = Color.FromArgb(92, 158, 248);

      mReqProp          = new PoundPoundCommandRequestDATAProper();
      mReqProp.unlockCode = m_strMSL;

      mType = PoundPoundCommandType.DATA_PROPER;

      mDoc = new PPDTDetailDoc(m_strMSL);
    }

    private void btnSave_Click(object sender, EventArgs e)
    {

    }
    private void btnClose_Click(object sender, EventArgs e)
    {

    }
    private void btnRestore_Click(object sender, EventArgs e)
    {

    }
    private void btnHelp_Click(object sender, EventArgs e)
    {

    }
    private void btnEdit_Click(object sender, EventArgs e)
    {

    }
    private void btnEnable_Click(object sender, EventArgs e)
    {

    }
    private void btnDisable_Click(object sender, EventArgs e)
    {

    }
    private void hpListView1_SelectedIndexChanged(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Copies one profile's response fields into the cells of the row with the same index, so the
    /// mDoc list and the list view rows must line up one to one. Column 0 runs the other way: its
    /// text is parsed into m_intProfileIndex, and text that is not a number is ignored. For
    /// example, after editing profile 2, cells 1 to 6 of row 2 receive the NAI, addresses and SPIs,
    /// cell 7 shows Yes or No from the tunnelling flag and cell 8 shows Yes or No from Enabled.
    /// </summary>
    private void DoUpdateLV(int index)
    {
      // Leaves the row unchanged when the profile has no response data.
      if (this.mDoc.ListOfProfiles[index].RespProfile == null)
        return; // No valid response profile available at all.

      // j stays fixed at index while k walks the row's sub-items, so a row with fewer than nine
      // cells updates only the cells it has.
      for (int j = index, k = 0; k < this.lvProfiles.Items[j].SubItems.Count; k++)
      {
        switch (k)
        {
          case 0:
            if (this.lvProfiles.Items[j].SubItems[k].Text != null &&
              this.lvProfiles.Items[j].SubItems[k].Text.Length > 0)
            {
              try
              {
                this.mDoc.ListOfProfiles[index].RespProfile.m_intProfileIndex =
                  Convert.ToInt32(
                  this.lvProfiles.Items[j].SubItems[k].Text);
              }
              catch
              {
              }
            }
            break;
          case 1:
            this.lvProfiles.Items[j].SubItems[k].Text = this.mDoc.ListOfProfiles[index].RespProfile.m_strUserNAI;
            break;
          case 2:
            this.lvProfiles.Items[j].SubItems[k].Text = this.mDoc.ListOfProfiles[index].RespProfile.m_strHomeAddress;
            break;
          case 3:
            this.lvProfiles.Items[j].SubItems[k].Text = this.mDoc.ListOfProfiles[index].RespProfile.m_strPrimaryHAAddress;
            break;
          case 4:
            this.lvProfiles.Items[j].SubItems[k].Text = this.mDoc.ListOfProfiles[index].RespProfile.m_strSecondaryHAAddress;
            break;
          case 5:
            this.lvProfiles.Items[j].SubItems[k].Text = this.mDoc.ListOfProfiles[index].RespProfile.m_strAAASPI;
            break;
          case 6:
            this.lvProfiles.Items[j].SubItems[k].Text = this.mDoc.ListOfProfiles[index].RespProfile.m_strHASPI;
            break;
          case 7:
            this.lvProfiles.Items[j].SubItems[this.intReverseTunnelingColumnIndex].Text = 
              this.mDoc.ListOfProfiles[index].RespProfile.mbReverseTunnelling ? this.m_strPositiveString : this.m_strNegativeString;
            break;
          case 8:
            this.lvProfiles.Items[j].SubItems[this.intEnabledColumnIndex].Text =
              this.mDoc.ListOfProfiles[index].Enabled ? this.m_strPositiveString : this.m_strNegativeString;
            break;
        }
      }
    }
    /// <summary>
    /// Opens the detail dialog on a clone of the document so that Cancel leaves mDoc untouched;
    /// only OK adopts the edited copy.
    /// </summary>
    private void btnEdit_Click_1(object sender, EventArgs e)
    {
      try
      {
        // Without a selected row there is nothing to edit.
        if (!(this.lvProfiles.SelectedIndices.Count > 0))
          return;

        PPDTDetailDoc tempDoc = this.mDoc.Clone();
        
        // The detail form receives the selected row index and works on tempDoc through the ref
        // parameter.
        this.detail = new FormDTDetail(this.lvProfiles.SelectedIndices[0], m_strMSL, ref tempDoc);
        switch (detail.ShowDialog())
        {
          case DialogResult.OK:
            // The clone is adopted before DoUpdateLV so that the row shows the edited values.
            this.mDoc = tempDoc;
            this.DoUpdateLV(this.lvProfiles.SelectedIndices[0]);

            // The change flag on the adopted document turns on OK.
            if (this.mDoc.BHasChanged)
            {
              SMTraceUtility.Trace(PelsaTor.Controls.TraceLevel.Debug, "Turn on Save button because of change flag.");
              this.btnSave.Enabled = true;
            }

            if (!this.mDoc.IsEqual(tempDoc))
            {
              SMTraceUtility.Trace(PelsaTor.Controls.TraceLevel.Debug, "Turn on Save button because of de facto change(s).");
              this.btnSave.Enabled = true;
            }

            this.Show();
            // Marks the edited row as selected again after the dialog closes.
            this.lvProfiles.Items[this.lvProfiles.SelectedIndices[0]].Selected = true;
            break;
          case DialogResult.Cancel:
            break;
        }
        // The detail form is disposed after either result; an exception anywhere above is only
        // traced.
        if (this.detail != null && !this.detail.IsDisposed)
          this.detail.Dispose();
      }
      catch (Exception objEx)
      {
        SMTraceUtility.Trace(PelsaTor.Controls.TraceLevel.Error, objEx);
      }
    }

    private void ToggleButtonRestore()
    {
    }
    /// <summary>
    /// Sets the first cell of the row at m_intOriginallyActiveProfileIndex to bold when that
    /// profile is enabled and to regular otherwise.
    /// </summary>
    private void ToggleFont(int intIndex)
    {
      if (this.mDoc.ListOfProfiles[this.m_intOriginallyActiveProfileIndex].Enabled)
        this.lvProfiles.Items[this.m_intOriginallyActiveProfileIndex].SubItems[0].Font = new Font(this.fntDefault, System.Drawing.FontStyle.Bold);
      else
        this.lvProfiles.Items[this.m_intOriginallyActiveProfileIndex].SubItems[0].Font = new Font(this.fntDefault, System.Drawing.FontStyle.Regular);
    }
    /// <summary>
    /// Enables the selected profile in mDoc, marks it changed, writes Yes into its Enabled cell and
    /// flips the button pair so that only Disable stays usable; OK is turned on because there is
    /// now a change to save.
    /// </summary>
    private void btnEnable_Click_1(object sender, EventArgs e)
    {
      if (this.lvProfiles.SelectedIndices == null ||
          this.lvProfiles.SelectedIndices.Count <= 0)
        return;

      this.btnEnable.Enabled = false;
      this.btnDisable.Enabled = true;
      this.btnSave.Enabled = true;

      int intIndex = this.lvProfiles.SelectedIndices[0];

      this.mDoc.ListOfProfiles[intIndex].Enabled = true;
      this.mDoc.ListOfProfiles[intIndex].BHasChanged = true;

      this.lvProfiles.SelectedItems[0].SubItems[this.intEnabledColumnIndex].Text
        = this.m_strPositiveString;
      this.ToggleFont(intIndex);
      this.ToggleButtonRestore();
    }
    /// <summary>
    /// Mirror of the enable handler: clears Enabled, marks the profile changed, shows No in column
    /// 8 and leaves only Enable usable.
    /// </summary>
    private void btnDisable_Click_1(object sender, EventArgs e)
    {
      if (this.lvProfiles.SelectedIndices == null ||
          this.lvProfiles.SelectedIndices.Count <= 0)
        return;

      this.btnEnable.Enabled = true;
      this.btnDisable.Enabled = false;
      this.btnSave.Enabled = true;

      int intIndex = this.lvProfiles.SelectedIndices[0];

      this.mDoc.ListOfProfiles[intIndex].Enabled = false;
      this.mDoc.ListOfProfiles[intIndex].BHasChanged = true;

      this.lvProfiles.SelectedItems[0].SubItems[this.intEnabledColumnIndex].Text
        = this.m_strNegativeString;
      this.ToggleFont(intIndex);
      this.ToggleButtonRestore();
    }
    /// <summary>
    /// Accepts any string that is not null or empty; the save handler checks the length on its own.
    /// </summary>
    private bool IsValidSecret(string strSecret)
    {
      if (strSecret == null || strSecret.Length <= 0)
        return false;

      return true;
    }
    /// <summary>
    /// Validates, saves and then closes the form. DialogResult is set to OK first and OK is
    /// disabled while validation runs; each failure re-enables OK and returns before Save or Close,
    /// so the form stays open for correction.
    /// </summary>
    private void btnSave_Click_1(object sender, EventArgs e)
    {
      SMTraceUtility.Info(PelsaTor.Controls.TraceLevel.Debug, "To save changes for ##data.");
      this.DialogResult = DialogResult.OK;
      this.btnSave.Enabled = false;

      string strSecretSharingInvalidMsg = "You may want to contact Contoso Wireless to get to know the original value for this field.";
      
      // A profile marked to become active that was not the active one at load must be sent as
      // well, so it is flagged as changed even if none of its fields were edited.
      for (int idx = 0; idx < this.mDoc.ListOfProfiles.Count; idx++)
      { 
        if (idx != this.mDoc.PrevActiveProfileIndex &&
          this.mDoc.ListOfProfiles[idx].ReqProfile.mbToMakeProfileActive)
        { 
          this.mDoc.ListOfProfiles[idx].BHasChanged = true;
        }
      }

      if (this.mDoc.BHasChanged)
      {
        // Counts every profile, changed or not, so the number in each message is the row position.
        int intProfileIndex = 0;
        foreach (PPProfile profile in this.mDoc.ListOfProfiles)
        {
          if (profile.BHasChanged)
          {
            // The AAA secret must be non-empty and exactly six characters long. For example, a
            // four-character secret fails the length check below and an empty one fails
            // IsValidSecret; each case shows a warning that names the profile.
            bool bIsValidToken = IsValidSecret(profile.ReqProfile.m_strAAASharedSecret);

            if (bIsValidToken)
            {
              if (profile.ReqProfile.m_strAAASharedSecret != null &&
                  profile.ReqProfile.m_strAAASharedSecret.Length != 6)
              {
                MessageBox.Show("The AAA Secret field in profile " +
                  intProfileIndex + " is not valid, please edit the profile to supply valid value for this field. " +
                  strSecretSharingInvalidMsg,
                  "Unable to save changes", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                this.btnSave.Enabled = true;
                return;
              }
            }
            else
            {
              MessageBox.Show("The AAA Secret field in profile " +
                intProfileIndex + " is not valid, please edit the profile to supply valid value for this field. Valid value is 6 character long. " +
                strSecretSharingInvalidMsg,
                "Unable to save changes", MessageBoxButtons.OK, MessageBoxIcon.Warning);

              this.btnSave.Enabled = true;
              return;
            }

            // The HA secret only has to be non-empty.
            if (!IsValidSecret(profile.ReqProfile.m_strHASecret))
            {
              MessageBox.Show("The HA Secret field in profile " +
                intProfileIndex + " is not valid, please edit the profile to supply valid value for this field. " + 
                strSecretSharingInvalidMsg,
                "Unable to save changes", MessageBoxButtons.OK, MessageBoxIcon.Warning);

              this.btnSave.Enabled = true;
              return;
            }
          }
          intProfileIndex++;
        }
        // Save runs only after every changed profile has passed its checks.
        this.mDoc.Save();
      }

      // Also reached when nothing changed; Close then ends the dialog with the OK result set
      // above.
      this.Close();
      SMTraceUtility.Info(PelsaTor.Controls.TraceLevel.Debug, "Save changes for ##data done.");
    }
    /// <summary>
    /// Discards edits in mDoc, closes and disposes any detail form still held, then closes and
    /// disposes this form; any exception is swallowed, so the remaining steps of the close are
    /// skipped without a message.
    /// </summary>
    private void btnClose_ClickHelper()
    {
      try
      {
        if (this.mDoc != null)
          this.mDoc.Clear(); // Discard any changes user might have made.

        if (this.detail != null)
        {
          this.detail.Close();
          this.detail.Dispose();
        }
        this.Close();
        this.Dispose();
      }
      catch
      {
      }
    }
    /// <summary>
    /// Sets Cancel before the helper so that callers of ShowDialog see a cancelled result.
    /// </summary>
    private void btnClose_Click_1(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      btnClose_ClickHelper();
    }
    /// <summary>
    /// Clears the document and runs the load helper again, which issues a fresh GET and adds new
    /// PPProfile entries to the cleared document.
    /// </summary>
    private void btnRestore_Click_1(object sender, EventArgs e)
    {
      this.mDoc.Clear();
      FormDT_LoadHelper();

      this.ToggleButtonRestore();
    }
    private void btnHelp_Click_1(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// When nothing is selected, the loop paints the first item in the highlight colour. Otherwise
    /// it highlights only the selected row, sets the Enable and Disable pair to match that
    /// profile's state and makes Edit available. Moving from one row to another can raise the event
    /// twice, once for the deselection and once for the new selection.
    /// </summary>
    private void lvProfiles_SelectedIndexChangedHelper()
    {
      if (this.lvProfiles.SelectedIndices == null ||
    this.lvProfiles.SelectedIndices.Count <= 0)
      {
        for (int j = 0; j < this.lvProfiles.Items.Count; j++)
          this.lvProfiles.Items[0].BackColor = colSimulated;
      }
      else
      {
        int intIndex = this.lvProfiles.SelectedIndices[0];

        this.SelectTheDesignatedRow(intIndex);

        this.ToggleEnableButton(true);
        this.ToggleFont(intIndex);

        this.btnEdit.Enabled = true;
      }
    }
    /// <summary>
    /// Gives the row at intIdx the highlight colour and gives every other row white with a regular
    /// first-cell font; an index outside the list leaves every row white.
    /// </summary>
    private void SelectTheDesignatedRow(int intIdx)
    {
      for (int j = 0; j < this.lvProfiles.Items.Count; j++)
      {
        if (j == intIdx)
        {
          this.lvProfiles.Items[j].BackColor = colSimulated;
          ToggleFont(j);
        }
        else
        {
          this.lvProfiles.Items[j].BackColor = Color.White;
          this.lvProfiles.Items[j].SubItems[0].Font = new Font(this.fntDefault, System.Drawing.FontStyle.Regular);
        }
      }
    }

    private void lvProfiles_SelectedIndexChanged(object sender, EventArgs e)
    {
      lvProfiles_SelectedIndexChangedHelper();
    }

    /// <summary>
    /// Drop-down position i stands for list row i, because SetupActiveUserDropDownList adds one
    /// entry per row in order. Choosing a disabled profile is refused with a warning, and the
    /// drop-down goes back to mDoc.CurrActiveProfileIndex; that assignment raises this handler
    /// again, and the second pass goes through when that profile is enabled.
    /// </summary>
    private void cmbActiveUser_SelectedIndexChanged(object sender, EventArgs e)
    {
      int intSelectedIndex = this.cmbActiveUser.SelectedIndex;

      // Ignores the -1 of an empty selection and any entry beyond the last list row.
      if (intSelectedIndex < 0 || intSelectedIndex > this.lvProfiles.Items.Count - 1)
        return;

      if (this.mDoc.ListOfProfiles[intSelectedIndex] != null && !this.mDoc.ListOfProfiles[intSelectedIndex].Enabled)
      {
        MessageBox.Show(
          "The selected profile is disabled, please press the Enable button to enable it before choosing it as an active profile.",
          "Invalid active profile selection",
          MessageBoxButtons.OK, MessageBoxIcon.Warning);

        // Revert to last chosen active profile.
        this.cmbActiveUser.SelectedIndex = this.mDoc.CurrActiveProfileIndex;

        // Highlight the current Active profile in listview.
        this.lvProfiles.Items[this.cmbActiveUser.SelectedIndex].Selected = true;
        return;
      }
      // Selecting the row moves the list highlight, and the index read back becomes the current
      // active index.
      this.lvProfiles.Items[intSelectedIndex].Selected = true;
      int intSelectedRowIndex = this.lvProfiles.SelectedIndices[0];
      this.mDoc.CurrActiveProfileIndex = intSelectedRowIndex;

      // Rebuilds each profile's request from its response data: only the chosen row is flagged to
      // become active, every other row has the flag cleared, and each request is set to SET with
      // the unlock code. For example, choosing entry 2 of 4 sets the flag on profile 2 alone and
      // copies the NAI, secrets, SPIs, addresses and tunnelling flag into all four requests.
      for (int j = 0; j < this.lvProfiles.Items.Count; j++)
      {
        if (j == intSelectedRowIndex)
        {
          this.mDoc.ListOfProfiles[j].ReqProfile.mbToMakeProfileActive = true;
        }
        else
        {
          this.mDoc.ListOfProfiles[j].ReqProfile.mbToMakeProfileActive = false;
        }
        this.mDoc.ListOfProfiles[j].ReqProfile.m_strUserNAI             = this.mDoc.ListOfProfiles[j].RespProfile.m_strUserNAI;
        this.mDoc.ListOfProfiles[j].ReqProfile.actionType               = PoundPoundCommandActionType.SET;
        this.mDoc.ListOfProfiles[j].ReqProfile.unlockCode               = this.m_strMSL;
        this.mDoc.ListOfProfiles[j].ReqProfile.m_strAAASharedSecret     = this.mDoc.ListOfProfiles[j].RespProfile.m_strAAASharedSecret;
        this.mDoc.ListOfProfiles[j].ReqProfile.m_strHASPI               = this.mDoc.ListOfProfiles[j].RespProfile.m_strHASPI;
        this.mDoc.ListOfProfiles[j].ReqProfile.m_strAAASPI              = this.mDoc.ListOfProfiles[j].RespProfile.m_strAAASPI;
        this.mDoc.ListOfProfiles[j].ReqProfile.m_strHomeAddress         = this.mDoc.ListOfProfiles[j].RespProfile.m_strHomeAddress;
        this.mDoc.ListOfProfiles[j].ReqProfile.m_strPrimaryHAAddress    = this.mDoc.ListOfProfiles[j].RespProfile.m_strPrimaryHAAddress;
        this.mDoc.ListOfProfiles[j].ReqProfile.m_strSecondaryHAAddress  = this.mDoc.ListOfProfiles[j].RespProfile.m_strSecondaryHAAddress;
        this.mDoc.ListOfProfiles[j].ReqProfile.m_strHASecret            = this.mDoc.ListOfProfiles[j].RespProfile.m_strHASecret;
        this.mDoc.ListOfProfiles[j].ReqProfile.mbReverseTunnelling      = this.mDoc.ListOfProfiles[j].RespProfile.mbReverseTunnelling;
      }

      this.btnSave.Enabled = true;
    }

    /// <summary>
    /// Returns at once when the request is already marked validated. Otherwise it runs
    /// Utility.CheckMSLRoutineDefault, keeps its result as the validated flag and replaces the
    /// unlock code with the string that routine returns.
    /// </summary>
    public bool HasPassedMSLValidating()
    {
      if (this.mReqProp.bcodeValidated)
        return true;

      string strMSL = string.Empty;

      this.mReqProp.bcodeValidated = Utility.CheckMSLRoutineDefault(
        out strMSL);

      this.mReqProp.unlockCode = strMSL;

      return this.mReqProp.bcodeValidated;
    }
    /// <summary>
    /// Fills lvProfiles from the response's profile list through Utility.SetupMultiRowListView and
    /// passes bIsInitial through unchanged; before a response exists it does nothing.
    /// </summary>
    public void Bind2Data(bool bIsInitial)
    {
      if (this.mRespProp == null)
        return;

      Utility.SetupMultiRowListView(ref this.lvProfiles,
        this.mRespProp.m_strListOfProfiles, 
        bIsInitial);
    }

    /// <summary>
    /// true makes Enable usable and Disable unusable, and false does the reverse, so exactly one
    /// button of the pair can be pressed.
    /// </summary>
    private void ToggleEnableButtonHelper(bool bEnabled)
    {
      if (bEnabled)
      {
        this.btnEnable.Enabled  = true;
        this.btnDisable.Enabled = false;
      }
      else
      {
        this.btnEnable.Enabled  = false;
        this.btnDisable.Enabled = true;
      }
    }
    /// <summary>
    /// Sets the buttons from the data: an empty list turns Edit and Disable off; otherwise an
    /// enabled selected profile gets only Disable and a disabled one gets only Enable. When there
    /// are rows but no selection, the buttons keep their state.
    /// </summary>
    private void ToggleEnableButton(bool bEnabled)
    {
        if (!(this.lvProfiles.Items.Count > 0))
        {
          this.btnEdit.Enabled = false;
          this.btnDisable.Enabled = false;
        }
        else if (this.lvProfiles.SelectedIndices != null &&
            this.lvProfiles.SelectedIndices.Count > 0)
        {
          if (this.mDoc.ListOfProfiles[this.lvProfiles.SelectedIndices[0]].Enabled)
            ToggleEnableButtonHelper(false);
          else
            ToggleEnableButtonHelper(true);
        }
    }
    /// <summary>
    /// Detaching the handler while the items are rebuilt and the first index is set keeps that
    /// programmatic selection from running the active-profile logic and turning on OK.
    /// </summary>
    private void SetupActiveUserDropDownList()
    {
      // The 'cmbActiveUser' should be synchronized to current 'Active User' listed in the 'lvProfiles' tile.
      this.cmbActiveUser.SelectedIndexChanged -= new EventHandler(cmbActiveUser_SelectedIndexChanged);

      this.cmbActiveUser.Items.Clear();
      foreach (ListViewItem item in this.lvProfiles.Items)
      {
        if (item.SubItems.Count > 0 && item.SubItems[0] != null)
          this.cmbActiveUser.Items.Add(item.SubItems[0].Text);
      }
      // Selects the active profile reported at load when the drop-down has that many entries; with
      // -1 the condition holds for any count and no entry is selected.
      if (this.cmbActiveUser.Items.Count > this.m_intOriginallyActiveProfileIndex)
        this.cmbActiveUser.SelectedIndex = this.m_intOriginallyActiveProfileIndex;

      this.cmbActiveUser.SelectedIndexChanged += new EventHandler(cmbActiveUser_SelectedIndexChanged);
    }
    /// <summary>
    /// Fetches the profiles and binds them to the form. The request and an empty slot go into
    /// obArray, and InteractWithService places the response in slot 1; a null response ends the
    /// load with an empty list. The list view is filled first, and mDoc is then built from the rows
    /// rather than straight from the response, so the document holds what the cells show. Any
    /// exception is traced, and the form keeps whatever was built up to that point.
    /// </summary>
    private void FormDT_LoadHelper()
    {
      try
      {
        this.mReqProp.actionType = PoundPoundCommandActionType.GET;

        object[] obArray = new object[2];
        obArray[0] = this.mReqProp;

        Utility.InteractWithService(mType, ref obArray);

        if (obArray[1] == null)
          return;

        this.mRespProp = (PoundPoundCommandResponseDATAProper)obArray[1];

        // The original and current active indices both start at the index the response reports.
        this.m_intOriginallyActiveProfileIndex = this.mRespProp.m_intActiveProfileIndex;
        this.m_intCurrentllyActiveProfileIndex = this.mRespProp.m_intActiveProfileIndex;

        Bind2Data(true);

        PPProfile profile = null;
        for (int i = 0; i < this.lvProfiles.Items.Count; i++)
        {
          // One PPProfile is created per row, so position i matches in both the list view and
          // mDoc.
          profile = new PPProfile(m_strMSL, i);

          if (profile.ReqProfile == null)
            profile.ReqProfile = new PoundPoundCommandRequestDATAProfile();

          if (profile.RespProfile == null)
            profile.RespProfile = new PoundPoundCommandResponseDATAProfile();

          profile.Index = i;
          for (int j = 0; j < this.lvProfiles.Items[i].SubItems.Count; j++)
          {
            switch (j)
            {
              // The profile number shown in column 0 is parsed; text that is not a number leaves
              // the default value.
              case 0:
                if (this.lvProfiles.Items[i].SubItems[j].Text != null &&
                  this.lvProfiles.Items[i].SubItems[j].Text.Length > 0)
                {
                  try
                  {
                    profile.RespProfile.m_intProfileIndex =
                      Convert.ToInt32(
                      this.lvProfiles.Items[i].SubItems[j].Text);
                  }
                  catch
                  {
                  }
                }
                break;
              case 1:
                profile.RespProfile.m_strUserNAI = this.lvProfiles.Items[i].SubItems[j].Text;
                break;
              case 2:
                profile.RespProfile.m_strHomeAddress = this.lvProfiles.Items[i].SubItems[j].Text;
                break;
              case 3:
                profile.RespProfile.m_strPrimaryHAAddress = this.lvProfiles.Items[i].SubItems[j].Text;
                break;
              case 4:
                profile.RespProfile.m_strSecondaryHAAddress = this.lvProfiles.Items[i].SubItems[j].Text;
                break;
              case 5:
                profile.RespProfile.m_strAAASPI = this.lvProfiles.Items[i].SubItems[j].Text;
                break;
              case 6:
                profile.RespProfile.m_strHASPI = this.lvProfiles.Items[i].SubItems[j].Text;
                break;
              case 7:
                // Column 7 counts as true when it contains Yes or True in any case, such as YES or
                // true; any other non-empty text counts as false, and empty text leaves the
                // default.
                if (this.lvProfiles.Items[i].SubItems[this.intReverseTunnelingColumnIndex] != null &&
                  this.lvProfiles.Items[i].SubItems[this.intReverseTunnelingColumnIndex].Text != null &&
                  this.lvProfiles.Items[i].SubItems[this.intReverseTunnelingColumnIndex].Text.Length > 0)
                {
                  if (this.lvProfiles.Items[i].SubItems[this.intReverseTunnelingColumnIndex].Text.ToUpper().IndexOf(this.m_strPositiveString.ToUpper()) >= 0)
                    profile.RespProfile.mbReverseTunnelling = true;
                  else if (this.lvProfiles.Items[i].SubItems[this.intReverseTunnelingColumnIndex].Text.ToUpper().IndexOf(this.m_strPositiveString2.ToUpper()) >= 0)
                    profile.RespProfile.mbReverseTunnelling = true;
                  else
                    profile.RespProfile.mbReverseTunnelling = false;
                }
                break;
              case 8:
                // The profile that was active at load is treated as enabled and flagged to stay
                // active, whatever its Enabled cell says; other rows are enabled only when that
                // cell contains Yes or True.
                if (this.m_intOriginallyActiveProfileIndex == i)
                {
                  profile.Active = true;
                  profile.Enabled = true;
                  profile.ReqProfile.mbToMakeProfileActive = true;
                }
                else
                {
                  if (this.lvProfiles.Items[i].SubItems[this.intEnabledColumnIndex] != null &&
                    this.lvProfiles.Items[i].SubItems[this.intEnabledColumnIndex].Text != null &&
                    this.lvProfiles.Items[i].SubItems[this.intEnabledColumnIndex].Text.Length > 0)
                  {
                    if (this.lvProfiles.Items[i].SubItems[this.intEnabledColumnIndex].Text.ToUpper().IndexOf(this.m_strPositiveString.ToUpper()) >= 0)
                      profile.Enabled = true;
                    else if (this.lvProfiles.Items[i].SubItems[this.intEnabledColumnIndex].Text.ToUpper().IndexOf(this.m_strPositiveString2.ToUpper()) >= 0)
                      profile.Enabled = true;
                  }
                }
                // The response copy of the enabled state is set to match the decision just made.
                profile.RespProfile.mbProfileEnabled = profile.Enabled;
                break;
            }
          }
          this.mDoc.ListOfProfiles.Add(profile);
        }
        // The drop-down is built only after all rows exist, with one entry per row in order.
        SetupActiveUserDropDownList();

        // Selecting the active row raises the selection handler, which highlights that row and
        // sets the Enable and Disable pair.
        if (this.lvProfiles.Items.Count > 0 && this.m_intOriginallyActiveProfileIndex < this.lvProfiles.Items.Count)
          this.lvProfiles.Items[this.m_intOriginallyActiveProfileIndex].Selected = true;

        ToggleEnableButton(true);

        // With no profiles there is nothing to save.
        if (!(this.lvProfiles.Items.Count > 0))
        {
          this.btnSave.Enabled = false;
        }

        // Both indices come from the drop-down position, which is -1 when no entry was selected.
        mDoc.CurrActiveProfileIndex = mDoc.PrevActiveProfileIndex = this.cmbActiveUser.SelectedIndex;
      }
      catch (Exception objEx)
      {
        SMTraceUtility.Trace(PelsaTor.Controls.TraceLevel.Error, objEx);
      }
    }
    /// <summary>
    /// OK is turned off after each load so that the dialog opens with nothing to save.
    /// </summary>
    private void FormDT_Load_1(object sender, EventArgs e)
    {
      FormDT_LoadHelper();
      this.ToggleButtonRestore();

      this.btnSave.Enabled = false;
    }

    /// <summary>
    /// Releasing Enter or Escape runs the same discard-and-close path as Cancel, but without
    /// setting DialogResult.
    /// </summary>
    private void FormDT_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return ||
        e.KeyCode == Keys.Escape)
      {
        btnClose_ClickHelper();
      }
    }
  }
}
