namespace Dormelia.Diagnostics.TraceMonitor.UI
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// The monitor's own message box: a title, a message, an icon, a set of answer buttons and
	/// an optional detail text that a Details button shows and hides.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class FrmMessage : Form
	{
		#region private data members

		private const int		DetailHeight		= 160;
		private const int		MessageWidth		= 340;

		private PictureBox		_picIcon;
		private Label			_lblMessage;
		private Panel			_pnlMessage;
		private TextBox			_txtDetail;
		private FlowLayoutPanel	_pnlButtons;
		private Button			_btnDetails;

		private string			_detail;
		private bool			_enableDetail		= true;
		private bool			_noToAll			= false;
		private bool			_detailShown		= false;
		private DialogButtons	_dialogButtons		= DialogButtons.OK;
		private DialogIcon		_dialogIcon			= DialogIcon.None;

		#endregion

		#region constructor(s)...

		/// <summary>
		/// Returns a message box with an OK button and no icon.
		/// </summary>
		public FrmMessage()
		{
			// Validate license.
			LicenseManager.Validate(typeof(FrmMessage));

			InitializeComponents();
			CreateButtons();
			UpdateIcon();
		}

		#endregion

		#region public properties...

		#region public string Title { get; set; }...

		/// <summary>
		/// The window caption.
		/// </summary>
		public string Title
		{
			get { return Text; }
			set { Text = value; }
		}

		#endregion

		#region public string Message { get; set; }...

		/// <summary>
		/// The message shown beside the icon.
		/// </summary>
		public string Message
		{
			get { return _lblMessage.Text; }
			set { _lblMessage.Text = value; }
		}

		#endregion

		#region public string Detail { get; set; }...

		/// <summary>
		/// The text of the detail box, shown through the Details button.
		/// </summary>
		public string Detail
		{
			get { return _detail; }
			set
			{
				_detail			= value;
				_txtDetail.Text	= value;
				UpdateDetailButton();
			}
		}

		#endregion

		#region public bool EnableDetail { get; set; }...

		/// <summary>
		/// Allows the Details button (when there is a detail text).
		/// </summary>
		public bool EnableDetail
		{
			get { return _enableDetail; }
			set
			{
				_enableDetail	= value;
				UpdateDetailButton();
			}
		}

		#endregion

		#region public DialogButtons DialogButtons { get; set; }...

		/// <summary>
		/// The set of answer buttons.
		/// </summary>
		public DialogButtons DialogButtons
		{
			get { return _dialogButtons; }
			set
			{
				_dialogButtons	= value;
				CreateButtons();
			}
		}

		#endregion

		#region public DialogIcon DialogIcon { get; set; }...

		/// <summary>
		/// The icon shown beside the message.
		/// </summary>
		public DialogIcon DialogIcon
		{
			get { return _dialogIcon; }
			set
			{
				_dialogIcon		= value;
				UpdateIcon();
			}
		}

		#endregion

		#region public bool NoToAll { get; }...

		/// <summary>
		/// True when the user answered "No to all".
		/// </summary>
		public bool NoToAll
		{
			get { return _noToAll; }
		}

		#endregion

		#endregion

		#region protected override void OnLoad(EventArgs e)...

		/// <summary>
		/// Sizes the window to the message before it shows.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			Size textSize	= TextRenderer.MeasureText(_lblMessage.Text, _lblMessage.Font,
								new Size(MessageWidth, 0), TextFormatFlags.WordBreak);
			int messageHeight	= Math.Max(textSize.Height, 32) + 24;

			_pnlMessage.Height	= messageHeight;
			ClientSize			= new Size(ClientSize.Width, messageHeight + _pnlButtons.Height +
									(_detailShown ? DetailHeight : 0));

			base.OnLoad(e);
		}

		#endregion

		#region private void InitializeComponents()...

		private void InitializeComponents()
		{
			SuspendLayout();

			_picIcon				= new PictureBox();
			_picIcon.Location		= new Point(12, 12);
			_picIcon.Size			= new Size(32, 32);
			_picIcon.SizeMode		= PictureBoxSizeMode.CenterImage;

			_lblMessage				= new Label();
			_lblMessage.Location	= new Point(56, 12);
			_lblMessage.Size		= new Size(MessageWidth, 32);
			_lblMessage.Anchor		= AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			_pnlMessage				= new Panel();
			_pnlMessage.Dock		= DockStyle.Top;
			_pnlMessage.Size		= new Size(MessageWidth + 68, 56);
			_pnlMessage.Controls.Add(_picIcon);
			_pnlMessage.Controls.Add(_lblMessage);

			_txtDetail				= new TextBox();
			_txtDetail.Multiline	= true;
			_txtDetail.ReadOnly		= true;
			_txtDetail.WordWrap		= false;
			_txtDetail.ScrollBars	= ScrollBars.Both;
			_txtDetail.Dock			= DockStyle.Fill;
			_txtDetail.Visible		= false;

			_pnlButtons				= new FlowLayoutPanel();
			_pnlButtons.Dock		= DockStyle.Bottom;
			_pnlButtons.Height		= 40;
			_pnlButtons.Padding		= new Padding(6);
			_pnlButtons.FlowDirection = FlowDirection.RightToLeft;

			_btnDetails				= new Button();
			_btnDetails.Text		= Resource.GetString("FrmMessage.btnDetails.Text");
			_btnDetails.Size		= new Size(88, 24);
			_btnDetails.Click		+= new EventHandler(_btnDetails_Click);

			// Docking runs from the last added control to the first: the buttons take the
			// bottom, the message the top and the detail box what is left between them.
			Controls.Add(_txtDetail);
			Controls.Add(_pnlMessage);
			Controls.Add(_pnlButtons);

			FormBorderStyle			= FormBorderStyle.FixedDialog;
			MaximizeBox				= false;
			MinimizeBox				= false;
			ShowInTaskbar			= false;
			StartPosition			= FormStartPosition.CenterParent;
			ClientSize				= new Size(MessageWidth + 68, 96);
			Name					= "FrmMessage";

			ResumeLayout(false);
		}

		#endregion

		#region private void CreateButtons()...

		/// <summary>
		/// Replaces the answer buttons with those of the current button set.
		/// </summary>
		private void CreateButtons()
		{
			_pnlButtons.Controls.Clear();
			AcceptButton	= null;
			CancelButton	= null;

			Button btnCancel	= null;
			Button first		= null;

			// The panel flows right to left: the last answer is added first.
			switch(_dialogButtons)
			{
				case DialogButtons.OK:
					first		= AddButton("FrmMessage.btnOK.Text", DialogResult.OK);
					btnCancel	= first;
					break;
				case DialogButtons.Cancel:
					first		= AddButton("FrmMessage.btnCancel.Text", DialogResult.Cancel);
					btnCancel	= first;
					break;
				case DialogButtons.OKCancel:
					btnCancel	= AddButton("FrmMessage.btnCancel.Text", DialogResult.Cancel);
					first		= AddButton("FrmMessage.btnOK.Text", DialogResult.OK);
					break;
				case DialogButtons.Yes:
					first		= AddButton("FrmMessage.btnYes.Text", DialogResult.Yes);
					break;
				case DialogButtons.No:
					first		= AddButton("FrmMessage.btnNo.Text", DialogResult.No);
					break;
				case DialogButtons.YesNo:
					AddButton("FrmMessage.btnNo.Text", DialogResult.No);
					first		= AddButton("FrmMessage.btnYes.Text", DialogResult.Yes);
					break;
				case DialogButtons.YesNoCancel:
					btnCancel	= AddButton("FrmMessage.btnCancel.Text", DialogResult.Cancel);
					AddButton("FrmMessage.btnNo.Text", DialogResult.No);
					first		= AddButton("FrmMessage.btnYes.Text", DialogResult.Yes);
					break;
				case DialogButtons.YesNoCancelNoAll:
					btnCancel	= AddButton("FrmMessage.btnCancel.Text", DialogResult.Cancel);
					AddButton("FrmMessage.btnNoToAll.Text", DialogResult.No).Click += new EventHandler(_btnNoToAll_Click);
					AddButton("FrmMessage.btnNo.Text", DialogResult.No);
					first		= AddButton("FrmMessage.btnYes.Text", DialogResult.Yes);
					break;
			}

			_pnlButtons.Controls.Add(_btnDetails);
			UpdateDetailButton();

			AcceptButton	= first;
			CancelButton	= btnCancel;
		}

		#endregion

		#region private Button AddButton(string textKey, DialogResult result)...

		private Button AddButton(string textKey, DialogResult result)
		{
			Button button			= new Button();
			button.Text				= Resource.GetString(textKey);
			button.Size				= new Size(88, 24);
			button.DialogResult		= result;

			_pnlButtons.Controls.Add(button);
			return button;
		}

		#endregion

		#region private void UpdateDetailButton()...

		private void UpdateDetailButton()
		{
			bool canShow			= _enableDetail && _detail != null && _detail.Length > 0;
			_btnDetails.Visible		= canShow;

			if(canShow == false && _detailShown)
				ToggleDetail();
		}

		#endregion

		#region private void UpdateIcon()...

		private void UpdateIcon()
		{
			Icon icon = null;
			switch(_dialogIcon)
			{
				case DialogIcon.Error:		icon = SystemIcons.Error;		break;
				case DialogIcon.Warning:	icon = SystemIcons.Warning;		break;
				case DialogIcon.Info:		icon = SystemIcons.Information;	break;
				case DialogIcon.Question:	icon = SystemIcons.Question;	break;
			}

			_picIcon.Image		= (icon == null) ? null : icon.ToBitmap();
			_picIcon.Visible	= (icon != null);
		}

		#endregion

		#region private void ToggleDetail()...

		/// <summary>
		/// Shows the detail box below the message, or hides it again.
		/// </summary>
		private void ToggleDetail()
		{
			// A flag, not Visible: Visible reads false for every control until the form shows.
			_detailShown		= !_detailShown;
			_txtDetail.Visible	= _detailShown;
			ClientSize			= new Size(ClientSize.Width,
									ClientSize.Height + (_detailShown ? DetailHeight : -DetailHeight));
		}

		#endregion

		#region event-handler(s)...

		private void _btnDetails_Click(object sender, EventArgs e)
		{
			ToggleDetail();
		}

		private void _btnNoToAll_Click(object sender, EventArgs e)
		{
			_noToAll = true;
		}

		#endregion
	}
}
