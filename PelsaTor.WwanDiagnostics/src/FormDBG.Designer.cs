using System.Windows.Forms;
using System.Resources;
using IXVEVO.Controls;

namespace PelsaTor.WwanDiagnostics
{
	partial class FormDBG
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
			this.hpLabel47 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel46 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel45 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel44 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel43 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel42 = new IXVEVO.Controls.HPLabel(this.components);
			this.lblIPAddress = new IXVEVO.Controls.HPLabel(this.components);
			this.lblMIPErrorCode = new IXVEVO.Controls.HPLabel(this.components);
			this.lblPacketCallCtrlState = new IXVEVO.Controls.HPLabel(this.components);
			this.lblPackeZoneID = new IXVEVO.Controls.HPLabel(this.components);
			this.lblNID = new IXVEVO.Controls.HPLabel(this.components);
			this.lblSID = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel13 = new IXVEVO.Controls.HPLabel(this.components);
			this.lblSignalStrength = new IXVEVO.Controls.HPLabel(this.components);
			this.lblRommIndicator = new IXVEVO.Controls.HPLabel(this.components);
			this.lblChannel = new IXVEVO.Controls.HPLabel(this.components);
			this.lblCurrentService = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel5 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel4 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel3 = new IXVEVO.Controls.HPLabel(this.components);
			this.lblRSSI = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel1 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpGroupBox2 = new IXVEVO.Controls.HPGroupBox(this.components);
			this.hpLabel6 = new IXVEVO.Controls.HPLabel(this.components);
			this.lblSubnetID = new IXVEVO.Controls.HPLabel(this.components);
			this.lblDRCRequest = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel15 = new IXVEVO.Controls.HPLabel(this.components);
			this.lblUATI024 = new IXVEVO.Controls.HPLabel(this.components);
			this.lblMACIndex = new IXVEVO.Controls.HPLabel(this.components);
			this.lblHDRSessionState = new IXVEVO.Controls.HPLabel(this.components);
			this.lblSubnetColorCode = new IXVEVO.Controls.HPLabel(this.components);
			this.lblPacketErrorRate = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel20 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel21 = new IXVEVO.Controls.HPLabel(this.components);
			this.lblAN_AAA = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel22 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel23 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel34 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel24 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel32 = new IXVEVO.Controls.HPLabel(this.components);
			this.lblPN = new IXVEVO.Controls.HPLabel(this.components);
			this.hpGroupBox3 = new IXVEVO.Controls.HPGroupBox(this.components);
			this.lblDominantPN = new IXVEVO.Controls.HPLabel(this.components);
			this.lblFrameErrorRate = new IXVEVO.Controls.HPLabel(this.components);
			this.lblP_Rev = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel28 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel29 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpLabel30 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpGroupBox4 = new IXVEVO.Controls.HPGroupBox(this.components);
			this.lvServicePilots = new IXVEVO.Controls.HPListView(this.components);
			this.Options = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.Description = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.btnClose = new IXVEVO.Controls.HPButton(this.components);
			this.hpLabel41 = new IXVEVO.Controls.HPLabel(this.components);
			this.updRefreshInterval = new IXVEVO.Controls.HPNumericUpDown(this.components);
			this.hpLabel2 = new IXVEVO.Controls.HPLabel(this.components);
			this.hpGroupBox1.SuspendLayout();
			this.hpGroupBox2.SuspendLayout();
			this.hpGroupBox3.SuspendLayout();
			this.hpGroupBox4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.updRefreshInterval)).BeginInit();
			this.SuspendLayout();
			// 
			// hpGroupBox1
			// 
			this.hpGroupBox1.Controls.Add(this.hpLabel47);
			this.hpGroupBox1.Controls.Add(this.hpLabel46);
			this.hpGroupBox1.Controls.Add(this.hpLabel45);
			this.hpGroupBox1.Controls.Add(this.hpLabel44);
			this.hpGroupBox1.Controls.Add(this.hpLabel43);
			this.hpGroupBox1.Controls.Add(this.hpLabel42);
			this.hpGroupBox1.Controls.Add(this.lblIPAddress);
			this.hpGroupBox1.Controls.Add(this.lblMIPErrorCode);
			this.hpGroupBox1.Controls.Add(this.lblPacketCallCtrlState);
			this.hpGroupBox1.Controls.Add(this.lblPackeZoneID);
			this.hpGroupBox1.Controls.Add(this.lblNID);
			this.hpGroupBox1.Controls.Add(this.lblSID);
			this.hpGroupBox1.Controls.Add(this.hpLabel13);
			this.hpGroupBox1.Controls.Add(this.lblSignalStrength);
			this.hpGroupBox1.Controls.Add(this.lblRommIndicator);
			this.hpGroupBox1.Controls.Add(this.lblChannel);
			this.hpGroupBox1.Controls.Add(this.lblCurrentService);
			this.hpGroupBox1.Controls.Add(this.hpLabel5);
			this.hpGroupBox1.Controls.Add(this.hpLabel4);
			this.hpGroupBox1.Controls.Add(this.hpLabel3);
			this.hpGroupBox1.Controls.Add(this.lblRSSI);
			this.hpGroupBox1.Controls.Add(this.hpLabel1);
			this.hpGroupBox1.Location = new System.Drawing.Point(14, 8);
			this.hpGroupBox1.Name = "hpGroupBox1";
			this.hpGroupBox1.Size = new System.Drawing.Size(289, 380);
			this.hpGroupBox1.TabIndex = 26;
			this.hpGroupBox1.TabStop = false;
			this.hpGroupBox1.Text = "Common Information";
			// 
			// hpLabel47
			// 
			this.hpLabel47.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel47.Location = new System.Drawing.Point(8, 184);
			this.hpLabel47.Name = "hpLabel47";
			this.hpLabel47.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel47.Size = new System.Drawing.Size(43, 15);
			this.hpLabel47.TabIndex = 29;
			this.hpLabel47.Text = "SID:";
			this.hpLabel47.UseMnemonic = false;
			// 
			// hpLabel46
			// 
			this.hpLabel46.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel46.Location = new System.Drawing.Point(8, 215);
			this.hpLabel46.Name = "hpLabel46";
			this.hpLabel46.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel46.Size = new System.Drawing.Size(57, 15);
			this.hpLabel46.TabIndex = 28;
			this.hpLabel46.Text = "NID:";
			this.hpLabel46.UseMnemonic = false;
			// 
			// hpLabel45
			// 
			this.hpLabel45.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel45.Location = new System.Drawing.Point(8, 246);
			this.hpLabel45.Name = "hpLabel45";
			this.hpLabel45.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel45.Size = new System.Drawing.Size(93, 15);
			this.hpLabel45.TabIndex = 27;
			this.hpLabel45.Text = "Packet Zone ID:";
			this.hpLabel45.UseMnemonic = false;
			// 
			// hpLabel44
			// 
			this.hpLabel44.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel44.Location = new System.Drawing.Point(8, 277);
			this.hpLabel44.Name = "hpLabel44";
			this.hpLabel44.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel44.Size = new System.Drawing.Size(125, 15);
			this.hpLabel44.TabIndex = 26;
			this.hpLabel44.Text = "Packet Call Ctrl State:";
			this.hpLabel44.UseMnemonic = false;
			// 
			// hpLabel43
			// 
			this.hpLabel43.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel43.Location = new System.Drawing.Point(8, 308);
			this.hpLabel43.Name = "hpLabel43";
			this.hpLabel43.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel43.Size = new System.Drawing.Size(93, 15);
			this.hpLabel43.TabIndex = 25;
			this.hpLabel43.Text = "MIP Error Code:";
			this.hpLabel43.UseMnemonic = false;
			// 
			// hpLabel42
			// 
			this.hpLabel42.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel42.Location = new System.Drawing.Point(8, 339);
			this.hpLabel42.Name = "hpLabel42";
			this.hpLabel42.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel42.Size = new System.Drawing.Size(70, 15);
			this.hpLabel42.TabIndex = 24;
			this.hpLabel42.Text = "IP Address:";
			this.hpLabel42.UseMnemonic = false;
			// 
			// lblIPAddress
			// 
			this.lblIPAddress.AutoSize = true;
			this.lblIPAddress.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblIPAddress.Location = new System.Drawing.Point(143, 339);
			this.lblIPAddress.Name = "lblIPAddress";
			this.lblIPAddress.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblIPAddress.Size = new System.Drawing.Size(77, 15);
			this.lblIPAddress.TabIndex = 21;
			this.lblIPAddress.Text = "lblIPAddress";
			this.lblIPAddress.UseMnemonic = false;
			// 
			// lblMIPErrorCode
			// 
			this.lblMIPErrorCode.AutoSize = true;
			this.lblMIPErrorCode.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblMIPErrorCode.Location = new System.Drawing.Point(143, 308);
			this.lblMIPErrorCode.Name = "lblMIPErrorCode";
			this.lblMIPErrorCode.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblMIPErrorCode.Size = new System.Drawing.Size(97, 15);
			this.lblMIPErrorCode.TabIndex = 20;
			this.lblMIPErrorCode.Text = "lblMIPErrorCode";
			this.lblMIPErrorCode.UseMnemonic = false;
			// 
			// lblPacketCallCtrlState
			// 
			this.lblPacketCallCtrlState.AutoSize = true;
			this.lblPacketCallCtrlState.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblPacketCallCtrlState.Location = new System.Drawing.Point(143, 277);
			this.lblPacketCallCtrlState.Name = "lblPacketCallCtrlState";
			this.lblPacketCallCtrlState.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblPacketCallCtrlState.Size = new System.Drawing.Size(126, 15);
			this.lblPacketCallCtrlState.TabIndex = 19;
			this.lblPacketCallCtrlState.Text = "lblPacketCallCtrlState";
			this.lblPacketCallCtrlState.UseMnemonic = false;
			// 
			// lblPackeZoneID
			// 
			this.lblPackeZoneID.AutoSize = true;
			this.lblPackeZoneID.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblPackeZoneID.Location = new System.Drawing.Point(143, 246);
			this.lblPackeZoneID.Name = "lblPackeZoneID";
			this.lblPackeZoneID.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblPackeZoneID.Size = new System.Drawing.Size(94, 15);
			this.lblPackeZoneID.TabIndex = 18;
			this.lblPackeZoneID.Text = "lblPackeZoneID";
			this.lblPackeZoneID.UseMnemonic = false;
			// 
			// lblNID
			// 
			this.lblNID.AutoSize = true;
			this.lblNID.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblNID.Location = new System.Drawing.Point(143, 215);
			this.lblNID.Name = "lblNID";
			this.lblNID.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblNID.Size = new System.Drawing.Size(41, 15);
			this.lblNID.TabIndex = 17;
			this.lblNID.Text = "lblNID";
			this.lblNID.UseMnemonic = false;
			// 
			// lblSID
			// 
			this.lblSID.AutoSize = true;
			this.lblSID.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblSID.Location = new System.Drawing.Point(143, 184);
			this.lblSID.Name = "lblSID";
			this.lblSID.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblSID.Size = new System.Drawing.Size(40, 15);
			this.lblSID.TabIndex = 15;
			this.lblSID.Text = "lblSID";
			this.lblSID.UseMnemonic = false;
			// 
			// hpLabel13
			// 
			this.hpLabel13.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel13.Location = new System.Drawing.Point(8, 60);
			this.hpLabel13.Name = "hpLabel13";
			this.hpLabel13.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel13.Size = new System.Drawing.Size(121, 15);
			this.hpLabel13.TabIndex = 12;
			this.hpLabel13.Text = "Signal Strength:";
			this.hpLabel13.UseMnemonic = false;
			// 
			// lblSignalStrength
			// 
			this.lblSignalStrength.AutoSize = true;
			this.lblSignalStrength.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblSignalStrength.Location = new System.Drawing.Point(143, 60);
			this.lblSignalStrength.Name = "lblSignalStrength";
			this.lblSignalStrength.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblSignalStrength.Size = new System.Drawing.Size(101, 15);
			this.lblSignalStrength.TabIndex = 11;
			this.lblSignalStrength.Text = "lblSignalStrength";
			this.lblSignalStrength.UseMnemonic = false;
			// 
			// lblRommIndicator
			// 
			this.lblRommIndicator.AutoSize = true;
			this.lblRommIndicator.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblRommIndicator.Location = new System.Drawing.Point(143, 91);
			this.lblRommIndicator.Name = "lblRommIndicator";
			this.lblRommIndicator.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblRommIndicator.Size = new System.Drawing.Size(105, 15);
			this.lblRommIndicator.TabIndex = 10;
			this.lblRommIndicator.Text = "lblRommIndicator";
			this.lblRommIndicator.UseMnemonic = false;
			// 
			// lblChannel
			// 
			this.lblChannel.AutoSize = true;
			this.lblChannel.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblChannel.Location = new System.Drawing.Point(143, 122);
			this.lblChannel.Name = "lblChannel";
			this.lblChannel.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblChannel.Size = new System.Drawing.Size(67, 15);
			this.lblChannel.TabIndex = 9;
			this.lblChannel.Text = "lblChannel";
			this.lblChannel.UseMnemonic = false;
			// 
			// lblCurrentService
			// 
			this.lblCurrentService.AutoSize = true;
			this.lblCurrentService.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblCurrentService.Location = new System.Drawing.Point(143, 29);
			this.lblCurrentService.Name = "lblCurrentService";
			this.lblCurrentService.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblCurrentService.Size = new System.Drawing.Size(101, 15);
			this.lblCurrentService.TabIndex = 5;
			this.lblCurrentService.Text = "lblCurrentService";
			this.lblCurrentService.UseMnemonic = false;
			// 
			// hpLabel5
			// 
			this.hpLabel5.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel5.Location = new System.Drawing.Point(8, 91);
			this.hpLabel5.Name = "hpLabel5";
			this.hpLabel5.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel5.Size = new System.Drawing.Size(98, 15);
			this.hpLabel5.TabIndex = 4;
			this.hpLabel5.Text = "Roam Indicator:";
			this.hpLabel5.UseMnemonic = false;
			// 
			// hpLabel4
			// 
			this.hpLabel4.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel4.Location = new System.Drawing.Point(8, 122);
			this.hpLabel4.Name = "hpLabel4";
			this.hpLabel4.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel4.Size = new System.Drawing.Size(70, 15);
			this.hpLabel4.TabIndex = 3;
			this.hpLabel4.Text = "Channel:";
			this.hpLabel4.UseMnemonic = false;
			// 
			// hpLabel3
			// 
			this.hpLabel3.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel3.Location = new System.Drawing.Point(8, 153);
			this.hpLabel3.Name = "hpLabel3";
			this.hpLabel3.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel3.Size = new System.Drawing.Size(57, 15);
			this.hpLabel3.TabIndex = 2;
			this.hpLabel3.Text = "RSSI:";
			this.hpLabel3.UseMnemonic = false;
			// 
			// lblRSSI
			// 
			this.lblRSSI.AutoSize = true;
			this.lblRSSI.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblRSSI.Location = new System.Drawing.Point(143, 153);
			this.lblRSSI.Name = "lblRSSI";
			this.lblRSSI.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblRSSI.Size = new System.Drawing.Size(48, 15);
			this.lblRSSI.TabIndex = 1;
			this.lblRSSI.Text = "lblRSSI";
			this.lblRSSI.UseMnemonic = false;
			// 
			// hpLabel1
			// 
			this.hpLabel1.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel1.Location = new System.Drawing.Point(8, 30);
			this.hpLabel1.Name = "hpLabel1";
			this.hpLabel1.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel1.Size = new System.Drawing.Size(94, 15);
			this.hpLabel1.TabIndex = 0;
			this.hpLabel1.Text = "Current Service:";
			this.hpLabel1.UseMnemonic = false;
			// 
			// hpGroupBox2
			// 
			this.hpGroupBox2.Controls.Add(this.hpLabel6);
			this.hpGroupBox2.Controls.Add(this.lblSubnetID);
			this.hpGroupBox2.Controls.Add(this.lblDRCRequest);
			this.hpGroupBox2.Controls.Add(this.hpLabel15);
			this.hpGroupBox2.Controls.Add(this.lblUATI024);
			this.hpGroupBox2.Controls.Add(this.lblMACIndex);
			this.hpGroupBox2.Controls.Add(this.lblHDRSessionState);
			this.hpGroupBox2.Controls.Add(this.lblSubnetColorCode);
			this.hpGroupBox2.Controls.Add(this.lblPacketErrorRate);
			this.hpGroupBox2.Controls.Add(this.hpLabel20);
			this.hpGroupBox2.Controls.Add(this.hpLabel21);
			this.hpGroupBox2.Controls.Add(this.lblAN_AAA);
			this.hpGroupBox2.Controls.Add(this.hpLabel22);
			this.hpGroupBox2.Controls.Add(this.hpLabel23);
			this.hpGroupBox2.Controls.Add(this.hpLabel34);
			this.hpGroupBox2.Controls.Add(this.hpLabel24);
			this.hpGroupBox2.Controls.Add(this.hpLabel32);
			this.hpGroupBox2.Controls.Add(this.lblPN);
			this.hpGroupBox2.Location = new System.Drawing.Point(309, 10);
			this.hpGroupBox2.Name = "hpGroupBox2";
			this.hpGroupBox2.Size = new System.Drawing.Size(415, 306);
			this.hpGroupBox2.TabIndex = 1;
			this.hpGroupBox2.TabStop = false;
			this.hpGroupBox2.Text = "EV-DO Information";
			// 
			// hpLabel6
			// 
			this.hpLabel6.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel6.Location = new System.Drawing.Point(12, 153);
			this.hpLabel6.Name = "hpLabel6";
			this.hpLabel6.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel6.Size = new System.Drawing.Size(81, 15);
			this.hpLabel6.TabIndex = 25;
			this.hpLabel6.Text = "Subnet ID:";
			this.hpLabel6.UseMnemonic = false;
			// 
			// lblSubnetID
			// 
			this.lblSubnetID.AutoSize = true;
			this.lblSubnetID.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblSubnetID.Location = new System.Drawing.Point(136, 153);
			this.lblSubnetID.Name = "lblSubnetID";
			this.lblSubnetID.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblSubnetID.Size = new System.Drawing.Size(71, 15);
			this.lblSubnetID.TabIndex = 24;
			this.lblSubnetID.Text = "lblSubnetID";
			this.lblSubnetID.UseMnemonic = false;
			// 
			// lblDRCRequest
			// 
			this.lblDRCRequest.AutoSize = true;
			this.lblDRCRequest.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblDRCRequest.Location = new System.Drawing.Point(136, 277);
			this.lblDRCRequest.Name = "lblDRCRequest";
			this.lblDRCRequest.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblDRCRequest.Size = new System.Drawing.Size(94, 15);
			this.lblDRCRequest.TabIndex = 13;
			this.lblDRCRequest.Text = "lblDRCRequest";
			this.lblDRCRequest.UseMnemonic = false;
			// 
			// hpLabel15
			// 
			this.hpLabel15.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel15.Location = new System.Drawing.Point(12, 277);
			this.hpLabel15.Name = "hpLabel15";
			this.hpLabel15.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel15.Size = new System.Drawing.Size(87, 15);
			this.hpLabel15.TabIndex = 14;
			this.hpLabel15.Text = "DRC Request:";
			this.hpLabel15.UseMnemonic = false;
			// 
			// lblUATI024
			// 
			this.lblUATI024.AutoSize = true;
			this.lblUATI024.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblUATI024.Location = new System.Drawing.Point(136, 184);
			this.lblUATI024.Name = "lblUATI024";
			this.lblUATI024.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblUATI024.Size = new System.Drawing.Size(67, 15);
			this.lblUATI024.TabIndex = 15;
			this.lblUATI024.Text = "lblUATI024";
			this.lblUATI024.UseMnemonic = false;
			// 
			// lblMACIndex
			// 
			this.lblMACIndex.AutoSize = true;
			this.lblMACIndex.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblMACIndex.Location = new System.Drawing.Point(136, 122);
			this.lblMACIndex.Name = "lblMACIndex";
			this.lblMACIndex.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblMACIndex.Size = new System.Drawing.Size(74, 15);
			this.lblMACIndex.TabIndex = 16;
			this.lblMACIndex.Text = "lblMACIndex";
			this.lblMACIndex.UseMnemonic = false;
			// 
			// lblHDRSessionState
			// 
			this.lblHDRSessionState.AutoSize = true;
			this.lblHDRSessionState.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblHDRSessionState.Location = new System.Drawing.Point(136, 91);
			this.lblHDRSessionState.Name = "lblHDRSessionState";
			this.lblHDRSessionState.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblHDRSessionState.Size = new System.Drawing.Size(121, 15);
			this.lblHDRSessionState.TabIndex = 17;
			this.lblHDRSessionState.Text = "lblHDRSessionState";
			this.lblHDRSessionState.UseMnemonic = false;
			// 
			// lblSubnetColorCode
			// 
			this.lblSubnetColorCode.AutoSize = true;
			this.lblSubnetColorCode.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblSubnetColorCode.Location = new System.Drawing.Point(136, 60);
			this.lblSubnetColorCode.Name = "lblSubnetColorCode";
			this.lblSubnetColorCode.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblSubnetColorCode.Size = new System.Drawing.Size(119, 15);
			this.lblSubnetColorCode.TabIndex = 18;
			this.lblSubnetColorCode.Text = "lblSubnetColorCode";
			this.lblSubnetColorCode.UseMnemonic = false;
			// 
			// lblPacketErrorRate
			// 
			this.lblPacketErrorRate.AutoSize = true;
			this.lblPacketErrorRate.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblPacketErrorRate.Location = new System.Drawing.Point(136, 246);
			this.lblPacketErrorRate.Name = "lblPacketErrorRate";
			this.lblPacketErrorRate.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblPacketErrorRate.Size = new System.Drawing.Size(110, 15);
			this.lblPacketErrorRate.TabIndex = 6;
			this.lblPacketErrorRate.Text = "lblPacketErrorRate";
			this.lblPacketErrorRate.UseMnemonic = false;
			// 
			// hpLabel20
			// 
			this.hpLabel20.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel20.Location = new System.Drawing.Point(12, 246);
			this.hpLabel20.Name = "hpLabel20";
			this.hpLabel20.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel20.Size = new System.Drawing.Size(106, 15);
			this.hpLabel20.TabIndex = 19;
			this.hpLabel20.Text = "Packet Error Rate:";
			this.hpLabel20.UseMnemonic = false;
			// 
			// hpLabel21
			// 
			this.hpLabel21.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel21.Location = new System.Drawing.Point(12, 215);
			this.hpLabel21.Name = "hpLabel21";
			this.hpLabel21.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel21.Size = new System.Drawing.Size(51, 15);
			this.hpLabel21.TabIndex = 20;
			this.hpLabel21.Text = "AN-AAA:";
			this.hpLabel21.UseMnemonic = false;
			// 
			// lblAN_AAA
			// 
			this.lblAN_AAA.AutoSize = true;
			this.lblAN_AAA.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblAN_AAA.Location = new System.Drawing.Point(136, 215);
			this.lblAN_AAA.Name = "lblAN_AAA";
			this.lblAN_AAA.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblAN_AAA.Size = new System.Drawing.Size(64, 15);
			this.lblAN_AAA.TabIndex = 8;
			this.lblAN_AAA.Text = "lblAN_AAA";
			this.lblAN_AAA.UseMnemonic = false;
			// 
			// hpLabel22
			// 
			this.hpLabel22.AutoSize = true;
			this.hpLabel22.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel22.Location = new System.Drawing.Point(12, 184);
			this.hpLabel22.Name = "hpLabel22";
			this.hpLabel22.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel22.Size = new System.Drawing.Size(57, 15);
			this.hpLabel22.TabIndex = 21;
			this.hpLabel22.Text = "UATI024:";
			this.hpLabel22.UseMnemonic = false;
			// 
			// hpLabel23
			// 
			this.hpLabel23.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel23.Location = new System.Drawing.Point(12, 91);
			this.hpLabel23.Name = "hpLabel23";
			this.hpLabel23.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel23.Size = new System.Drawing.Size(117, 15);
			this.hpLabel23.TabIndex = 22;
			this.hpLabel23.Text = "HDR Session State:";
			this.hpLabel23.UseMnemonic = false;
			// 
			// hpLabel34
			// 
			this.hpLabel34.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel34.Location = new System.Drawing.Point(12, 122);
			this.hpLabel34.Name = "hpLabel34";
			this.hpLabel34.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel34.Size = new System.Drawing.Size(67, 15);
			this.hpLabel34.TabIndex = 16;
			this.hpLabel34.Text = "MAC Index:";
			this.hpLabel34.UseMnemonic = false;
			// 
			// hpLabel24
			// 
			this.hpLabel24.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel24.Location = new System.Drawing.Point(12, 60);
			this.hpLabel24.Name = "hpLabel24";
			this.hpLabel24.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel24.Size = new System.Drawing.Size(115, 15);
			this.hpLabel24.TabIndex = 23;
			this.hpLabel24.Text = "Subnet Color Code:";
			this.hpLabel24.UseMnemonic = false;
			// 
			// hpLabel32
			// 
			this.hpLabel32.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel32.Location = new System.Drawing.Point(12, 29);
			this.hpLabel32.Name = "hpLabel32";
			this.hpLabel32.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel32.Size = new System.Drawing.Size(27, 15);
			this.hpLabel32.TabIndex = 14;
			this.hpLabel32.Text = "PN:";
			this.hpLabel32.UseMnemonic = false;
			// 
			// lblPN
			// 
			this.lblPN.AutoSize = true;
			this.lblPN.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblPN.Location = new System.Drawing.Point(136, 29);
			this.lblPN.Name = "lblPN";
			this.lblPN.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblPN.Size = new System.Drawing.Size(37, 15);
			this.lblPN.TabIndex = 13;
			this.lblPN.Text = "lblPN";
			this.lblPN.UseMnemonic = false;
			// 
			// hpGroupBox3
			// 
			this.hpGroupBox3.Controls.Add(this.lblDominantPN);
			this.hpGroupBox3.Controls.Add(this.lblFrameErrorRate);
			this.hpGroupBox3.Controls.Add(this.lblP_Rev);
			this.hpGroupBox3.Controls.Add(this.hpLabel28);
			this.hpGroupBox3.Controls.Add(this.hpLabel29);
			this.hpGroupBox3.Controls.Add(this.hpLabel30);
			this.hpGroupBox3.Location = new System.Drawing.Point(309, 322);
			this.hpGroupBox3.Name = "hpGroupBox3";
			this.hpGroupBox3.Size = new System.Drawing.Size(415, 120);
			this.hpGroupBox3.TabIndex = 1;
			this.hpGroupBox3.TabStop = false;
			this.hpGroupBox3.Text = "1xRTT Information";
			// 
			// lblDominantPN
			// 
			this.lblDominantPN.AutoSize = true;
			this.lblDominantPN.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblDominantPN.Location = new System.Drawing.Point(136, 90);
			this.lblDominantPN.Name = "lblDominantPN";
			this.lblDominantPN.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblDominantPN.Size = new System.Drawing.Size(91, 15);
			this.lblDominantPN.TabIndex = 24;
			this.lblDominantPN.Text = "lblDominantPN";
			this.lblDominantPN.UseMnemonic = false;
			// 
			// lblFrameErrorRate
			// 
			this.lblFrameErrorRate.AutoSize = true;
			this.lblFrameErrorRate.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblFrameErrorRate.Location = new System.Drawing.Point(136, 59);
			this.lblFrameErrorRate.Name = "lblFrameErrorRate";
			this.lblFrameErrorRate.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblFrameErrorRate.Size = new System.Drawing.Size(109, 15);
			this.lblFrameErrorRate.TabIndex = 25;
			this.lblFrameErrorRate.Text = "lblFrameErrorRate";
			this.lblFrameErrorRate.UseMnemonic = false;
			// 
			// lblP_Rev
			// 
			this.lblP_Rev.AutoSize = true;
			this.lblP_Rev.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.lblP_Rev.Location = new System.Drawing.Point(136, 28);
			this.lblP_Rev.Name = "lblP_Rev";
			this.lblP_Rev.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.lblP_Rev.Size = new System.Drawing.Size(56, 15);
			this.lblP_Rev.TabIndex = 26;
			this.lblP_Rev.Text = "lblP_Rev";
			this.lblP_Rev.UseMnemonic = false;
			// 
			// hpLabel28
			// 
			this.hpLabel28.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel28.Location = new System.Drawing.Point(12, 28);
			this.hpLabel28.Name = "hpLabel28";
			this.hpLabel28.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel28.Size = new System.Drawing.Size(81, 15);
			this.hpLabel28.TabIndex = 27;
			this.hpLabel28.Text = "P_Rev:";
			this.hpLabel28.UseMnemonic = false;
			// 
			// hpLabel29
			// 
			this.hpLabel29.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel29.Location = new System.Drawing.Point(12, 59);
			this.hpLabel29.Name = "hpLabel29";
			this.hpLabel29.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel29.Size = new System.Drawing.Size(105, 15);
			this.hpLabel29.TabIndex = 28;
			this.hpLabel29.Text = "Frame Error Rate:";
			this.hpLabel29.UseMnemonic = false;
			// 
			// hpLabel30
			// 
			this.hpLabel30.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel30.Location = new System.Drawing.Point(12, 90);
			this.hpLabel30.Name = "hpLabel30";
			this.hpLabel30.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel30.Size = new System.Drawing.Size(105, 15);
			this.hpLabel30.TabIndex = 29;
			this.hpLabel30.Text = "Dominant PN:";
			this.hpLabel30.UseMnemonic = false;
			// 
			// hpGroupBox4
			// 
			this.hpGroupBox4.Controls.Add(this.lvServicePilots);
			this.hpGroupBox4.Location = new System.Drawing.Point(731, 10);
			this.hpGroupBox4.Name = "hpGroupBox4";
			this.hpGroupBox4.Size = new System.Drawing.Size(318, 432);
			this.hpGroupBox4.TabIndex = 1;
			this.hpGroupBox4.TabStop = false;
			this.hpGroupBox4.Text = "Current Service Pilots";
			this.hpGroupBox4.Enter += new System.EventHandler(this.hpGroupBox4_Enter);
			// 
			// lvServicePilots
			// 
			this.lvServicePilots.Alignment = System.Windows.Forms.ListViewAlignment.Left;
			this.lvServicePilots.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Options,
            this.Description,
            this.columnHeader1});
			this.lvServicePilots.FullRowSelect = true;
			this.lvServicePilots.Location = new System.Drawing.Point(15, 24);
			this.lvServicePilots.MultiSelect = false;
			this.lvServicePilots.Name = "lvServicePilots";
			this.lvServicePilots.Size = new System.Drawing.Size(288, 393);
			this.lvServicePilots.TabIndex = 32;
			this.lvServicePilots.UseCompatibleStateImageBehavior = false;
			this.lvServicePilots.View = System.Windows.Forms.View.Details;
			// 
			// Options
			// 
			this.Options.Text = "Channel";
			this.Options.Width = 109;
			// 
			// Description
			// 
			this.Description.Text = "PN";
			this.Description.Width = 67;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Strength(dB)";
			this.columnHeader1.Width = 108;
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(975, 449);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(74, 25);
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "&Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// hpLabel41
			// 
			this.hpLabel41.AutoSize = true;
			this.hpLabel41.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel41.Location = new System.Drawing.Point(11, 412);
			this.hpLabel41.Name = "hpLabel41";
			this.hpLabel41.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel41.Size = new System.Drawing.Size(83, 15);
			this.hpLabel41.TabIndex = 22;
			this.hpLabel41.Text = "Refresh Rate:";
			this.hpLabel41.UseMnemonic = false;
			// 
			// updRefreshInterval
			// 
			this.updRefreshInterval.Location = new System.Drawing.Point(103, 409);
			this.updRefreshInterval.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
			this.updRefreshInterval.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this.updRefreshInterval.Name = "updRefreshInterval";
			this.updRefreshInterval.Size = new System.Drawing.Size(48, 21);
			this.updRefreshInterval.TabIndex = 23;
			this.updRefreshInterval.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this.updRefreshInterval.ValueChanged += new System.EventHandler(this.hpNumericUpDown1_ValueChanged);
			// 
			// hpLabel2
			// 
			this.hpLabel2.AutoSize = true;
			this.hpLabel2.FlatStyle = Styles.WWANDIAGNOSTICS_DEFAULT_FLATSTYLE;
			this.hpLabel2.Location = new System.Drawing.Point(157, 412);
			this.hpLabel2.Name = "hpLabel2";
			this.hpLabel2.ShadowColor = Styles.WWANDIAGNOSTICS_DEFAULT_COLOR;
			this.hpLabel2.Size = new System.Drawing.Size(56, 15);
			this.hpLabel2.TabIndex = 27;
			this.hpLabel2.Text = "Seconds";
			this.hpLabel2.UseMnemonic = false;
			// 
			// FormDBG
			// 
			this.AcceptButton = this.btnClose;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(1066, 486);
			this.Controls.Add(this.hpLabel2);
			this.Controls.Add(this.updRefreshInterval);
			this.Controls.Add(this.hpLabel41);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.hpGroupBox2);
			this.Controls.Add(this.hpGroupBox3);
			this.Controls.Add(this.hpGroupBox4);
			this.Controls.Add(this.hpGroupBox1);
			this.Name = "FormDBG";
			this.Text = "##DEBUG";
			this.Load += new System.EventHandler(this.FormDBG_Load);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormDBG_KeyUp);
			this.hpGroupBox1.ResumeLayout(false);
			this.hpGroupBox1.PerformLayout();
			this.hpGroupBox2.ResumeLayout(false);
			this.hpGroupBox2.PerformLayout();
			this.hpGroupBox3.ResumeLayout(false);
			this.hpGroupBox3.PerformLayout();
			this.hpGroupBox4.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.updRefreshInterval)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private HPGroupBox		hpGroupBox1;
		private HPGroupBox		hpGroupBox2;
		private HPGroupBox		hpGroupBox3;
		private HPGroupBox		hpGroupBox4;

        private HPLabel			hpLabel47;
        private HPLabel			hpLabel46;
        private HPLabel			hpLabel45;
		private HPLabel			hpLabel44;
        private HPLabel			hpLabel43;
        private HPLabel			hpLabel42;
		private HPLabel			hpLabel13;
		private HPLabel			hpLabel5;
		private HPLabel			hpLabel4;
		private HPLabel			hpLabel3;
		private HPLabel			hpLabel1;
		private HPLabel			hpLabel15;
		private HPLabel			hpLabel20;
		private HPLabel			hpLabel21;
		private HPLabel			hpLabel22;
		private HPLabel			hpLabel23;
		private HPLabel			hpLabel34;
		private HPLabel			hpLabel24;
		private HPLabel			hpLabel32;

		private HPLabel			hpLabel28;
		private HPLabel			hpLabel29;
		private HPLabel			hpLabel30;
        
		private HPLabel			hpLabel41;
        private HPNumericUpDown updRefreshInterval;
        private HPButton		btnClose;
        
		private HPLabel			lblSignalStrength;
		private HPLabel			lblRommIndicator;
		private HPLabel			lblChannel;
		private HPLabel			lblCurrentService;
		private HPLabel			lblRSSI;
		private HPLabel			lblDRCRequest;
		private HPLabel			lblMACIndex;
		private HPLabel			lblHDRSessionState;
		private HPLabel			lblSubnetColorCode;
		private HPLabel			lblPacketErrorRate;
		private HPLabel			lblAN_AAA;
		private HPLabel			lblPN;

		private HPLabel			lblDominantPN;
		private HPLabel			lblFrameErrorRate;
		private HPLabel			lblP_Rev;

		private HPLabel			lblUATI024; 
		private HPLabel			lblIPAddress;
		private HPLabel			lblMIPErrorCode;
		private HPLabel			lblPacketCallCtrlState;
		private HPLabel			lblPackeZoneID;
		private HPLabel			lblNID;
		private HPLabel			lblSID;
		private HPLabel			lblSubnetID;
		private HPLabel			hpLabel6;

		private HPListView		lvServicePilots;
		private ColumnHeader	Options;
		private ColumnHeader	Description;
		private ColumnHeader	columnHeader1;
		private HPLabel			hpLabel2;
        
		private PelsaTor.Presentation.PoundPoundCommandRequestDEBUG	mReq;
		private PelsaTor.Presentation.PoundPoundCommandResponseDEBUG	mResp;
		private PelsaTor.Presentation.PoundPoundCommandType			mType;
		private System.Timers.Timer							mTimer;
		private static System.Collections.Hashtable			gsHtDataField2ControlWrapper;
	}
}
