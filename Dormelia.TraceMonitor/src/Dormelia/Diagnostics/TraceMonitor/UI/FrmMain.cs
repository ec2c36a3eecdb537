/*
 * The main window, which turns menu commands into controller calls, holds one tab per trace
 * session and keeps its menus and status bar in step with the session on view. The constructor
 * builds every control before it creates the controller, passing it this window. The public
 * methods that touch controls check InvokeRequired and call themselves again on the UI thread, so
 * worker threads can use them. UpdateStatus queues its work with BeginInvoke, while the others
 * wait with Invoke. Closing the window asks the controller to close all traces, and the window
 * stays open if that fails.
 */
namespace Dormelia.Diagnostics.TraceMonitor.UI
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;

	using Crownwood.Magic.Controls;
	using Crownwood.Magic.Docking;

	using Dormelia.Diagnostics.TraceMonitor.Connectivity;
	using Dormelia.Diagnostics.TraceMonitor.StateManagement;

	using TabControl = Crownwood.Magic.Controls.TabControl;

	/// <summary>
	/// The main window: the menus that call the controller, the tabs holding the trace
	/// sessions, the docking area for the detail and find views, and the status bar.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class FrmMain : Form
	{
		#region private data members

		/// <summary>
		/// Set only after InitializeComponents, so it is null while the controls are built; menu
		/// delegates read it at click time, and the tab selection handler checks it for null.
		/// </summary>
		private Controller				_controller;

		private TabControl				_tabControl;
		private DockingManager			_dockingManager;

		private MenuStrip				_menuStrip;
		private ToolStripMenuItem		_mnuFile;
		private ToolStripMenuItem		_mnuFileNew;
		private ToolStripMenuItem		_mnuFileOpen;
		private ToolStripMenuItem		_mnuFileSave;
		private ToolStripMenuItem		_mnuFileSaveAs;
		private ToolStripMenuItem		_mnuFileSaveTemplate;
		/// <summary>
		/// Its sub-items are rebuilt each time the File menu opens, and it is disabled when there
		/// are none.
		/// </summary>
		private ToolStripMenuItem		_mnuFileRecentTemplates;
		private ToolStripMenuItem		_mnuFileClose;
		private ToolStripMenuItem		_mnuFileCloseAll;
		private ToolStripMenuItem		_mnuFileExit;
		private ToolStripMenuItem		_mnuEdit;
		private ToolStripMenuItem		_mnuEditCopy;
		private ToolStripMenuItem		_mnuEditClear;
		private ToolStripMenuItem		_mnuEditFind;
		private ToolStripMenuItem		_mnuEditFindNext;
		private ToolStripMenuItem		_mnuEditFindPrev;
		private ToolStripMenuItem		_mnuTrace;
		private ToolStripMenuItem		_mnuTraceStart;
		private ToolStripMenuItem		_mnuTraceStop;
		private ToolStripMenuItem		_mnuTraceProperties;
		/// <summary>
		/// Toggles its own check on click; UpdateStatus overwrites the check from the shown
		/// session's profile.
		/// </summary>
		private ToolStripMenuItem		_mnuTraceAutoScroll;
		private ToolStripMenuItem		_mnuView;
		private ToolStripMenuItem		_mnuViewShowDetails;
		private ToolStripMenuItem		_mnuViewHideDetails;
		private ToolStripMenuItem		_mnuHelp;
		private ToolStripMenuItem		_mnuHelpContents;
		private ToolStripMenuItem		_mnuHelpAbout;

		private StatusStrip				_statusStrip;
		private ToolStripStatusLabel	_statusBarPanel;
		private ToolStripStatusLabel	_statusBarPanelConnections;
		/// <summary>
		/// Hidden until ShowStatusBarCancelButton; a click only sets the controller's
		/// CancelOperation flag.
		/// </summary>
		private ToolStripButton			_btnCancel;

		#endregion

		#region constructor(s)...

		/// <summary>
		/// Builds the main window and its controller.
		/// </summary>
		public FrmMain()
		{
			// Validate license.
			LicenseManager.Validate(typeof(FrmMain));

			// Must come first: it calls UpdateStatus(null), which uses the menu items, and the
			// controller is then given a window whose controls already exist.
			InitializeComponents();

			_controller = new Controller(this);
		}

		#endregion

		#region public properties...

		/// <summary>
		/// The controller doing the work of this window.
		/// </summary>
		public Controller Controller
		{
			get { return _controller; }
		}

		/// <summary>
		/// The tabs, one for each open trace session.
		/// </summary>
		public TabControl TabControl
		{
			get { return _tabControl; }
		}

		/// <summary>
		/// The docking manager hosting the detail and find views in this window.
		/// </summary>
		public DockingManager DockingManager
		{
			get { return _dockingManager; }
		}

		/// <summary>
		/// The status text panel of the status bar.
		/// </summary>
		public ToolStripStatusLabel StatusBarPanel
		{
			get { return _statusBarPanel; }
		}

		/// <summary>
		/// The status bar panel showing the count of active connections.
		/// </summary>
		public ToolStripStatusLabel StatusBarPanelConnections
		{
			get { return _statusBarPanelConnections; }
		}

		#endregion

		#region public methods...

		#region public void ChangeCursor(Cursor cursor)...

		/// <summary>
		/// From another thread, Invoke blocks until the UI thread has set the cursor, so the change
		/// is in place when the call returns.
		/// </summary>
		public void ChangeCursor(Cursor cursor)
		{
			if(InvokeRequired)
			{
				Invoke(new Action<Cursor>(ChangeCursor), cursor);
				return;
			}

			Cursor = cursor;
		}

		#endregion

		#region public void UpdateStatus(TraceSession session)...

		/// <summary>
		/// Shows the session's connection state and enables the commands that apply to it; a
		/// null session means no trace is open.
		/// </summary>
		public void UpdateStatus(TraceSession session)
		{
			// The controller calls this while holding its lock, so another thread hands the work
			// on without waiting for the UI thread.
			if(InvokeRequired)
			{
				BeginInvoke(new Action<TraceSession>(UpdateStatus), session);
				return;
			}

			// Status starts as Disconnected, so with no session, or a session whose
			// SessionConnection is null, Start is enabled and Stop is not.
			bool open		  = (session != null);
			ConnectionStatus status = ConnectionStatus.Disconnected;

			// With an open session but no connection, the status text is left as it was.
			if(open == false)
				_statusBarPanel.Text = Resource.GetString("FrmMain.Status.NoTrace");
			else if(session.SessionConnection != null)
			{
				status					= session.SessionConnection.ConnectionStatus;
				_statusBarPanel.Text	= CtrlListView.ConnectionText(status, session.SessionConnection.Settings);
			}

			_mnuFileSave.Enabled			= open;
			_mnuFileSaveAs.Enabled			= open;
			_mnuFileSaveTemplate.Enabled	= open;
			_mnuFileClose.Enabled			= open;
			_mnuFileCloseAll.Enabled		= open;
			_mnuEditCopy.Enabled			= open;
			_mnuEditClear.Enabled			= open;
			_mnuEditFind.Enabled			= open;
			_mnuEditFindNext.Enabled		= open;
			_mnuEditFindPrev.Enabled		= open;
			// Example: an open session whose connection is Connected gives Start false and Stop
			// true; a disconnected one gives the reverse.
			_mnuTraceStart.Enabled			= open && status == ConnectionStatus.Disconnected;
			_mnuTraceStop.Enabled			= open && status != ConnectionStatus.Disconnected;
			_mnuTraceProperties.Enabled		= open;
			_mnuTraceAutoScroll.Enabled		= open;
			// The open check comes first, so a null session is never dereferenced; a null profile
			// leaves auto scroll unchecked.
			_mnuTraceAutoScroll.Checked		= open && session.SessionProfile != null && session.SessionProfile.AutoScroll;
		}

		#endregion

		#region public void UpdateStatusBarText(string text)...

		public void UpdateStatusBarText(string text)
		{
			if(InvokeRequired)
			{
				Invoke(new Action<string>(UpdateStatusBarText), text);
				return;
			}

			_statusBarPanel.Text = text;
			// Repaints the strip at once, so the text shows even while the UI thread stays busy
			// with a long task.
			_statusStrip.Update();
		}

		#endregion

		#region public void ShowStatusBarCancelButton() / HideStatusBarCancelButton()...

		/// <summary>
		/// Both go through SetCancelButtonVisible, which moves the change to the UI thread.
		/// </summary>
		public void ShowStatusBarCancelButton()
		{
			SetCancelButtonVisible(true);
		}

		public void HideStatusBarCancelButton()
		{
			SetCancelButtonVisible(false);
		}

		#endregion

		#region public void EnableAllFunctions() / DisableAllFunctions()...

		/// <summary>
		/// Only the whole menu strip is toggled; the per-item Enabled values set by UpdateStatus
		/// are kept, so enabling again restores them.
		/// </summary>
		public void EnableAllFunctions()
		{
			SetMenusEnabled(true);
		}

		public void DisableAllFunctions()
		{
			SetMenusEnabled(false);
		}

		#endregion

		#region public DialogResult ShowCustomMessageBox(...)...

		/// <summary>
		/// Shows a message with the given buttons and icon; a detail text can be opened from it.
		/// </summary>
		public DialogResult ShowCustomMessageBox(string title, string message, string detail, DialogButtons buttons, DialogIcon icon)
		{
			if(InvokeRequired)
			{
				// Invoke returns object, hence the cast; a worker thread calling this waits for
				// the user's answer.
				return (DialogResult) Invoke(
					new Func<string, string, string, DialogButtons, DialogIcon, DialogResult>(ShowCustomMessageBox),
					title, message, detail, buttons, icon);
			}

			using(FrmMessage frmMessage = new FrmMessage())
			{
				frmMessage.Title		 = title;
				frmMessage.Message		 = message;
				frmMessage.Detail		 = detail;
				// The Details button is offered only for a non-empty detail text.
				frmMessage.EnableDetail	 = (detail != null && detail.Length > 0);
				frmMessage.DialogButtons = buttons;
				frmMessage.DialogIcon	 = icon;

				// Shown modally with this window as owner; the using block disposes the form once
				// it has answered.
				return frmMessage.ShowDialog(this);
			}
		}

		#endregion

		#endregion

		#region protected overrides...

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Runs after base.OnLoad, so handlers of the Load event have already run.
			_controller.DoApplicationInitialization(true);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The base call raises FormClosing first; if a handler cancelled, the controller is
			// not asked to close traces.
			base.OnFormClosing(e);

			// A false result from CloseAllTraces keeps the window open.
			if(e.Cancel == false && _controller.CloseAllTraces() == false)
				e.Cancel = true;
		}

		#endregion

		#region private methods...

		private void SetCancelButtonVisible(bool visible)
		{
			if(InvokeRequired)
			{
				Invoke(new Action<bool>(SetCancelButtonVisible), visible);
				return;
			}

			_btnCancel.Visible = visible;
		}

		private void SetMenusEnabled(bool enabled)
		{
			if(InvokeRequired)
			{
				Invoke(new Action<bool>(SetMenusEnabled), enabled);
				return;
			}

			_menuStrip.Enabled = enabled;
		}

		/// <summary>
		/// Keys.None sets no shortcut and a null handler adds no Click; the top-level menus use
		/// both.
		/// </summary>
		private ToolStripMenuItem CreateMenuItem(string key, Keys shortcut, EventHandler click)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(Resource.GetString(key));
			if(shortcut != Keys.None)
				item.ShortcutKeys  = shortcut;
			if(click != null)
				item.Click		  += click;
			return item;
		}

		private void InitializeComponents()
		{
			SuspendLayout();

			// File
			_mnuFileNew				= CreateMenuItem("FrmMain.mnuFileNew.Text", Keys.Control | Keys.N, delegate { _controller.NewTrace(); });
			// Each delegate reads _controller only when clicked, so it may still be null while
			// these items are built.
			_mnuFileOpen			= CreateMenuItem("FrmMain.mnuFileOpen.Text", Keys.Control | Keys.O, delegate { _controller.OpenFile(); });
			_mnuFileSave			= CreateMenuItem("FrmMain.mnuFileSave.Text", Keys.Control | Keys.S, delegate { _controller.SaveTrace(false); });
			_mnuFileSaveAs			= CreateMenuItem("FrmMain.mnuFileSaveAs.Text", Keys.None, delegate { _controller.SaveTrace(true); });
			_mnuFileSaveTemplate	= CreateMenuItem("FrmMain.mnuFileSaveTemplate.Text", Keys.None, delegate { _controller.SaveTemplate(); });
			_mnuFileRecentTemplates	= CreateMenuItem("FrmMain.mnuFileRecentTemplates.Text", Keys.None, null);
			_mnuFileClose			= CreateMenuItem("FrmMain.mnuFileClose.Text", Keys.Control | Keys.F4, delegate { _controller.CloseTrace(); });
			// The result of CloseAllTraces is ignored here, unlike in OnFormClosing.
			_mnuFileCloseAll		= CreateMenuItem("FrmMain.mnuFileCloseAll.Text", Keys.None, delegate { _controller.CloseAllTraces(); });
			// Calls Close, so exit goes through OnFormClosing and can be refused there.
			_mnuFileExit			= CreateMenuItem("FrmMain.mnuFileExit.Text", Keys.None, delegate { Close(); });

			_mnuFile				= CreateMenuItem("FrmMain.mnuFile.Text", Keys.None, null);
			_mnuFile.DropDownItems.AddRange(new ToolStripItem[] {
				_mnuFileNew, _mnuFileOpen, _mnuFileRecentTemplates, new ToolStripSeparator(),
				_mnuFileSave, _mnuFileSaveAs, _mnuFileSaveTemplate, new ToolStripSeparator(),
				_mnuFileClose, _mnuFileCloseAll, new ToolStripSeparator(),
				_mnuFileExit });
			// The recent templates are read again each time the File menu opens.
			_mnuFile.DropDownOpening += new EventHandler(MnuFile_DropDownOpening);

			// Edit
			_mnuEditCopy			= CreateMenuItem("FrmMain.mnuEditCopy.Text", Keys.Control | Keys.C, delegate { _controller.CopyToClipboard(); });
			_mnuEditClear			= CreateMenuItem("FrmMain.mnuEditClear.Text", Keys.None, delegate { _controller.ClearCurrentTrace(); });
			_mnuEditFind			= CreateMenuItem("FrmMain.mnuEditFind.Text", Keys.Control | Keys.F, delegate { _controller.ShowFindText(); });
			_mnuEditFindNext		= CreateMenuItem("FrmMain.mnuEditFindNext.Text", Keys.F3, delegate { _controller.FindNext(); });
			_mnuEditFindPrev		= CreateMenuItem("FrmMain.mnuEditFindPrev.Text", Keys.Shift | Keys.F3, delegate { _controller.FindPrev(); });

			_mnuEdit				= CreateMenuItem("FrmMain.mnuEdit.Text", Keys.None, null);
			_mnuEdit.DropDownItems.AddRange(new ToolStripItem[] {
				_mnuEditCopy, _mnuEditClear, new ToolStripSeparator(),
				_mnuEditFind, _mnuEditFindNext, _mnuEditFindPrev });

			// Trace
			_mnuTraceStart			= CreateMenuItem("FrmMain.mnuTraceStart.Text", Keys.F5, delegate { _controller.StartCurrentTrace(); });
			_mnuTraceStop			= CreateMenuItem("FrmMain.mnuTraceStop.Text", Keys.Shift | Keys.F5, delegate { _controller.StopCurrentTrace(); });
			_mnuTraceProperties		= CreateMenuItem("FrmMain.mnuTraceProperties.Text", Keys.None, delegate { _controller.ShowTraceProperties(); });
			_mnuTraceAutoScroll		= CreateMenuItem("FrmMain.mnuTraceAutoScroll.Text", Keys.None, null);
			// CheckOnClick flips Checked before Click handlers run, so the handler below passes
			// the new state.
			_mnuTraceAutoScroll.CheckOnClick = true;
			_mnuTraceAutoScroll.Click += delegate { _controller.SetAutoScroll(_mnuTraceAutoScroll.Checked); };

			_mnuTrace				= CreateMenuItem("FrmMain.mnuTrace.Text", Keys.None, null);
			_mnuTrace.DropDownItems.AddRange(new ToolStripItem[] {
				_mnuTraceStart, _mnuTraceStop, new ToolStripSeparator(),
				_mnuTraceProperties, _mnuTraceAutoScroll });

			// View
			_mnuViewShowDetails		= CreateMenuItem("FrmMain.mnuViewShowDetails.Text", Keys.None, delegate { _controller.ShowDetailView(); });
			_mnuViewHideDetails		= CreateMenuItem("FrmMain.mnuViewHideDetails.Text", Keys.None, delegate { _controller.HideDetailView(); });

			_mnuView				= CreateMenuItem("FrmMain.mnuView.Text", Keys.None, null);
			_mnuView.DropDownItems.AddRange(new ToolStripItem[] { _mnuViewShowDetails, _mnuViewHideDetails });

			// Help
			_mnuHelpContents		= CreateMenuItem("FrmMain.mnuHelpContents.Text", Keys.F1, delegate { _controller.ShowHelp(); });
			_mnuHelpAbout			= CreateMenuItem("FrmMain.mnuHelpAbout.Text", Keys.None, delegate { _controller.ShowAboutView(); });

			_mnuHelp				= CreateMenuItem("FrmMain.mnuHelp.Text", Keys.None, null);
			_mnuHelp.DropDownItems.AddRange(new ToolStripItem[] { _mnuHelpContents, _mnuHelpAbout });

			_menuStrip				= new MenuStrip();
			_menuStrip.Items.AddRange(new ToolStripItem[] { _mnuFile, _mnuEdit, _mnuTrace, _mnuView, _mnuHelp });

			// Status bar
			_statusBarPanel			= new ToolStripStatusLabel();
			// Spring gives this panel the spare width, pushing the cancel button and connection
			// count to the right.
			_statusBarPanel.Spring	= true;
			_statusBarPanel.TextAlign = ContentAlignment.MiddleLeft;

			_btnCancel				= new ToolStripButton(Resource.GetString("FrmMain.btnCancel.Text"));
			_btnCancel.Visible		= false;
			_btnCancel.Click	   += delegate { _controller.CancelOperation = true; };

			// Starts at a count of zero until something updates it.
			_statusBarPanelConnections = new ToolStripStatusLabel(Resource.FormatString("SB_Connection_Count", 0));
			_statusBarPanelConnections.BorderSides = ToolStripStatusLabelBorderSides.Left;

			_statusStrip			= new StatusStrip();
			_statusStrip.Items.AddRange(new ToolStripItem[] { _statusBarPanel, _btnCancel, _statusBarPanelConnections });

			// Tabs
			_tabControl				= new TabControl();
			_tabControl.Dock		= DockStyle.Fill;
			_tabControl.SelectionChanged += new EventHandler(TabControl_SelectionChanged);

			// Docked controls are laid out from the last added to the first: menu and status bar
			// outermost, then the docking manager's bottom area, and the tabs fill what is left.
			Controls.Add(_tabControl);
			_dockingManager			= new DockingManager(this);
			Controls.Add(_statusStrip);
			Controls.Add(_menuStrip);

			MainMenuStrip			= _menuStrip;
			Text					= Resource.GetString("FrmMain.Text");
			ClientSize				= new Size(800, 600);
			StartPosition			= FormStartPosition.WindowsDefaultLocation;

			ResumeLayout(false);
			// ResumeLayout(false) skips the pending layout, so this runs it once for all controls
			// added above.
			PerformLayout();

			// Sets the no-trace text and disables the session commands before the window first
			// shows.
			UpdateStatus(null);
		}

		#endregion

		#region event-handler(s)...

		private void MnuFile_DropDownOpening(object sender, EventArgs e)
		{
			_mnuFileRecentTemplates.DropDownItems.Clear();

			foreach(string path in _controller.GetRecentTemplateFiles())
			{
				// The menu shows the file name without its extension, while the click opens the
				// full path.
				ToolStripMenuItem item	= new ToolStripMenuItem(Path.GetFileNameWithoutExtension(path));
				item.Click			   += delegate { _controller.OpenFile(path); };
				_mnuFileRecentTemplates.DropDownItems.Add(item);
			}

			// An empty list leaves the submenu disabled rather than showing an empty drop-down.
			_mnuFileRecentTemplates.Enabled = (_mnuFileRecentTemplates.DropDownItems.Count > 0);
		}

		private void TabControl_SelectionChanged(object sender, EventArgs e)
		{
			// The status bar and commands follow the session on view.
			if(_controller != null)
				_controller.UpdateState();
		}

		#endregion
	}
}
