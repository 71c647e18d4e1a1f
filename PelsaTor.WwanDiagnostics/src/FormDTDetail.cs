/*
 * Edits one Mobile IP profile of a PPDTDetailDoc. The constructor takes the profile at the given
 * list position and builds the controls. It reads the profile once from the device with a GET
 * request carrying the unlock code, then fills the fields from RespProfile. Plain fields are
 * overwritten from the device only while the profile has no local changes, so earlier edits
 * survive. The secrets and the HA secret flag are overwritten on every successful read. OK copies
 * the fields into RespProfile and then into ReqProfile as a SET request, marks the profile changed
 * and sends nothing itself. Cancel leaves the profile untouched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using IXVEVO.Controls;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.WwanDiagnostics
{
    /// <summary>
    /// Edits one Mobile IP user profile of the ##DATA document. It reads the profile (with its
    /// secrets) from the device the first time, and on OK writes the values into the profile's
    /// request and response and marks it changed; FormDT saves it.
    /// </summary>
    public class FormDTDetail : HPForm
    {
        /// <summary>
        /// Used for the lookup and the window title. Device requests use mProfile.Index instead.
        /// </summary>
        private readonly int m_intIndex;
        private readonly string m_strMSL;
        private readonly PPProfile mProfile;
        private HPTextBox[] tbFields;
        private HPCheckbox cbReverseTunnelling;
        private HPCheckbox cbAAASecret;
        private HPCheckbox cbHASecret;
        private HPPasswordTextBox tbAAASecret;
        private HPPasswordTextBox tbHASecret;
        private ErrorProvider errorProvider;
        private HPButton btnOK;
        private HPButton btnCancel;

        /// <summary>
        /// Labels in the order of tbFields. ShowProfile and btnOK_Click address the boxes by
        /// positions 0 to 5, so a change of order must be made in all three places.
        /// </summary>
        private static readonly string[] gsFieldNames =
            { "User NAI:", "Home IP Address:", "Primary HA Address:", "Secondary HA Address:", "AAA SPI:", "HA SPI:" };

        /// <summary>
        /// intIndex must be a valid position in doc.ListOfProfiles.
        /// </summary>
        public FormDTDetail(int intIndex, string strMSL, ref PPDTDetailDoc doc)
        {
            m_intIndex = intIndex;
            m_strMSL = strMSL;
            mProfile = doc.ListOfProfiles[intIndex];
            // Must run before ShowProfile, which writes into tbFields and the check boxes created
            // here.
            InitializeComponent();
            Text = "Profile " + intIndex;
            LoadProfile();
            ShowProfile(mProfile.RespProfile);
        }

        // Reads the profile from the device once; the list of ##DATA carries no secrets.
        private void LoadProfile()
        {
            // After a successful read, later openings skip the device. A failed read leaves the
            // flag false, so the next opening tries again.
            if (mProfile.BHasSecretFieldsLoaded)
                return;
            PoundPoundCommandRequestDATAProfile req = new PoundPoundCommandRequestDATAProfile();
            req.actionType = PoundPoundCommandActionType.GET;
            req.unlockCode = m_strMSL;
            req.m_intProfileIndex = mProfile.Index;
            // Slot 0 carries the request, and the response is read back from slot 1 after
            // InteractWithService returns.
            object[] objs = new object[2];
            objs[0] = req;
            Utility.InteractWithService(PoundPoundCommandType.PN_InteractDATAProf, ref objs);
            PoundPoundCommandResponseDATAProfile resp = objs[1] as PoundPoundCommandResponseDATAProfile;
            // On failure the form shows whatever RespProfile already held, with no secrets loaded.
            if (resp == null || resp.processStatus != CommandStatus.OK)
            {
                SMTraceUtility.Info(SMTraceLevel.Warning, "Profile " + mProfile.Index + " could not be read.");
                return;
            }
            mProfile.RespProfile.m_strAAASharedSecret = resp.m_strAAASharedSecret;
            mProfile.RespProfile.m_strHASecret = resp.m_strHASecret;
            mProfile.RespProfile.mbHASecretEnabled = resp.mbHASecretEnabled;
            // Keeps values the user entered on an earlier OK, while the secrets above are always
            // taken from the device.
            if (!mProfile.BHasChanged)
            {
                mProfile.RespProfile.m_strUserNAI = resp.m_strUserNAI;
                mProfile.RespProfile.m_strHomeAddress = resp.m_strHomeAddress;
                mProfile.RespProfile.m_strPrimaryHAAddress = resp.m_strPrimaryHAAddress;
                mProfile.RespProfile.m_strSecondaryHAAddress = resp.m_strSecondaryHAAddress;
                mProfile.RespProfile.m_strAAASPI = resp.m_strAAASPI;
                mProfile.RespProfile.m_strHASPI = resp.m_strHASPI;
                mProfile.RespProfile.mbReverseTunnelling = resp.mbReverseTunnelling;
            }
            mProfile.BHasLoaded = mProfile.BHasSecretFieldsLoaded = true;
        }

        private void ShowProfile(PoundPoundCommandResponseDATAProfile resp)
        {
            string[] values = { resp.m_strUserNAI, resp.m_strHomeAddress, resp.m_strPrimaryHAAddress,
                resp.m_strSecondaryHAAddress, resp.m_strAAASPI, resp.m_strHASPI };
            for (int i = 0; i < values.Length; i++)
                tbFields[i].Text = values[i] ?? string.Empty;
            cbReverseTunnelling.Checked = resp.mbReverseTunnelling;
        }

        private void cbSecret_CheckedChanged(object sender, EventArgs e)
        {
            tbAAASecret.Enabled = cbAAASecret.Checked;
            tbHASecret.Enabled = cbHASecret.Checked;
            // Drops any earlier error mark once the user changes which secrets are to be set.
            errorProvider.Clear();
        }

        /// <summary>
        /// A checked secret must be given; an unchecked one keeps the value read from the device.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            errorProvider.Clear();
            // The AAA secret is checked first, and only one error is marked at a time.
            if (cbAAASecret.Checked && tbAAASecret.Text.Length == 0)
            {
                errorProvider.SetError(tbAAASecret, SR.GetString("UCM_PPC_DTDetail_AAASharedSecretErrMsg"));
                return;
            }
            if (cbHASecret.Checked && tbHASecret.Text.Length == 0)
            {
                errorProvider.SetError(tbHASecret, SR.GetString("UCM_PPC_DTDetail_HASecretErrMsg"));
                return;
            }
            PoundPoundCommandResponseDATAProfile resp = mProfile.RespProfile;
            // Plain fields are trimmed. The secrets are copied as typed.
            resp.m_strUserNAI = tbFields[0].Text.Trim();
            resp.m_strHomeAddress = tbFields[1].Text.Trim();
            resp.m_strPrimaryHAAddress = tbFields[2].Text.Trim();
            resp.m_strSecondaryHAAddress = tbFields[3].Text.Trim();
            resp.m_strAAASPI = tbFields[4].Text.Trim();
            resp.m_strHASPI = tbFields[5].Text.Trim();
            resp.mbReverseTunnelling = cbReverseTunnelling.Checked;
            // An unchecked secret keeps the value read from the device, and that value is still
            // copied into the request below.
            if (cbAAASecret.Checked)
                resp.m_strAAASharedSecret = tbAAASecret.Text;
            if (cbHASecret.Checked)
                resp.m_strHASecret = tbHASecret.Text;

            // Reuses the profile's own request object and overwrites its fields on every OK.
            PoundPoundCommandRequestDATAProfile req = mProfile.ReqProfile;
            req.actionType = PoundPoundCommandActionType.SET;
            req.unlockCode = m_strMSL;
            req.m_intProfileIndex = mProfile.Index;
            req.m_strUserNAI = resp.m_strUserNAI;
            req.m_strHomeAddress = resp.m_strHomeAddress;
            req.m_strPrimaryHAAddress = resp.m_strPrimaryHAAddress;
            req.m_strSecondaryHAAddress = resp.m_strSecondaryHAAddress;
            req.m_strAAASPI = resp.m_strAAASPI;
            req.m_strHASPI = resp.m_strHASPI;
            req.mbReverseTunnelling = resp.mbReverseTunnelling;
            req.m_strAAASharedSecret = resp.m_strAAASharedSecret;
            req.m_strHASecret = resp.m_strHASecret;
            // Besides marking the profile for saving, this flag makes a later LoadProfile keep
            // these plain fields.
            mProfile.BHasChanged = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.errorProvider = new ErrorProvider();
            this.tbFields = new HPTextBox[gsFieldNames.Length];
            this.SuspendLayout();
            int y = 12;
            for (int i = 0; i < gsFieldNames.Length; i++, y += 28)
            {
                HPLabel lbl = new HPLabel();
                lbl.Text = gsFieldNames[i];
                lbl.Location = new Point(12, y + 3);
                lbl.Size = new Size(140, 20);
                this.tbFields[i] = new HPTextBox();
                this.tbFields[i].Name = "tbField" + i;
                this.tbFields[i].Location = new Point(156, y);
                this.tbFields[i].Size = new Size(200, 21);
                this.Controls.Add(lbl);
                this.Controls.Add(this.tbFields[i]);
            }
            this.cbReverseTunnelling = new HPCheckbox();
            this.cbReverseTunnelling.Text = "Reverse Tunneling";
            this.cbReverseTunnelling.Location = new Point(12, y);
            this.cbReverseTunnelling.Size = new Size(200, 22);
            y += 28;
            this.cbAAASecret = new HPCheckbox();
            this.cbAAASecret.Text = "AAA Shared Secret:";
            this.cbAAASecret.Location = new Point(12, y);
            this.cbAAASecret.Size = new Size(140, 22);
            this.tbAAASecret = new HPPasswordTextBox();
            this.tbAAASecret.Location = new Point(156, y);
            this.tbAAASecret.Size = new Size(200, 21);
            this.tbAAASecret.Enabled = false;
            y += 28;
            this.cbHASecret = new HPCheckbox();
            this.cbHASecret.Text = "HA Secret:";
            this.cbHASecret.Location = new Point(12, y);
            this.cbHASecret.Size = new Size(140, 22);
            this.tbHASecret = new HPPasswordTextBox();
            this.tbHASecret.Location = new Point(156, y);
            this.tbHASecret.Size = new Size(200, 21);
            this.tbHASecret.Enabled = false;
            this.cbAAASecret.CheckedChanged += new EventHandler(this.cbSecret_CheckedChanged);
            this.cbHASecret.CheckedChanged += new EventHandler(this.cbSecret_CheckedChanged);
            y += 36;
            this.btnOK = new HPButton();
            this.btnOK.Text = "&OK";
            this.btnOK.Location = new Point(210, y);
            this.btnOK.Size = new Size(70, 25);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel = new HPButton();
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(286, y);
            this.btnCancel.Size = new Size(70, 25);
            this.Controls.Add(this.cbReverseTunnelling);
            this.Controls.Add(this.cbAAASecret);
            this.Controls.Add(this.tbAAASecret);
            this.Controls.Add(this.cbHASecret);
            this.Controls.Add(this.tbHASecret);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(370, y + 37);
            this.ShowIcon = false;
            this.Name = "FormDTDetail";
            this.ResumeLayout(false);
        }
    }
}
