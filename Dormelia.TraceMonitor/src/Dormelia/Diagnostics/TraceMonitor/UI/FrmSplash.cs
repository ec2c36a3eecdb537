/*
 * Builds a fixed, centered splash window showing versions, hardware id, license type and
 * expiration, and a status line. The constructor validates the license first, then the designer
 * layout is built and MyInitializeComponent overwrites label texts from resources and the current
 * license context. Callers push progress text through Status.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dormelia.Diagnostics.TraceMonitor.Licensing;
using System.ComponentModel;

namespace Dormelia.Diagnostics.TraceMonitor.UI
{
	[System.ComponentModel.LicenseProvider(typeof(MonitorLicenseProvider))]
	public class FrmSplash : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components;
		private Label lblLicenseExpiration;
		private Label lblLicenseType;
		private Label lblLicenseExpirationTag;
		private Label lblLicenseTypeTag;
		private Label lblStatus;
		private Label lblHardwareId;
		private Label lblHardwareIdTag;
		private Label lblMonitorVersion;
		private Label lblMonitorVersionTag;
		private Label lblCopyright;
		private Label lblProductVersion;
		private Label lblProductVersionTag;
		private PictureBox pictureBox1;
		private Controller _controller;

		public FrmSplash(Controller controller)
		{
			License license = (new MonitorLicenseProvider()).GetLicense(
				MonitorLicenseContext.GetCurrent(), 
				typeof(FrmSplash), 
				this, 
				false);

			// Throws if the attribute's provider grants no valid license, so no controls get
			// created.
			LicenseManager.Validate(typeof(Dormelia.Diagnostics.TraceMonitor.UI.FrmSplash));
			_controller = controller;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, which creates the labels this writes into.
			MyInitializeComponent();
		}

		public string Status
		{
			set
			{
				string sTmp = value;
				// Text over 45 characters is cut to 45 plus an ellipsis, e.g. 50 characters become
				// 48; null passes unchanged.
				if (value != null && value.Length > 45)
					sTmp = sTmp.Substring(0, 45) + "...";
				lblStatus.Text = sTmp;
				// Repaints immediately rather than waiting for the message loop.
				lblStatus.Refresh();
			}
		}

		private void MyInitializeComponent()
		{
			this.SuspendLayout();
			this.lblProductVersionTag.Text = Resource.GetString("FrmSplash.ProductVersionTag.Text");
			this.lblCopyright.Text = Resource.GetString("FrmSplash.CopyrightTag.Text");
			this.lblLicenseExpirationTag.Text = Resource.GetString("FrmSplash.LicenseExpirationTag.Text");
			this.lblLicenseTypeTag.Text       = Resource.GetString("FrmSplash.LicenseTypeTag.Text");
			this.lblHardwareIdTag.Text = Resource.GetString("FrmSplash.LicenseHardwareIdTag.Text");
			this.lblMonitorVersion.Text = Controller.AssemblyFileVersion;

			lblHardwareId.Text = LicenseServiceManager.GetHardwareId();

			if (MonitorLicenseContext.GetCurrent().GetLicenseStatus() == Connectivity.LicenseState.Licensed)
				this.lblLicenseExpiration.Text = "FrmSplash.LicenseExpirationTag.Perpetual";
			else if (MonitorLicenseContext.GetCurrent().IsCompensationEvaluation() && MonitorLicenseContext.GetCurrent().HasExpirationDate())
			{
				if (MonitorLicenseContext.GetCurrent().GetExpirationDate() > DateTime.Now.AddDays(MonitorLicenseContext.GetCurrent().GetEvaluationDays()))
					this.lblLicenseExpiration.Text = string.Format("FrmSplash.LicenseExpirationTag.MixedCompensationEvaluation", 
						MonitorLicenseContext.GetCurrent().GetEvaluationDays() - MonitorLicenseContext.GetCurrent().GetElapsedEvaluationDays());
				else
					this.lblLicenseExpiration.Text = MonitorLicenseContext.GetCurrent().GetExpirationDate().ToShortDateString();
			}
			else if (MonitorLicenseContext.GetCurrent().IsCompensationEvaluation() && ! MonitorLicenseContext.GetCurrent().HasExpirationDate())
				this.lblLicenseExpiration.Text = string.Format("FrmSplash.LicenseExpirationTag.CompensationEvaluation", 
					MonitorLicenseContext.GetCurrent().GetEvaluationDays() - MonitorLicenseContext.GetCurrent().GetElapsedEvaluationDays());
			else if (MonitorLicenseContext.GetCurrent().HasExpirationDate() && ! MonitorLicenseContext.GetCurrent().IsCompensationEvaluation())
				this.lblLicenseExpiration.Text = MonitorLicenseContext.GetCurrent().GetExpirationDate().ToShortDateString();

			if (MonitorLicenseContext.GetCurrent().GetLicenseStatus() == Connectivity.LicenseState.EvaluationMode)
			{
				this.lblLicenseType.Text = "FrmSplash.LicenseType.Evaluation";
			}
			else if (MonitorLicenseContext.GetCurrent().GetLicenseStatus() == Connectivity.LicenseState.EvaluationExpired)
			{
				this.lblLicenseType.Text = MonitorLicenseContext.GetCurrent().GetLicenseStatus().ToString();
				this.lblLicenseExpiration.Text = "FrmSplash.LicenseExpirationTag.Evaluation";
			}
			else
			{
				this.lblLicenseType.Text = MonitorLicenseContext.GetCurrent().GetLicenseStatus().ToString();
			}
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSplash));
			this.lblLicenseExpiration = new System.Windows.Forms.Label();
			this.lblLicenseType = new System.Windows.Forms.Label();
			this.lblLicenseExpirationTag = new System.Windows.Forms.Label();
			this.lblLicenseTypeTag = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.lblHardwareId = new System.Windows.Forms.Label();
			this.lblHardwareIdTag = new System.Windows.Forms.Label();
			this.lblMonitorVersion = new System.Windows.Forms.Label();
			this.lblMonitorVersionTag = new System.Windows.Forms.Label();
			this.lblCopyright = new System.Windows.Forms.Label();
			this.lblProductVersion = new System.Windows.Forms.Label();
			this.lblProductVersionTag = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// lblLicenseExpiration
			// 
			this.lblLicenseExpiration.BackColor = System.Drawing.Color.Transparent;
			this.lblLicenseExpiration.Font = new System.Drawing.Font("Tahoma", 9.75F);
			this.lblLicenseExpiration.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblLicenseExpiration.Location = new System.Drawing.Point(151, 210);
			this.lblLicenseExpiration.Name = "lblLicenseExpiration";
			this.lblLicenseExpiration.Size = new System.Drawing.Size(220, 18);
			this.lblLicenseExpiration.TabIndex = 20;
			// 
			// lblLicenseType
			// 
			this.lblLicenseType.BackColor = System.Drawing.Color.Transparent;
			this.lblLicenseType.Font = new System.Drawing.Font("Tahoma", 9.75F);
			this.lblLicenseType.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblLicenseType.Location = new System.Drawing.Point(151, 186);
			this.lblLicenseType.Name = "lblLicenseType";
			this.lblLicenseType.Size = new System.Drawing.Size(171, 18);
			this.lblLicenseType.TabIndex = 19;
			// 
			// lblLicenseExpirationTag
			// 
			this.lblLicenseExpirationTag.BackColor = System.Drawing.Color.Transparent;
			this.lblLicenseExpirationTag.Font = new System.Drawing.Font("Tahoma", 9.75F);
			this.lblLicenseExpirationTag.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblLicenseExpirationTag.Location = new System.Drawing.Point(18, 211);
			this.lblLicenseExpirationTag.Name = "lblLicenseExpirationTag";
			this.lblLicenseExpirationTag.Size = new System.Drawing.Size(120, 18);
			this.lblLicenseExpirationTag.TabIndex = 18;
			this.lblLicenseExpirationTag.Text = "License Expiration:";
			// 
			// lblLicenseTypeTag
			// 
			this.lblLicenseTypeTag.BackColor = System.Drawing.Color.Transparent;
			this.lblLicenseTypeTag.Font = new System.Drawing.Font("Tahoma", 9.75F);
			this.lblLicenseTypeTag.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblLicenseTypeTag.Location = new System.Drawing.Point(18, 186);
			this.lblLicenseTypeTag.Name = "lblLicenseTypeTag";
			this.lblLicenseTypeTag.Size = new System.Drawing.Size(120, 18);
			this.lblLicenseTypeTag.TabIndex = 17;
			this.lblLicenseTypeTag.Text = "License Type:";
			// 
			// lblStatus
			// 
			this.lblStatus.BackColor = System.Drawing.Color.Transparent;
			this.lblStatus.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.lblStatus.Font = new System.Drawing.Font("Tahoma", 9.75F);
			this.lblStatus.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblStatus.Location = new System.Drawing.Point(151, 259);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(305, 18);
			this.lblStatus.TabIndex = 5;
			// 
			// lblHardwareId
			// 
			this.lblHardwareId.BackColor = System.Drawing.Color.Transparent;
			this.lblHardwareId.Font = new System.Drawing.Font("Tahoma", 9.75F);
			this.lblHardwareId.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblHardwareId.Location = new System.Drawing.Point(151, 233);
			this.lblHardwareId.Name = "lblHardwareId";
			this.lblHardwareId.Size = new System.Drawing.Size(300, 18);
			this.lblHardwareId.TabIndex = 36;
			// 
			// lblHardwareIdTag
			// 
			this.lblHardwareIdTag.BackColor = System.Drawing.Color.Transparent;
			this.lblHardwareIdTag.Font = new System.Drawing.Font("Tahoma", 9.75F);
			this.lblHardwareIdTag.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblHardwareIdTag.Location = new System.Drawing.Point(18, 234);
			this.lblHardwareIdTag.Name = "lblHardwareIdTag";
			this.lblHardwareIdTag.Size = new System.Drawing.Size(120, 18);
			this.lblHardwareIdTag.TabIndex = 35;
			this.lblHardwareIdTag.Text = "Hardware Id:";
			// 
			// lblMonitorVersion
			// 
			this.lblMonitorVersion.BackColor = System.Drawing.Color.Transparent;
			this.lblMonitorVersion.Font = new System.Drawing.Font("Tahoma", 11.25F);
			this.lblMonitorVersion.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblMonitorVersion.Location = new System.Drawing.Point(371, 43);
			this.lblMonitorVersion.Name = "lblMonitorVersion";
			this.lblMonitorVersion.Size = new System.Drawing.Size(88, 18);
			this.lblMonitorVersion.TabIndex = 41;
			this.lblMonitorVersion.Text = "lblVersion";
			// 
			// lblMonitorVersionTag
			// 
			this.lblMonitorVersionTag.BackColor = System.Drawing.Color.Transparent;
			this.lblMonitorVersionTag.Font = new System.Drawing.Font("Tahoma", 11.25F);
			this.lblMonitorVersionTag.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblMonitorVersionTag.Location = new System.Drawing.Point(257, 43);
			this.lblMonitorVersionTag.Name = "lblMonitorVersionTag";
			this.lblMonitorVersionTag.Size = new System.Drawing.Size(114, 18);
			this.lblMonitorVersionTag.TabIndex = 40;
			this.lblMonitorVersionTag.Text = "Version:";
			// 
			// lblCopyright
			// 
			this.lblCopyright.BackColor = System.Drawing.Color.Transparent;
			this.lblCopyright.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblCopyright.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblCopyright.Location = new System.Drawing.Point(257, 72);
			this.lblCopyright.Name = "lblCopyright";
			this.lblCopyright.Size = new System.Drawing.Size(200, 96);
			this.lblCopyright.TabIndex = 39;
			this.lblCopyright.Text = "Copyright 1999-2012 Northwind Tools";
			// 
			// lblProductVersion
			// 
			this.lblProductVersion.BackColor = System.Drawing.Color.Transparent;
			this.lblProductVersion.Font = new System.Drawing.Font("Tahoma", 11.25F);
			this.lblProductVersion.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblProductVersion.Location = new System.Drawing.Point(371, 22);
			this.lblProductVersion.Name = "lblProductVersion";
			this.lblProductVersion.Size = new System.Drawing.Size(88, 18);
			this.lblProductVersion.TabIndex = 38;
			this.lblProductVersion.Text = "2.6";
			// 
			// lblProductVersionTag
			// 
			this.lblProductVersionTag.BackColor = System.Drawing.Color.Transparent;
			this.lblProductVersionTag.Font = new System.Drawing.Font("Tahoma", 11.25F);
			this.lblProductVersionTag.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblProductVersionTag.Location = new System.Drawing.Point(257, 22);
			this.lblProductVersionTag.Name = "lblProductVersionTag";
			this.lblProductVersionTag.Size = new System.Drawing.Size(114, 18);
			this.lblProductVersionTag.TabIndex = 37;
			this.lblProductVersionTag.Text = "Product Version:";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.InitialImage")));
			this.pictureBox1.Location = new System.Drawing.Point(8, 19);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(243, 160);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 42;
			this.pictureBox1.TabStop = false;
			// 
			// FrmSplash
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(464, 300);
			this.ControlBox = false;
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblMonitorVersion);
			this.Controls.Add(this.lblMonitorVersionTag);
			this.Controls.Add(this.lblCopyright);
			this.Controls.Add(this.lblProductVersion);
			this.Controls.Add(this.lblProductVersionTag);
			this.Controls.Add(this.lblHardwareId);
			this.Controls.Add(this.lblHardwareIdTag);
			this.Controls.Add(this.lblLicenseExpiration);
			this.Controls.Add(this.lblLicenseType);
			this.Controls.Add(this.lblLicenseExpirationTag);
			this.Controls.Add(this.lblLicenseTypeTag);
			this.Controls.Add(this.lblStatus);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FrmSplash";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
