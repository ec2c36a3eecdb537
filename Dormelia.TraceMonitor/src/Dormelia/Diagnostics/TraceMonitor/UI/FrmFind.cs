namespace Dormelia.Diagnostics.TraceMonitor.UI
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// The find pane: docked as a floating content, it holds the search text and options and asks
	/// the controller to find the next or previous match.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class FrmFind : UserControl
	{
		#region private data members

		private Controller		_controller;

		private Label			_lblSearch;
		private TextBox			_txtSearch;
		private CheckBox		_chkMatchCase;
		private CheckBox		_chkWholeWord;
		private Button			_btnFindNext;
		private Button			_btnFindPrev;

		#endregion

		#region constructor(s)...

		/// <summary>
		/// Returns a find pane that searches through the given controller.
		/// </summary>
		public FrmFind(Controller controller)
		{
			// Validate license.
			LicenseManager.Validate(typeof(FrmFind));

			_controller = controller;

			InitializeComponents();
		}

		#endregion

		#region public properties...

		#region public string SearchText { get; }...

		/// <summary>
		/// The text to search for.
		/// </summary>
		public string SearchText
		{
			get { return _txtSearch.Text; }
		}

		#endregion

		#region public bool MatchCase { get; }...

		/// <summary>
		/// True when the search compares case.
		/// </summary>
		public bool MatchCase
		{
			get { return _chkMatchCase.Checked; }
		}

		#endregion

		#region public bool MatchWholeWord { get; }...

		/// <summary>
		/// True when only whole words match.
		/// </summary>
		public bool MatchWholeWord
		{
			get { return _chkWholeWord.Checked; }
		}

		#endregion

		#endregion

		#region private void InitializeComponents()...

		private void InitializeComponents()
		{
			SuspendLayout();

			_lblSearch				= new Label();
			_lblSearch.Text			= Resource.GetString("FrmFind.lblSearch.Text");
			_lblSearch.Location		= new Point(8, 8);
			_lblSearch.Size			= new Size(264, 16);

			_txtSearch				= new TextBox();
			_txtSearch.Location		= new Point(8, 26);
			_txtSearch.Size			= new Size(264, 20);
			_txtSearch.Anchor		= AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_txtSearch.KeyDown		+= new KeyEventHandler(_txtSearch_KeyDown);

			_chkMatchCase			= new CheckBox();
			_chkMatchCase.Text		= Resource.GetString("FrmFind.chkMatchCase.Text");
			_chkMatchCase.Location	= new Point(8, 52);
			_chkMatchCase.Size		= new Size(128, 20);

			_chkWholeWord			= new CheckBox();
			_chkWholeWord.Text		= Resource.GetString("FrmFind.chkWholeWord.Text");
			_chkWholeWord.Location	= new Point(140, 52);
			_chkWholeWord.Size		= new Size(132, 20);

			_btnFindPrev			= new Button();
			_btnFindPrev.Text		= Resource.GetString("FrmFind.btnFindPrev.Text");
			_btnFindPrev.Location	= new Point(72, 80);
			_btnFindPrev.Size		= new Size(96, 24);
			_btnFindPrev.Anchor		= AnchorStyles.Top | AnchorStyles.Right;
			_btnFindPrev.Click		+= new EventHandler(_btnFindPrev_Click);

			_btnFindNext			= new Button();
			_btnFindNext.Text		= Resource.GetString("FrmFind.btnFindNext.Text");
			_btnFindNext.Location	= new Point(176, 80);
			_btnFindNext.Size		= new Size(96, 24);
			_btnFindNext.Anchor		= AnchorStyles.Top | AnchorStyles.Right;
			_btnFindNext.Click		+= new EventHandler(_btnFindNext_Click);

			Controls.Add(_lblSearch);
			Controls.Add(_txtSearch);
			Controls.Add(_chkMatchCase);
			Controls.Add(_chkWholeWord);
			Controls.Add(_btnFindPrev);
			Controls.Add(_btnFindNext);

			Name					= "FrmFind";
			Size					= new Size(280, 112);

			ResumeLayout(false);
		}

		#endregion

		#region event-handler(s)...

		private void _btnFindNext_Click(object sender, EventArgs e)
		{
			_controller.FindNext();
		}

		private void _btnFindPrev_Click(object sender, EventArgs e)
		{
			_controller.FindPrev();
		}

		private void _txtSearch_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter in the text box finds the next match.
			if(e.KeyCode == Keys.Enter)
			{
				e.SuppressKeyPress = true;
				_controller.FindNext();
			}
		}

		#endregion
	}
}
