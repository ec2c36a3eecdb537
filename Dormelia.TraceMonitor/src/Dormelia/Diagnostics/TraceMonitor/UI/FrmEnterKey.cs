namespace Dormelia.Diagnostics.TraceMonitor.UI
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using Dormelia.Diagnostics.TraceMonitor.ActivationService;

	/// <summary>
	/// Takes a licence key and asks the activation service for the licence file of this machine.
	/// Closes with DialogResult.Yes once a licence file was handed to the licensing runtime.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class FrmEnterKey : Form
	{
		#region private data members

		private Label			_lblKey;
		private TextBox			_txtKey;
		private Label			_lblError;
		private Button			_btnActivate;
		private Button			_btnCancel;

		#endregion

		#region constructor(s)...

		/// <summary>
		/// Returns the key entry dialog.
		/// </summary>
		public FrmEnterKey()
		{
			// Validate license.
			LicenseManager.Validate(typeof(FrmEnterKey));

			InitializeComponents();
		}

		#endregion

		#region internal bool Activate(string key, out string error)...

		/// <summary>
		/// Asks the activation service for the licence file that belongs to the key and this
		/// machine, and hands it to the licensing runtime to validate.
		/// </summary>
		/// <param name="key">The licence key.</param>
		/// <param name="error">Why no licence file was had; null on success.</param>
		/// <returns>True if a licence file was received and handed on; false otherwise.</returns>
		internal bool Activate(string key, out string error)
		{
			error = null;
			try
			{
				ResponseMessage response;
				using(Activation service = new Activation())
					response = service.GetLicenseFileWS(key, Licensing.LicenseServiceManager.GetHardwareId());

				DataResponseMessage dataResponse	= response as DataResponseMessage;
				if(dataResponse != null && dataResponse.Data != null && dataResponse.Data.Length > 0)
				{
					global::Licensing.Core.LicenseManager2.ValidateLicenseFile(dataResponse.Data);
					return true;
				}

				ErrorResponseMessage errorResponse	= response as ErrorResponseMessage;
				if(errorResponse != null)
					error = errorResponse.ErrorMessage;
				else
					error = Resource.GetString("FrmEnterKey.NoLicenseFile");
			}
			catch(Exception e)
			{
				error = e.Message;
			}
			return false;
		}

		#endregion

		#region private void InitializeComponents()...

		private void InitializeComponents()
		{
			SuspendLayout();

			_lblKey					= new Label();
			_lblKey.Text			= Resource.GetString("FrmEnterKey.lblKey.Text");
			_lblKey.Location		= new Point(12, 12);
			_lblKey.Size			= new Size(376, 16);

			_txtKey					= new TextBox();
			_txtKey.Location		= new Point(12, 32);
			_txtKey.Size			= new Size(376, 20);

			_lblError				= new Label();
			_lblError.ForeColor		= Color.Red;
			_lblError.Location		= new Point(12, 60);
			_lblError.Size			= new Size(376, 48);

			_btnActivate			= new Button();
			_btnActivate.Text		= Resource.GetString("FrmEnterKey.btnActivate.Text");
			_btnActivate.Location	= new Point(204, 116);
			_btnActivate.Size		= new Size(88, 24);
			_btnActivate.Click		+= new EventHandler(_btnActivate_Click);

			_btnCancel				= new Button();
			_btnCancel.Text			= Resource.GetString("FrmEnterKey.btnCancel.Text");
			_btnCancel.Location		= new Point(300, 116);
			_btnCancel.Size			= new Size(88, 24);
			_btnCancel.DialogResult	= DialogResult.Cancel;

			Controls.Add(_lblKey);
			Controls.Add(_txtKey);
			Controls.Add(_lblError);
			Controls.Add(_btnActivate);
			Controls.Add(_btnCancel);

			AcceptButton			= _btnActivate;
			CancelButton			= _btnCancel;
			Text					= Resource.GetString("FrmEnterKey.Text");
			FormBorderStyle			= FormBorderStyle.FixedDialog;
			MaximizeBox				= false;
			MinimizeBox				= false;
			ShowInTaskbar			= false;
			StartPosition			= FormStartPosition.CenterParent;
			ClientSize				= new Size(400, 152);
			Name					= "FrmEnterKey";

			ResumeLayout(false);
		}

		#endregion

		#region event-handler(s)...

		private void _btnActivate_Click(object sender, EventArgs e)
		{
			string error;

			_lblError.Text	= string.Empty;
			Cursor			= Cursors.WaitCursor;
			bool activated	= Activate(_txtKey.Text.Trim(), out error);
			Cursor			= Cursors.Default;

			if(activated)
			{
				DialogResult = DialogResult.Yes;
				Close();
			}
			else
				_lblError.Text = error;
		}

		#endregion
	}
}
