using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Dormelia.Diagnostics.TraceMonitor.Connectivity;
using Dormelia.Diagnostics.TraceMonitor.Messaging;
using Dormelia.Diagnostics.TraceMonitor.Presentation;
using Dormelia.Diagnostics.TraceMonitor.StateManagement;

namespace Dormelia.Diagnostics.TraceMonitor.UI
{
	/// <summary>
	/// Lists the trace messages of one session, one row each, with the profile's selected columns.
	/// Rows are coloured by message level, and a status line shows the connection and the counts.
	/// Messages may arrive on remoting threads; every public member that touches the grid marshals
	/// itself onto the thread that owns the control.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class CtrlListView : System.Windows.Forms.UserControl
	{
		#region private data members

		private MyDataGridView	_grid;
		private Panel			_statusPanel;
		private Label			_lblConnection;
		private Label			_lblCount;

		private TraceProfile	_profile;
		private Controller		_controller;

		/// <summary>
		/// The count of the session's store, as last reported by the store or the session.
		/// </summary>
		private int				_storeCount				= 0;

		private delegate void InsertMessageDelegate(TraceMessage message, bool updateView);
		private delegate void UpdateStatusDelegate(TraceSession session);
		private delegate void MessageCountDelegate(object sender, MessageCountEventArgs e);

		#endregion

		#region constructor(s)...

		/// <summary>
		/// Creates the list for the given profile. The controller shows the details of a selected
		/// message.
		/// </summary>
		public CtrlListView(TraceProfile profile, Controller controller)
		{
			LicenseManager.Validate(typeof(CtrlListView));

			_profile	= profile;
			_controller	= controller;

			InitializeComponent();
			RefreshColumns();
			_lblConnection.Text = ConnectionText(ConnectionStatus.Disconnected, profile.ConnectionSettings);
			UpdateMessageCount();

			// The handle is made on the creating thread, so InvokeRequired can tell the threads
			// that deliver messages apart from it before the control is shown.
			CreateHandle();
		}

		#endregion

		#region public properties...

		/// <summary>
		/// The profile whose columns, colours and auto-scroll setting the list follows. Setting it
		/// does not rebuild the columns; RefreshColumns does.
		/// </summary>
		public TraceProfile Profile
		{
			get { return _profile; }
			set { _profile = value; }
		}

		/// <summary>
		/// True when the message list has the keyboard focus.
		/// </summary>
		public bool IsFocused
		{
			get { return _grid.Focused; }
		}

		/// <summary>
		/// The number of messages listed.
		/// </summary>
		internal int RowCount
		{
			get { return _grid.Rows.Count; }
		}

		/// <summary>
		/// The grid holding the rows; each row's Tag is its TraceMessage.
		/// </summary>
		internal MyDataGridView Grid
		{
			get { return _grid; }
		}

		/// <summary>
		/// The connection and count texts of the status line.
		/// </summary>
		internal string StatusText
		{
			get { return _lblConnection.Text + " | " + _lblCount.Text; }
		}

		#endregion

		#region public methods...

		#region public void RefreshColumns()...

		/// <summary>
		/// Rebuilds the columns from the profile's selected columns. The rows are removed, because
		/// their cells no longer match; the caller refills them.
		/// </summary>
		public void RefreshColumns()
		{
			if(InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(RefreshColumns));
				return;
			}

			_grid.Rows.Clear();
			_grid.Columns.Clear();

			foreach(ColItem col in _profile.ColumnSettings.SelectedColumns)
			{
				DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
				column.HeaderText	= col.DisplayName;
				column.Width		= col.Width;
				column.SortMode		= DataGridViewColumnSortMode.NotSortable;
				column.ReadOnly		= true;
				_grid.Columns.Add(column);
			}

			UpdateMessageCount();
		}

		#endregion

		#region public void Clear()...

		/// <summary>
		/// Removes every row.
		/// </summary>
		public void Clear()
		{
			if(InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(Clear));
				return;
			}

			_grid.Rows.Clear();
			UpdateMessageCount();
		}

		#endregion

		#region public void InsertMessage(TraceMessage message, bool updateView)...

		/// <summary>
		/// Appends a row for the message, with one cell per selected column and the colours of its
		/// level.
		/// </summary>
		/// <param name="message">Message to list.</param>
		/// <param name="updateView">True for a message arriving live: the count is updated and the
		/// row scrolled into view when AutoScroll is on. A refill passes false and updates once at
		/// its end.</param>
		public void InsertMessage(TraceMessage message, bool updateView)
		{
			if(InvokeRequired)
			{
				BeginInvoke(new InsertMessageDelegate(InsertMessage), new object[] { message, updateView });
				return;
			}

			if(message == null)
				return;

			ColCollection columns	= _profile.ColumnSettings.SelectedColumns;
			object[] cells			= new object[_grid.Columns.Count];

			for(int colIndex = 0; colIndex < cells.Length && colIndex < columns.Count; colIndex++)
			{
				object item		= message.GetItem(((ColItem) columns[colIndex]).TraceMessageItemType);
				cells[colIndex] = (item == null) ? "" : item.ToString();
			}

			int rowIndex			= _grid.Rows.Add(cells);
			DataGridViewRow row		= _grid.Rows[rowIndex];
			row.Tag					= message;
			ColorRow(row, message.Level);

			if(updateView)
			{
				UpdateMessageCount();
				EnsureLastMessageVisible();
			}
		}

		#endregion

		#region public void UpdateMessageCount()...

		/// <summary>
		/// Shows the number of listed and of stored messages in the status line.
		/// </summary>
		public void UpdateMessageCount()
		{
			if(InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(UpdateMessageCount));
				return;
			}

			_lblCount.Text = Resource.FormatString("LV_Status_Message_Count", _grid.Rows.Count, _storeCount);
		}

		#endregion

		#region public void UpdateStatus(TraceSession session)...

		/// <summary>
		/// Shows the session's connection state, host and port, and the count of its store.
		/// </summary>
		public void UpdateStatus(TraceSession session)
		{
			if(session == null)
				return;

			if(InvokeRequired)
			{
				BeginInvoke(new UpdateStatusDelegate(UpdateStatus), new object[] { session });
				return;
			}

			TraceSvrCon connection = session.SessionConnection;
			if(connection != null)
				_lblConnection.Text = ConnectionText(connection.ConnectionStatus, connection.Settings);

			if(session.SessionStore != null)
				_storeCount = session.SessionStore.Count;

			UpdateMessageCount();
		}

		#endregion

		#region public void EnsureLastMessageVisible()...

		/// <summary>
		/// Scrolls the last row into view, only when the profile's AutoScroll is on.
		/// </summary>
		public void EnsureLastMessageVisible()
		{
			if(InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(EnsureLastMessageVisible));
				return;
			}

			// The last row is made current, which scrolls it into view; Mono's grid only records
			// FirstDisplayedScrollingRowIndex without scrolling.
			if(_profile.AutoScroll == true && _grid.Rows.Count > 0 && _grid.Columns.Count > 0)
				_grid.CurrentCell = _grid.Rows[_grid.Rows.Count - 1].Cells[0];
		}

		#endregion

		#region public void HideListView() / ShowListView()...

		/// <summary>
		/// Hides the rows while a long load fills them.
		/// </summary>
		public void HideListView()
		{
			if(InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(HideListView));
				return;
			}

			_grid.Visible = false;
		}

		/// <summary>
		/// Shows the rows again after HideListView.
		/// </summary>
		public void ShowListView()
		{
			if(InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(ShowListView));
				return;
			}

			_grid.Visible = true;
			UpdateMessageCount();
			EnsureLastMessageVisible();
		}

		#endregion

		#region public bool FindText(string text, bool matchCase, bool wholeWord, bool searchUp)...

		/// <summary>
		/// Searches the cell texts of the rows after (or, searching up, before) the selected row and
		/// selects the first row found.
		/// </summary>
		/// <returns>False when the search reached the end of the list without a match.</returns>
		public bool FindText(string text, bool matchCase, bool wholeWord, bool searchUp)
		{
			if(text == null || text.Length == 0)
				return false;

			int rowCount	= _grid.Rows.Count;
			int start		= searchUp ? rowCount : -1;

			DataGridViewRow selected = GetSelectedRow();
			if(selected != null)
				start = selected.Index;

			Regex wordPattern = null;
			if(wholeWord)
			{
				// A whole word has no word character directly before or after it.
				wordPattern = new Regex(@"(?<!\w)" + Regex.Escape(text) + @"(?!\w)",
					matchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
			}

			StringComparison comparison = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			int step = searchUp ? -1 : 1;

			for(int rowIndex = start + step; rowIndex >= 0 && rowIndex < rowCount; rowIndex += step)
			{
				foreach(DataGridViewCell cell in _grid.Rows[rowIndex].Cells)
				{
					string cellText = cell.Value as string;
					if(cellText == null)
						continue;

					bool found = (wordPattern != null) ? wordPattern.IsMatch(cellText) : (cellText.IndexOf(text, comparison) >= 0);
					if(found)
					{
						SelectRow(rowIndex);
						return true;
					}
				}
			}

			return false;
		}

		#endregion

		#region public void CopyToClipboard()...

		/// <summary>
		/// Puts the selected messages on the clipboard as clear text, in list order.
		/// </summary>
		public void CopyToClipboard()
		{
			string text = GetSelectedText();
			if(text.Length > 0)
				Clipboard.SetDataObject(text, true);
		}

		#endregion

		#endregion

		#region event-handler(s)...

		/// <summary>
		/// Receives a message from the session's routing chain (store or filter).
		/// </summary>
		public void IncomingMessageReceivedHandler(object sender, TraceMessageEventArgs args)
		{
			InsertMessage(args.Message, true);
		}

		/// <summary>
		/// The session's store was cleared: the list is cleared with it.
		/// </summary>
		public void MessageStoreCleared(object sender, EventArgs e)
		{
			Clear();
		}

		/// <summary>
		/// The session's store count changed: the status line shows the new count.
		/// </summary>
		public void MessageStoreCountChanged(object sender, MessageCountEventArgs e)
		{
			if(InvokeRequired)
			{
				BeginInvoke(new MessageCountDelegate(MessageStoreCountChanged), new object[] { sender, e });
				return;
			}

			_storeCount = e.Count;
			UpdateMessageCount();
		}

		private void _grid_SelectionChanged(object sender, EventArgs e)
		{
			DataGridViewRow selected = GetSelectedRow();
			if(selected == null || _controller == null)
				return;

			TraceMessage message = selected.Tag as TraceMessage;
			if(message != null)
				_controller.ShowMessageDetails(message.MessageID);
		}

		#endregion

		#region internal / private methods...

		/// <summary>
		/// The clear text of the selected messages, in list order, one after the other.
		/// </summary>
		internal string GetSelectedText()
		{
			StringBuilder text = new StringBuilder();

			foreach(DataGridViewRow row in _grid.Rows)
			{
				if(row.Selected == false)
					continue;

				TraceMessage message = row.Tag as TraceMessage;
				if(message != null)
					text.AppendLine(message.ToClearTextString());
			}

			return text.ToString();
		}

		/// <summary>
		/// The current row when it is selected, else any selected row, else null.
		/// </summary>
		private DataGridViewRow GetSelectedRow()
		{
			if(_grid.CurrentRow != null && _grid.CurrentRow.Selected)
				return _grid.CurrentRow;

			if(_grid.SelectedRows.Count > 0)
				return _grid.SelectedRows[0];

			return null;
		}

		private void SelectRow(int rowIndex)
		{
			DataGridViewRow row = _grid.Rows[rowIndex];

			_grid.ClearSelection();
			if(_grid.Columns.Count > 0)
				_grid.CurrentCell = row.Cells[0];
			row.Selected = true;

			if(row.Displayed == false)
				_grid.FirstDisplayedScrollingRowIndex = rowIndex;
		}

		private void ColorRow(DataGridViewRow row, TraceLevel level)
		{
			ColorCodingSettings colors = _profile.ColorCodingSettings;

			switch(level)
			{
				case TraceLevel.Error:
					row.DefaultCellStyle.BackColor = colors.BackgroundColorError;
					row.DefaultCellStyle.ForeColor = colors.ForegroundColorError;
					break;
				case TraceLevel.Warning:
					row.DefaultCellStyle.BackColor = colors.BackgroundColorWarning;
					row.DefaultCellStyle.ForeColor = colors.ForegroundColorWarning;
					break;
				case TraceLevel.Information:
					row.DefaultCellStyle.BackColor = colors.BackgroundColorInfo;
					row.DefaultCellStyle.ForeColor = colors.ForegroundColorInfo;
					break;
				case TraceLevel.Verbose:
					row.DefaultCellStyle.BackColor = colors.BackgroundColorVerbose;
					row.DefaultCellStyle.ForeColor = colors.ForegroundColorVerbose;
					break;
			}
		}

		/// <summary>
		/// The connection's state with its host and port, as the list and the main window show it.
		/// </summary>
		internal static string ConnectionText(ConnectionStatus status, ConnectionSettings settings)
		{
			string host = (settings == null) ? "" : settings.Host;
			string port = (settings == null) ? "" : settings.Port;

			string key = "LV_Status_Disconnected";
			if(status == ConnectionStatus.Connected)
				key = "LV_Status_Connected";
			else if(status == ConnectionStatus.Pending)
				key = "LV_Status_Pending";

			return Resource.FormatString(key, host, port);
		}

		private void InitializeComponent()
		{
			_grid			= new MyDataGridView();
			_statusPanel	= new Panel();
			_lblConnection	= new Label();
			_lblCount		= new Label();

			SuspendLayout();

			_grid.Dock							= DockStyle.Fill;
			_grid.ReadOnly						= true;
			_grid.AllowUserToAddRows			= false;
			_grid.AllowUserToDeleteRows			= false;
			_grid.AllowUserToResizeRows			= false;
			_grid.RowHeadersVisible				= false;
			_grid.MultiSelect					= true;
			_grid.SelectionMode					= DataGridViewSelectionMode.FullRowSelect;
			_grid.AutoSizeRowsMode				= DataGridViewAutoSizeRowsMode.None;
			_grid.BackgroundColor				= SystemColors.Window;
			_grid.MyDoubleBuffered				= true;
			_grid.SelectionChanged				+= new EventHandler(_grid_SelectionChanged);

			_lblConnection.Dock					= DockStyle.Fill;
			_lblConnection.TextAlign			= ContentAlignment.MiddleLeft;

			_lblCount.Dock						= DockStyle.Right;
			_lblCount.Width						= 220;
			_lblCount.TextAlign					= ContentAlignment.MiddleRight;

			_statusPanel.Dock					= DockStyle.Bottom;
			_statusPanel.Height					= 20;
			_statusPanel.Controls.Add(_lblConnection);
			_statusPanel.Controls.Add(_lblCount);

			Controls.Add(_grid);
			Controls.Add(_statusPanel);

			Name = "CtrlListView";
			Size = new Size(600, 400);

			ResumeLayout(false);
		}

		#endregion
	}
}
