/*
 * An About dialog that shows the tool's version, this machine's hardware id and the current
 * license state, with buttons to buy, activate a key or close. Both constructors validate a
 * license for the form type through LicenseManager before any control is built. After that, the
 * designer layout runs, and then localized resource strings replace the designer text. The Load
 * handler fills in the version, the hardware id and the license labels. Activation shows a
 * key-entry dialog and restarts the program when that dialog returns Yes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dormelia.Diagnostics.TraceMonitor.Licensing;

namespace Dormelia.Diagnostics.TraceMonitor.UI
{
	/// <summary>
	/// FrmAbout: shows information about the trace monitor tool.
	/// </summary>
	[System.ComponentModel.LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class FrmAbout : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Designer-Generated

		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label lblLicenseExpiration;
		private System.Windows.Forms.Label lblLicenseType;
		private System.Windows.Forms.Label lblLicenseExpirationTag;
		private System.Windows.Forms.Label lblLicenseTypeTag;
		private System.Windows.Forms.Label lblCopyright;
		private System.Windows.Forms.Label lblProductVersion;
		private System.Windows.Forms.Label lblProductVersionTag;
		private System.Windows.Forms.Label lblHardwareId;
		private System.Windows.Forms.Label lblHardwareIdTag;
		private System.Windows.Forms.Label lblThanksgiving;
		private System.Windows.Forms.Label lblMonitorVersionTag;
		private System.Windows.Forms.Label lblMonitorVersion;
		private System.Windows.Forms.Button btBuy;
		private System.Windows.Forms.Button btActivate;
		private System.Windows.Forms.LinkLabel linkLabelCoyote;
		private System.Windows.Forms.PictureBox pictureBox1;
		/// <summary>
		/// Created with the components container, so disposing that container also releases the
		/// tooltip.
		/// </summary>
		private System.Windows.Forms.ToolTip ttpHardwareIDLabel;
		#endregion

		// =====================================================================
		// Constructors

		#region FrmAbout
		/// <overloads>Initializes a new instance of the <see cref="FrmAbout" /> class.</overloads>
		/// <summary>
		/// Initializes a new instance of the <see cref="FrmAbout" /> class, 
		/// without a controller.
		/// </summary>
		public FrmAbout()
			: this( null )
		{
			// By the time this runs, the chained constructor has already validated the license and
			// built the form with no controller.
			LicenseManager.Validate( typeof( FrmAbout ) );
		}

		/// <include file='Docs/FrmAbout.xml' path='//Constructor[@name="M:Dormelia.Diagnostics.UI.TraceMonitor.FrmAbout.#ctor(Dormelia.Diagnostics.TraceMonitor.Controller)"]/*' />
		public FrmAbout( Controller controller )
		{
			// LicenseManager.Validate throws LicenseException when the provider named on the class
			// grants no license, so construction stops before any control exists.
			LicenseManager.Validate( typeof( FrmAbout ) );

			// May be null; btActivate_Click then restarts the whole application instead of going
			// through the controller.
			_controller = controller;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, because it writes into the controls created there,
			// including the link target and the hardware id tooltip.
			MyInitializeComponent();
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components is null if InitializeComponent never ran.
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region MyInitializeComponent
		/// <summary>
		/// Initialize the component.
		/// </summary>
		private void MyInitializeComponent()
		{
			SuspendLayout();

			Text = Resource.GetString( "FrmAbout.Text" );
			lblProductVersionTag.Text = Resource.GetString( "FrmAbout.lblProductVersionTag.Text" );
			lblCopyright.Text = Resource.GetString( "FrmAbout.lblCopyright.Text" );
			linkLabelCoyote.Text = Resource.GetString( "FrmAbout.linkLabelCoyote.Text" );
			lblLicenseTypeTag.Text = Resource.GetString( "FrmAbout.lblLicenseTypeTag.Text" );
			lblLicenseExpirationTag.Text = Resource.GetString( "FrmAbout.lblLicenseExpirationTag.Text" );
			lblHardwareIdTag.Text = Resource.GetString( "FrmAbout.lblHardwareIdTag.Text" );
			lblThanksgiving.Text = Resource.GetString( "FrmAbout.lblThanks.Text" );

			// Get the coyote link
			linkLabelCoyote.Links.Add( 0, linkLabelCoyote.Text.Length,
				Resource.GetString( "FrmAbout.linkLabelCoyote.LinkData" ) );

			// Tooltip for hardware id
			ttpHardwareIDLabel.ToolTipTitle = Resource.GetString( "FrmAbout.ttpHardwareIDLabel.ToolTipTitle" );
			ttpHardwareIDLabel.SetToolTip( lblHardwareId, Resource.GetString( "FrmAbout.ttpHardwareIDLabel.ToolTipValue" ) );
			ttpHardwareIDLabel.ToolTipIcon = ToolTipIcon.Info;
			ResumeLayout( false );
		}
		#endregion

		#region InitializeComponent
		/// <summary>
		/// Initialize the component.
		/// </summary>
		private void InitializeComponent()
		{
		    this.components = new System.ComponentModel.Container();
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( Dormelia.Diagnostics.TraceMonitor.UI.FrmAbout ) );
		    this.btnClose = new System.Windows.Forms.Button();
		    this.lblLicenseExpiration = new System.Windows.Forms.Label();
		    this.lblLicenseType = new System.Windows.Forms.Label();
		    this.lblLicenseExpirationTag = new System.Windows.Forms.Label();
		    this.lblLicenseTypeTag = new System.Windows.Forms.Label();
		    this.lblCopyright = new System.Windows.Forms.Label();
		    this.lblProductVersion = new System.Windows.Forms.Label();
		    this.lblProductVersionTag = new System.Windows.Forms.Label();
		    this.lblHardwareId = new System.Windows.Forms.Label();
		    this.lblHardwareIdTag = new System.Windows.Forms.Label();
		    this.lblThanksgiving = new System.Windows.Forms.Label();
		    this.lblMonitorVersionTag = new System.Windows.Forms.Label();
		    this.lblMonitorVersion = new System.Windows.Forms.Label();
		    this.btBuy = new System.Windows.Forms.Button();
		    this.btActivate = new System.Windows.Forms.Button();
		    this.linkLabelCoyote = new System.Windows.Forms.LinkLabel();
		    this.pictureBox1 = new System.Windows.Forms.PictureBox();
		    this.ttpHardwareIDLabel = new System.Windows.Forms.ToolTip( this.components );
		    ( (System.ComponentModel.ISupportInitialize)( this.pictureBox1 ) ).BeginInit();
		    this.SuspendLayout();
		    // 
		    // btnClose
		    // 
		    this.btnClose.BackColor = System.Drawing.SystemColors.Control;
		    this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		    this.btnClose.Font = new System.Drawing.Font( "Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
		    this.btnClose.Location = new System.Drawing.Point( 360, 266 );
		    this.btnClose.Name = "btnClose";
		    this.btnClose.Size = new System.Drawing.Size( 90, 27 );
		    this.btnClose.TabIndex = 17;
		    this.btnClose.Text = "&Close";
		    this.btnClose.UseVisualStyleBackColor = false;
		    this.btnClose.Click += new System.EventHandler( this.btnClose_Click );
		    // 
		    // lblLicenseExpiration
		    // 
		    this.lblLicenseExpiration.BackColor = System.Drawing.Color.Transparent;
		    this.lblLicenseExpiration.Font = new System.Drawing.Font( "Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
		    this.lblLicenseExpiration.ForeColor = System.Drawing.SystemColors.ControlText;
		    this.lblLicenseExpiration.Location = new System.Drawing.Point( 151, 210 );
		    this.lblLicenseExpiration.Name = "lblLicenseExpiration";
		    this.lblLicenseExpiration.Size = new System.Drawing.Size( 170, 18 );
		    this.lblLicenseExpiration.TabIndex = 28;
		    // 
		    // lblLicenseType
		    // 
		    this.lblLicenseType.BackColor = System.Drawing.Color.Transparent;
		    this.lblLicenseType.Font = new System.Drawing.Font( "Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
		    this.lblLicenseType.ForeColor = System.Drawing.SystemColors.ControlText;
		    this.lblLicenseType.Location = new System.Drawing.Point( 151, 186 );
		    this.lblLicenseType.Name = "lblLicenseType";
		    this.lblLicenseType.Size = new System.Drawing.Size( 170, 17 );
		    this.lblLicenseType.TabIndex = 27;
		    // 
		    // lblLicenseExpirationTag
		    // 
		    this.lblLicenseExpirationTag.BackColor = System.Drawing.Color.Transparent;
		    this.lblLicenseExpirationTag.Font = new System.Drawing.Font( "Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
		    this.lblLicenseExpirationTag.ForeColor = System.Drawing.SystemColors.ControlText;
		    this.lblLicenseExpirationTag.Location = new System.Drawing.Point( 18, 211 );
		    this.lblLicenseExpirationTag.Name = "lblLicenseExpirationTag";
		    this.lblLicenseExpirationTag.Size = new System.Drawing.Size( 140, 25 );
		    this.lblLicenseExpirationTag.TabIndex = 26;
		    this.lblLicenseExpirationTag.Text = "License Expiration:";
		    // 
		    // lblLicenseTypeTag
		    // 
		    this.lblLicenseTypeTag.BackColor = System.Drawing.Color.Transparent;
		    this.lblLicenseTypeTag.Font = new System.Drawing.Font( "Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
		    this.lblLicenseTypeTag.ForeColor = System.Drawing.SystemColors.ControlText;
		    this.lblLicenseTypeTag.Location = new System.Drawing.Point( 18, 186 );
		    this.lblLicenseTypeTag.Name = "lblLicenseTypeTag";
		    this.lblLicenseTypeTag.Size = new System.Drawing.Size( 140, 28 );
		    this.lblLicenseTypeTag.TabIndex = 25;
		    this.lblLicenseTypeTag.Text = "License Type:";
		    // 
		    // lblCopyright
		    // 
		    this.lblCopyright.BackColor = System.Drawing.Color.Transparent;
		    this.lblCopyright.Font = new System.Drawing.Font( "Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
		    this.lblCopyright.ForeColor = System.Drawing.SystemColors.ControlText;
		    this.lblCopyright.Location = new System.Drawing.Point( 256, 65 );
		    this.lblCopyright.Name = "lblCopyright";
		    this.lblCopyright.Size = new System.Drawing.Size( 207, 29 );
		    this.lblCopyright.TabIndex = 23;
		    this.lblCopyright.Text = "Copyright (c) 2002-2003 Jalvolix, Inc.";
		    // 
		    // lblProductVersion
		    // 
		    this.lblProductVersion.BackColor = System.Drawing.Color.Transparent;
		    this.lblProductVersion.Font = new System.Drawing.Font( "Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
		    this.lblProductVersion.ForeColor = System.Drawing.SystemColors.ControlText;
		    this.lblProductVersion.Location = new System.Drawing.Point( 373, 22 );
		    this.lblProductVersion.Name = "lblProductVersion";
		    this.lblProductVersion.Size = new System.Drawing.Size( 88, 18 );
		    this.lblProductVersion.TabIndex = 22;
		    this.lblProductVersion.Text = "2.6";
		    // 
		    // lblProductVersionTag
		    // 
		    this.lblProductVersionTag.BackColor = System.Drawing.Color.Transparent;
		    this.lblProductVersionTag.Font = new System.Drawing.Font( "Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
		    this.lblProductVersionTag.ForeColor = System.Drawing.SystemColors.ControlText;
		    this.lblProductVersionTag.Location = new System.Drawing.Point( 257, 22 );
		    this.lblProductVersionTag.Name = "lblProductVersionTag";
		    this.lblProductVersionTag.Size = new System.Drawing.Size( 114, 18 );
		    this.lblProductVersionTag.TabIndex = 21;
		    this.lblProductVersionTag.Text = "Product version:";
		    // 
		    // lblHardwareId
		    // 
		    this.lblHardwareId.BackColor = System.Drawing.Color.Transparent;
		    this.lblHardwareId.Cursor = System.Windows.Forms.Cursors.Hand;
		    this.lblHardwareId.Font = new System.Drawing.Font( "Tahoma", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
		    this.lblHardwareId.ForeColor = System.Drawing.SystemColors.ControlText;
		    this.lblHardwareId.Location = new System.Drawing.Point( 151, 233 );
		    this.lblHardwareId.Name = "lblHardwareId";
		    this.lblHardwareId.Size = new System.Drawing.Size( 300, 18 );
		    this.lblHardwareId.TabIndex = 32;
		    this.lblHardwareId.Text = "Hardware Id";
		    this.ttpHardwareIDLabel.SetToolTip( this.lblHardwareId, "You will need this if you purchase coyote." );
		    this.lblHardwareId.Click += new System.EventHandler( this.lblHardwareId_Click );
		    // 
		    // lblHardwareIdTag
		    // 
		    this.lblHardwareIdTag.BackColor = System.Drawing.Color.Transparent;
		    this.lblHardwareIdTag.Font = new System.Drawing.Font( "Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
		    this.lblHardwareIdTag.ForeColor = System.Drawing.SystemColors.ControlText;
		    this.lblHardwareIdTag.Location = new System.Drawing.Point( 18, 234 );
		    this.lblHardwareIdTag.Name = "lblHardwareIdTag";
		    this.lblHardwareIdTag.Size = new System.Drawing.Size( 140, 23 );
		    this.lblHardwareIdTag.TabIndex = 31;
		    this.lblHardwareIdTag.Text = "Hardware Id:";
		    // 
		    // lblThanksgiving
		    // 
		    this.lblThanksgiving.BackColor = System.Drawing.Color.Transparent;
		    this.lblThanksgiving.Font = new System.Drawing.Font( "Tahoma", 7F );
		    this.lblThanksgiving.ForeColor = System.Drawing.Color.DimGray;
		    this.lblThanksgiving.Location = new System.Drawing.Point( 257, 131 );
		    this.lblThanksgiving.Name = "lblThanksgiving";
		    this.lblThanksgiving.Size = new System.Drawing.Size( 193, 44 );
		    this.lblThanksgiving.TabIndex = 33;
		    this.lblThanksgiving.Text = "\'Coyote Trace Monitor\' was inspired by Log4Net; we would like to give our thanks h" +
		        "ere.";
		    // 
		    // lblMonitorVersionTag
		    // 
		    this.lblMonitorVersionTag.BackColor = System.Drawing.Color.Transparent;
		    this.lblMonitorVersionTag.Font = new System.Drawing.Font( "Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
		    this.lblMonitorVersionTag.ForeColor = System.Drawing.SystemColors.ControlText;
		    this.lblMonitorVersionTag.Location = new System.Drawing.Point( 257, 40 );
		    this.lblMonitorVersionTag.Name = "lblMonitorVersionTag";
		    this.lblMonitorVersionTag.Size = new System.Drawing.Size( 114, 18 );
		    this.lblMonitorVersionTag.TabIndex = 34;
		    this.lblMonitorVersionTag.Text = "Monitor version:";
		    // 
		    // lblMonitorVersion
		    // 
		    this.lblMonitorVersion.BackColor = System.Drawing.Color.Transparent;
		    this.lblMonitorVersion.Font = new System.Drawing.Font( "Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
		    this.lblMonitorVersion.ForeColor = System.Drawing.SystemColors.ControlText;
		    this.lblMonitorVersion.Location = new System.Drawing.Point( 373, 40 );
		    this.lblMonitorVersion.Name = "lblMonitorVersion";
		    this.lblMonitorVersion.Size = new System.Drawing.Size( 88, 18 );
		    this.lblMonitorVersion.TabIndex = 35;
		    this.lblMonitorVersion.Text = "2.0";
		    // 
		    // btBuy
		    // 
		    this.btBuy.BackColor = System.Drawing.SystemColors.Control;
		    this.btBuy.Font = new System.Drawing.Font( "Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
		    this.btBuy.Location = new System.Drawing.Point( 255, 266 );
		    this.btBuy.Name = "btBuy";
		    this.btBuy.Size = new System.Drawing.Size( 90, 27 );
		    this.btBuy.TabIndex = 36;
		    this.btBuy.Text = "&Buy now ...";
		    this.btBuy.UseVisualStyleBackColor = false;
		    this.btBuy.Click += new System.EventHandler( this.btBuy_Click );
		    // 
		    // btActivate
		    // 
		    this.btActivate.BackColor = System.Drawing.SystemColors.Control;
		    this.btActivate.Font = new System.Drawing.Font( "Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
		    this.btActivate.Location = new System.Drawing.Point( 151, 266 );
		    this.btActivate.Name = "btActivate";
		    this.btActivate.Size = new System.Drawing.Size( 90, 27 );
		    this.btActivate.TabIndex = 37;
		    this.btActivate.Text = "&Activate ...";
		    this.btActivate.UseVisualStyleBackColor = false;
		    this.btActivate.Click += new System.EventHandler( this.btActivate_Click );
		    // 
		    // linkLabelCoyote
		    // 
		    this.linkLabelCoyote.AutoSize = true;
		    this.linkLabelCoyote.BackColor = System.Drawing.Color.Transparent;
		    this.linkLabelCoyote.Font = new System.Drawing.Font( "Tahoma", 11.25F );
		    this.linkLabelCoyote.LinkColor = System.Drawing.Color.DimGray;
		    this.linkLabelCoyote.Location = new System.Drawing.Point( 257, 99 );
		    this.linkLabelCoyote.Name = "linkLabelCoyote";
		    this.linkLabelCoyote.Size = new System.Drawing.Size( 130, 18 );
		    this.linkLabelCoyote.TabIndex = 38;
		    this.linkLabelCoyote.TabStop = true;
		    this.linkLabelCoyote.Text = "jalvolix.com/coyote";
		    this.linkLabelCoyote.VisitedLinkColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 155 ) ) ) ), ( (int)( ( (byte)( 164 ) ) ) ), ( (int)( ( (byte)( 195 ) ) ) ) );
		    this.linkLabelCoyote.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.linkLabelCoyote_LinkClicked );
		    // 
		    // pictureBox1
		    // 
		    this.pictureBox1.Image = ( (System.Drawing.Image)( resources.GetObject( "pictureBox1.Image" ) ) );
		    this.pictureBox1.InitialImage = ( (System.Drawing.Image)( resources.GetObject( "pictureBox1.InitialImage" ) ) );
		    this.pictureBox1.Location = new System.Drawing.Point( 8, 19 );
		    this.pictureBox1.Name = "pictureBox1";
		    this.pictureBox1.Size = new System.Drawing.Size( 243, 160 );
		    this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
		    this.pictureBox1.TabIndex = 40;
		    this.pictureBox1.TabStop = false;
		    // 
		    // FrmAbout
		    // 
		    this.AcceptButton = this.btnClose;
		    this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
		    this.BackColor = System.Drawing.Color.White;
		    this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
		    this.CancelButton = this.btnClose;
		    this.ClientSize = new System.Drawing.Size( 468, 310 );
		    this.Controls.Add( this.pictureBox1 );
		    this.Controls.Add( this.linkLabelCoyote );
		    this.Controls.Add( this.btActivate );
		    this.Controls.Add( this.btBuy );
		    this.Controls.Add( this.lblMonitorVersion );
		    this.Controls.Add( this.lblMonitorVersionTag );
		    this.Controls.Add( this.lblThanksgiving );
		    this.Controls.Add( this.lblHardwareId );
		    this.Controls.Add( this.lblHardwareIdTag );
		    this.Controls.Add( this.lblLicenseExpiration );
		    this.Controls.Add( this.lblLicenseType );
		    this.Controls.Add( this.lblLicenseExpirationTag );
		    this.Controls.Add( this.lblLicenseTypeTag );
		    this.Controls.Add( this.lblCopyright );
		    this.Controls.Add( this.lblProductVersion );
		    this.Controls.Add( this.lblProductVersionTag );
		    this.Controls.Add( this.btnClose );
		    this.DoubleBuffered = true;
		    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
		    this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
		    this.Name = "FrmAbout";
		    this.ShowInTaskbar = false;
		    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		    this.Text = "FrmAbout";
		    this.Load += new System.EventHandler( this.FrmAbout_Load );
		    ( (System.ComponentModel.ISupportInitialize)( this.pictureBox1 ) ).EndInit();
		    this.ResumeLayout( false );
		    this.PerformLayout();
		}
		#endregion

		#region FrmAbout_Load
		/// <summary>
		/// Form Load event.
		/// </summary>
		private void FrmAbout_Load( object sender, System.EventArgs e )
		{
			// Layout is suspended while several labels change text, so the form lays out once at
			// ResumeLayout.
			SuspendLayout();

			// Overwrites the designer's placeholder with the version read from the static
			// Controller property.
			lblMonitorVersion.Text = Controller.AssemblyFileVersion;

			// Display hardware id
			lblHardwareId.Text = LicenseServiceManager.GetHardwareId();

			// Display license status
			DisplayLicenseStatus();

			ResumeLayout();
		}
		#endregion

		// =====================================================================
		// UI Method handlers

		#region linkLabelCoyote_LinkClicked
		/// <summary>
		/// Link label to the Coyote web site.
		/// </summary>
		private void linkLabelCoyote_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			// Marks the clicked link as visited so it takes VisitedLinkColor. Its target is the
			// resource string attached across the whole label text in MyInitializeComponent.
			linkLabelCoyote.Links[ linkLabelCoyote.Links.IndexOf( e.Link ) ].Visited = true;
			System.Diagnostics.Process.Start( e.Link.LinkData.ToString() );
		}
		#endregion

		#region Close button click handler
		/// <summary>
		/// Close the form.
		/// </summary>
		private void btnClose_Click( object sender, System.EventArgs e )
		{
			// btnClose is also the Accept and Cancel button and carries DialogResult.Cancel, so
			// Enter or Escape close a modal dialog too.
			Close();
		}
		#endregion

		#region btnActivate_Click
		private Controller	_controller;
		/// <summary>
		/// Activate a key.
		/// </summary>
		private void btActivate_Click( object sender, System.EventArgs e )
		{
			FrmEnterKey frm = new FrmEnterKey();
			DialogResult dr = frm.ShowDialog();
			// Only Yes triggers a restart, so the new license state takes effect; any other result
			// leaves this dialog open as it was.
			if( dr == DialogResult.Yes )
			{
				if( _controller != null )
				{
					_controller.Restart();
				}
				else
				{
					Application.Restart();
				}
			}
		}
		#endregion

		#region DisplayLicenseStatus
		/// <summary>
		/// Display license status.
		/// </summary>
		private void DisplayLicenseStatus()
		{
			// The first branch that matches sets the expiration text. If no branch matches, the
			// label keeps its designer text, which is empty.
			if( MonitorLicenseContext.GetCurrent().GetLicenseStatus() == Connectivity.LicenseState.Licensed )
			{
				lblLicenseExpiration.Text = "N/A";
			}
			else if( MonitorLicenseContext.GetCurrent().IsCompensationEvaluation() == true &&
				MonitorLicenseContext.GetCurrent().HasExpirationDate() == true )
			{
				// Calc the force shutdown time
				if( MonitorLicenseContext.GetCurrent().GetExpirationDate() >
					DateTime.Now.AddDays( MonitorLicenseContext.GetCurrent().GetEvaluationDays() ) == true )
				{
					// When the expiration date lies beyond now plus the evaluation days, the
					// remaining days are shown instead; for example, 30 evaluation days with 12
					// elapsed gives "18 day(s) left.".
					lblLicenseExpiration.Text =
						Convert.ToString( MonitorLicenseContext.GetCurrent().GetEvaluationDays() -
						MonitorLicenseContext.GetCurrent().GetElapsedEvaluationDays() ) + " day(s) left.";

				}
				else
				{
					// Display the expire time
					lblLicenseExpiration.Text =
						MonitorLicenseContext.GetCurrent().GetExpirationDate().ToShortDateString();
				}
			}
			else if( MonitorLicenseContext.GetCurrent().IsCompensationEvaluation() == true &&
				MonitorLicenseContext.GetCurrent().HasExpirationDate() == false )
			{
				// With no expiration date, remaining days are evaluation days minus elapsed days.
				lblLicenseExpiration.Text = Convert.ToString(
					MonitorLicenseContext.GetCurrent().GetEvaluationDays() -
					MonitorLicenseContext.GetCurrent().GetElapsedEvaluationDays() ) + " day(s) left.";
			}
			else if( MonitorLicenseContext.GetCurrent().HasExpirationDate() == true &&
				MonitorLicenseContext.GetCurrent().IsCompensationEvaluation() == false)
			{
				lblLicenseExpiration.Text = MonitorLicenseContext.GetCurrent().GetExpirationDate().ToShortDateString();
			}

			// The type label is set separately. EvaluationMode reads "Demo", and EvaluationExpired
			// also replaces whatever expiration text was set above with "Expired".
			if( MonitorLicenseContext.GetCurrent().GetLicenseStatus() ==
				Connectivity.LicenseState.EvaluationMode  )
			{
				lblLicenseType.Text = "Demo";
				return;
			}
			else if( MonitorLicenseContext.GetCurrent().GetLicenseStatus() ==
				Connectivity.LicenseState.EvaluationExpired )
			{
				lblLicenseType.Text = MonitorLicenseContext.GetCurrent().GetLicenseStatus().ToString();
				lblLicenseExpiration.Text = "Expired";
				return;
			}
			// Any other state, including Licensed, shows the enum name.
			lblLicenseType.Text = MonitorLicenseContext.GetCurrent().GetLicenseStatus().ToString();
		}
		#endregion

		#region Buy the product
		/// <summary>
		/// Open the web site to buy the product.
		/// </summary>
		private void btBuy_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The buy page address comes from resources; any failure to look it up or launch
				// it is swallowed, so the click then does nothing.
				string url = Resource.GetString( "FrmAbout.buyit.url" );
				System.Diagnostics.Process.Start( url );
			}
			catch( System.Exception ) {}
		}
		#endregion

		#region lblHardwareId_Click
		/// <summary>
		/// The Hardware Id was clicked, 
		/// add the Hardware Id to the clipboard.
		/// </summary>
		private void lblHardwareId_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Lets the user paste the hardware id; clipboard errors are ignored and leave the
				// clipboard unchanged.
				Clipboard.SetText( lblHardwareId.Text );
			}
			catch( System.Exception ) {}
		}
		#endregion
	}
}
