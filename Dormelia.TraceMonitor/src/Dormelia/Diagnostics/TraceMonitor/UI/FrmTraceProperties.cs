using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Dormelia.Diagnostics.TraceMonitor.Filtering;
using Dormelia.Diagnostics.TraceMonitor.Presentation;
using Dormelia.Diagnostics.TraceMonitor.StateManagement;

namespace Dormelia.Diagnostics.TraceMonitor.UI
{
	/// <summary>
	/// The trace properties dialog: name, connection, columns, filter rules, message store,
	/// routing and auto-scroll of a profile. The controls are written back into the profile only
	/// when OK or "OK and start" is pressed, and each settings object whose part changed is marked
	/// dirty.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class FrmTraceProperties : System.Windows.Forms.Form
	{
		#region private data members

		private const int			ColComparison		= 1;
		private const int			ColValue			= 2;
		private const int			ColEnabled			= 3;
		private const int			ColInverted			= 4;

		private Controller			_controller;
		private TraceProfile		_profile;
		private bool				_editingEnabled		= true;

		/// <summary>
		/// Working copy of the profile's columns; the move buttons change it, OK copies it back.
		/// </summary>
		private ColumnSettings		_columns;
		private bool				_columnsMoved		= false;

		private System.Windows.Forms.TabControl _tabs;
		private Button				_btnCancel;
		private Button				_btnAddColumn;
		private Button				_btnRemoveColumn;

		internal Button				_btnOk;
		internal Button				_btnOkStart;
		internal TextBox			_txtName;
		internal TextBox			_txtHost;
		internal TextBox			_txtPort;
		internal ComboBox			_cmbRouting;
		internal CheckBox			_chkAutoScroll;
		internal CheckBox			_chkRollOver;
		internal NumericUpDown		_numRollOverLimit;
		internal ListBox			_lstAvailable;
		internal ListBox			_lstSelected;
		internal DataGridView		_gridRules;
		internal CheckBox			_chkApplyOnExisting;

		#endregion

		#region constructor(s)...

		/// <summary>
		/// Creates the dialog; set Profile before showing it.
		/// </summary>
		public FrmTraceProperties(Controller controller)
		{
			LicenseManager.Validate(typeof(FrmTraceProperties));

			_controller = controller;

			InitializeComponent();
		}

		#endregion

		#region public properties...

		/// <summary>
		/// The profile the dialog edits. Setting it fills the controls from it.
		/// </summary>
		public TraceProfile Profile
		{
			get { return _profile; }
			set
			{
				_profile = value;
				LoadProfile();
			}
		}

		/// <summary>
		/// False makes the dialog read-only, as for a session that is connected.
		/// </summary>
		public bool EditingEnabled
		{
			get { return _editingEnabled; }
			set
			{
				_editingEnabled = value;

				// Texts, lists and the rule grid stay readable and scrollable; only changing them
				// is stopped.
				_txtName.ReadOnly			= !value;
				_txtHost.ReadOnly			= !value;
				_txtPort.ReadOnly			= !value;
				_gridRules.ReadOnly			= !value;
				_cmbRouting.Enabled			= value;
				_chkAutoScroll.Enabled		= value;
				_chkRollOver.Enabled		= value;
				_chkApplyOnExisting.Enabled	= value;
				_numRollOverLimit.Enabled	= value && _chkRollOver.Checked;
				_btnOkStart.Enabled			= value;
				UpdateColumnButtons();
			}
		}

		/// <summary>
		/// True when the filter is to be applied to the messages already received.
		/// </summary>
		public bool ApplyOnExisting
		{
			get { return _chkApplyOnExisting.Checked; }
		}

		#endregion

		#region internal methods...

		/// <summary>
		/// Writes the controls into Profile and marks each settings object whose part changed
		/// dirty. The OK and "OK and start" buttons call it.
		/// </summary>
		internal void SaveProfile()
		{
			if(_profile == null || _editingEnabled == false)
				return;

			_profile.ProfileName = _txtName.Text;
			_profile.AutoScroll	 = _chkAutoScroll.Checked;

			// Connection: a host or port never set (null) reads as the empty text its box shows.
			if((_profile.ConnectionSettings.Host ?? "") != _txtHost.Text || (_profile.ConnectionSettings.Port ?? "") != _txtPort.Text)
			{
				_profile.ConnectionSettings.Host  = _txtHost.Text;
				_profile.ConnectionSettings.Port  = _txtPort.Text;
				_profile.ConnectionSettings.Dirty = true;
			}

			// Message store
			int limit = (int) _numRollOverLimit.Value;
			if(_profile.MessageStoreSettings.RollOverEnabled != _chkRollOver.Checked || _profile.MessageStoreSettings.RollOverLimit != limit)
			{
				_profile.MessageStoreSettings.RollOverEnabled = _chkRollOver.Checked;
				_profile.MessageStoreSettings.RollOverLimit	  = limit;
				_profile.MessageStoreSettings.Dirty			  = true;
			}

			// Columns
			if(_columnsMoved)
			{
				CopyColumns(_columns.SelectedColumns, _profile.ColumnSettings.SelectedColumns);
				CopyColumns(_columns.AvailableColumns, _profile.ColumnSettings.AvailableColumns);
				_profile.ColumnSettings.Dirty = true;
			}

			// Routing decides how the filter is applied, so it counts as a filter change.
			MessageRouting routing = (MessageRouting) _cmbRouting.SelectedIndex;
			if(_profile.Routing != routing)
			{
				_profile.Routing				= routing;
				_profile.FilterSettings.Dirty	= true;
			}

			// Filter rules, one grid row each, in the order of the collection.
			FilterRuleCollection rules = _profile.FilterSettings.FilterRules;
			for(int ruleIndex = 0; ruleIndex < rules.Count && ruleIndex < _gridRules.Rows.Count; ruleIndex++)
			{
				if(SaveRule((IFilterRule) rules[ruleIndex], _gridRules.Rows[ruleIndex]))
					_profile.FilterSettings.Dirty = true;
			}
		}

		/// <summary>
		/// Moves the column chosen in the available list to the selected columns.
		/// </summary>
		internal void AddSelectedColumn()
		{
			int index = _lstAvailable.SelectedIndex;
			if(index < 0 || _editingEnabled == false)
				return;

			_columns.MoveAvailToSel(index);
			_columnsMoved = true;
			FillColumnLists();
		}

		/// <summary>
		/// Moves the column chosen in the selected list back to the available columns.
		/// </summary>
		internal void RemoveSelectedColumn()
		{
			int index = _lstSelected.SelectedIndex;
			if(index < 0 || _editingEnabled == false)
				return;

			_columns.MoveSelToAvail(index);
			_columnsMoved = true;
			FillColumnLists();
		}

		#endregion

		#region private methods...

		/// <summary>
		/// Fills the controls from the profile.
		/// </summary>
		private void LoadProfile()
		{
			if(_profile == null)
				return;

			_txtName.Text			= _profile.ProfileName;
			_txtHost.Text			= _profile.ConnectionSettings.Host;
			_txtPort.Text			= _profile.ConnectionSettings.Port;
			_cmbRouting.SelectedIndex = (int) _profile.Routing;
			_chkAutoScroll.Checked	= _profile.AutoScroll;

			_chkRollOver.Checked	= _profile.MessageStoreSettings.RollOverEnabled;
			_numRollOverLimit.Value	= Math.Max(_numRollOverLimit.Minimum, Math.Min(_numRollOverLimit.Maximum, _profile.MessageStoreSettings.RollOverLimit));
			_numRollOverLimit.Enabled = _chkRollOver.Checked && _editingEnabled;

			_columns				= (ColumnSettings) _profile.ColumnSettings.Clone();
			_columnsMoved			= false;
			FillColumnLists();

			_gridRules.Rows.Clear();
			foreach(IFilterRule rule in _profile.FilterSettings.FilterRules)
			{
				int rowIndex = _gridRules.Rows.Add();
				DataGridViewRow row = _gridRules.Rows[rowIndex];

				// Each row offers the comparisons its kind of rule allows.
				DataGridViewComboBoxCell comparison = (DataGridViewComboBoxCell) row.Cells[ColComparison];
				foreach(FilterRuleType ruleType in Enum.GetValues(typeof(FilterRuleType)))
				{
					if(ruleType != FilterRuleType.None && RuleTypeAllowed(rule, ruleType))
						comparison.Items.Add(ruleType.ToString());
				}

				row.SetValues(new object[] {
					rule.AssignedTraceMessageItem.ToString(),
					rule.RuleType.ToString(),
					GetRuleValue(rule),
					rule.Enabled,
					rule.Inverted });
			}
		}

		private void FillColumnLists()
		{
			_lstAvailable.Items.Clear();
			foreach(ColItem col in _columns.AvailableColumns)
				_lstAvailable.Items.Add(col.DisplayName);

			_lstSelected.Items.Clear();
			foreach(ColItem col in _columns.SelectedColumns)
				_lstSelected.Items.Add(col.DisplayName);

			UpdateColumnButtons();
		}

		private void UpdateColumnButtons()
		{
			_btnAddColumn.Enabled	 = _editingEnabled && _lstAvailable.SelectedIndex >= 0;
			_btnRemoveColumn.Enabled = _editingEnabled && _lstSelected.SelectedIndex >= 0;
		}

		private static void CopyColumns(ColCollection source, ColCollection target)
		{
			target.Clear();
			foreach(ColItem col in source)
				target.Add(col);
		}

		/// <summary>
		/// The text shown for the value a rule compares with.
		/// </summary>
		private static string GetRuleValue(IFilterRule rule)
		{
			if(rule is FilterRuleString)
				return ((FilterRuleString) rule).ComparisonText;
			if(rule is FilterRuleLevel)
				return ((FilterRuleLevel) rule).ComparisonLevel.ToString();
			if(rule is FilterRuleNumber)
				return ((FilterRuleNumber) rule).ComparisonNumber.ToString(CultureInfo.CurrentCulture);
			if(rule is FilterRuleDate)
				return ((FilterRuleDate) rule).ComparisonDate.ToString(CultureInfo.CurrentCulture);
			return "";
		}

		/// <summary>
		/// Parses a value text for the rule and stores it. Returns false, storing nothing, when the
		/// text does not fit the rule.
		/// </summary>
		private static bool TrySetRuleValue(IFilterRule rule, string text, bool store)
		{
			if(text == null)
				text = "";

			if(rule is FilterRuleString)
			{
				if(store)
					((FilterRuleString) rule).ComparisonText = text;
				return true;
			}
			if(rule is FilterRuleLevel)
			{
				TraceLevel level;
				if(Enum.TryParse(text.Trim(), true, out level) == false || Enum.IsDefined(typeof(TraceLevel), level) == false)
					return false;
				if(store)
					((FilterRuleLevel) rule).ComparisonLevel = level;
				return true;
			}
			if(rule is FilterRuleNumber)
			{
				int number;
				if(int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out number) == false)
					return false;
				if(store)
					((FilterRuleNumber) rule).ComparisonNumber = number;
				return true;
			}
			if(rule is FilterRuleDate)
			{
				DateTime date;
				if(DateTime.TryParse(text.Trim(), CultureInfo.CurrentCulture, DateTimeStyles.None, out date) == false)
					return false;
				if(store)
					((FilterRuleDate) rule).ComparisonDate = date;
				return true;
			}
			return false;
		}

		/// <summary>
		/// True when the kind of the rule allows the comparison.
		/// </summary>
		private static bool RuleTypeAllowed(IFilterRule rule, FilterRuleType ruleType)
		{
			if(rule is FilterRuleString)
				return FilterRuleString.RuleTypeAllowed(ruleType);
			if(rule is FilterRuleNumber)
				return FilterRuleNumber.RuleTypeAllowed(ruleType);
			if(rule is FilterRuleDate)
				return FilterRuleDate.RuleTypeAllowed(ruleType);
			return false;
		}

		/// <summary>
		/// Writes one grid row into its rule. Returns true when the rule changed.
		/// </summary>
		private static bool SaveRule(IFilterRule rule, DataGridViewRow row)
		{
			bool changed	= false;
			string comparison = Convert.ToString(row.Cells[ColComparison].Value, CultureInfo.InvariantCulture);
			if(comparison != rule.RuleType.ToString())
			{
				rule.RuleType = (FilterRuleType) Enum.Parse(typeof(FilterRuleType), comparison);
				changed		  = true;
			}

			bool enabled	= Convert.ToBoolean(row.Cells[ColEnabled].Value);
			bool inverted	= Convert.ToBoolean(row.Cells[ColInverted].Value);
			string value	= Convert.ToString(row.Cells[ColValue].Value, CultureInfo.CurrentCulture);

			if(value != GetRuleValue(rule) && TrySetRuleValue(rule, value, true))
				changed = true;

			if(rule.Enabled != enabled)
			{
				rule.Enabled = enabled;
				changed		 = true;
			}

			if(rule.Inverted != inverted)
			{
				rule.Inverted = inverted;
				changed		  = true;
			}

			return changed;
		}

		private void InitializeComponent()
		{
			SuspendLayout();

			// General page
			System.Windows.Forms.TabPage pageGeneral = new System.Windows.Forms.TabPage(Resource.GetString("TP_Page_General"));

			_txtName			= new TextBox();
			_txtHost			= new TextBox();
			_txtPort			= new TextBox();
			_cmbRouting			= new ComboBox();
			_chkAutoScroll		= new CheckBox();
			_chkRollOver		= new CheckBox();
			_numRollOverLimit	= new NumericUpDown();

			AddLabeled(pageGeneral, "TP_Label_Name", _txtName, 16, 300);
			AddLabeled(pageGeneral, "TP_Label_Host", _txtHost, 48, 300);
			AddLabeled(pageGeneral, "TP_Label_Port", _txtPort, 80, 80);
			AddLabeled(pageGeneral, "TP_Label_Routing", _cmbRouting, 112, 200);

			_cmbRouting.DropDownStyle = ComboBoxStyle.DropDownList;
			// In the order of MessageRouting, so the selected index is the routing's value.
			_cmbRouting.Items.Add(Resource.GetString("TP_Routing_Disabled"));
			_cmbRouting.Items.Add(Resource.GetString("TP_Routing_PassThrough"));
			_cmbRouting.Items.Add(Resource.GetString("TP_Routing_SoftFiltered"));
			_cmbRouting.Items.Add(Resource.GetString("TP_Routing_HardFiltered"));

			_chkAutoScroll.Text		= Resource.GetString("TP_Check_AutoScroll");
			_chkAutoScroll.Location	= new Point(120, 148);
			_chkAutoScroll.Width	= 300;
			pageGeneral.Controls.Add(_chkAutoScroll);

			_chkRollOver.Text		= Resource.GetString("TP_Check_RollOver");
			_chkRollOver.Location	= new Point(120, 180);
			_chkRollOver.Width		= 200;
			_chkRollOver.CheckedChanged += new EventHandler(_chkRollOver_CheckedChanged);
			pageGeneral.Controls.Add(_chkRollOver);

			_numRollOverLimit.Minimum	= 0;
			_numRollOverLimit.Maximum	= int.MaxValue;
			_numRollOverLimit.Location	= new Point(330, 180);
			_numRollOverLimit.Width		= 100;
			pageGeneral.Controls.Add(_numRollOverLimit);

			// Columns page
			System.Windows.Forms.TabPage pageColumns = new System.Windows.Forms.TabPage(Resource.GetString("TP_Page_Columns"));

			_lstAvailable		= new ListBox();
			_lstSelected		= new ListBox();
			_btnAddColumn		= new Button();
			_btnRemoveColumn	= new Button();

			AddLabel(pageColumns, "TP_Label_Available_Columns", new Point(12, 12), 200);
			_lstAvailable.SetBounds(12, 32, 200, 260);
			_lstAvailable.SelectedIndexChanged += new EventHandler(_lstColumns_SelectedIndexChanged);
			pageColumns.Controls.Add(_lstAvailable);

			AddLabel(pageColumns, "TP_Label_Selected_Columns", new Point(320, 12), 200);
			_lstSelected.SetBounds(320, 32, 200, 260);
			_lstSelected.SelectedIndexChanged += new EventHandler(_lstColumns_SelectedIndexChanged);
			pageColumns.Controls.Add(_lstSelected);

			_btnAddColumn.Text		= Resource.GetString("TP_Button_Add_Column");
			_btnAddColumn.SetBounds(224, 120, 84, 26);
			_btnAddColumn.Click		+= new EventHandler(_btnAddColumn_Click);
			pageColumns.Controls.Add(_btnAddColumn);

			_btnRemoveColumn.Text	= Resource.GetString("TP_Button_Remove_Column");
			_btnRemoveColumn.SetBounds(224, 156, 84, 26);
			_btnRemoveColumn.Click	+= new EventHandler(_btnRemoveColumn_Click);
			pageColumns.Controls.Add(_btnRemoveColumn);

			// Filter page
			System.Windows.Forms.TabPage pageFilter = new System.Windows.Forms.TabPage(Resource.GetString("TP_Page_Filter"));

			_gridRules			= new DataGridView();
			_chkApplyOnExisting	= new CheckBox();

			_gridRules.SetBounds(12, 12, 508, 250);
			_gridRules.AllowUserToAddRows		= false;
			_gridRules.AllowUserToDeleteRows	= false;
			_gridRules.RowHeadersVisible		= false;
			_gridRules.SelectionMode			= DataGridViewSelectionMode.CellSelect;
			_gridRules.Columns.Add(NewTextColumn("TP_Col_Item", 120, true));
			DataGridViewComboBoxColumn comparisonColumn = new DataGridViewComboBoxColumn();
			comparisonColumn.HeaderText	= Resource.GetString("TP_Col_Comparison");
			comparisonColumn.Width		= 120;
			_gridRules.Columns.Add(comparisonColumn);
			_gridRules.Columns.Add(NewTextColumn("TP_Col_Value", 140, false));
			_gridRules.Columns.Add(NewCheckColumn("TP_Col_Enabled"));
			_gridRules.Columns.Add(NewCheckColumn("TP_Col_Inverted"));
			_gridRules.CellValidating			+= new DataGridViewCellValidatingEventHandler(_gridRules_CellValidating);
			pageFilter.Controls.Add(_gridRules);

			_chkApplyOnExisting.Text		= Resource.GetString("TP_Check_ApplyOnExisting");
			_chkApplyOnExisting.Location	= new Point(12, 270);
			_chkApplyOnExisting.Width		= 400;
			pageFilter.Controls.Add(_chkApplyOnExisting);

			// Tabs and buttons
			_tabs = new System.Windows.Forms.TabControl();
			_tabs.SetBounds(8, 8, 544, 340);
			_tabs.TabPages.Add(pageGeneral);
			_tabs.TabPages.Add(pageColumns);
			_tabs.TabPages.Add(pageFilter);

			_btnOk		= NewButton("TP_Button_OK", 224);
			_btnOkStart	= NewButton("TP_Button_OK_Start", 334);
			_btnCancel	= NewButton("TP_Button_Cancel", 444);
			_btnOk.Click		+= new EventHandler(_btnOk_Click);
			_btnOkStart.Click	+= new EventHandler(_btnOkStart_Click);
			_btnCancel.DialogResult = DialogResult.Cancel;

			Controls.Add(_tabs);
			Controls.Add(_btnOk);
			Controls.Add(_btnOkStart);
			Controls.Add(_btnCancel);

			Text			= Resource.GetString("TP_Title");
			ClientSize		= new Size(560, 392);
			FormBorderStyle	= FormBorderStyle.FixedDialog;
			MaximizeBox		= false;
			MinimizeBox		= false;
			ShowInTaskbar	= false;
			StartPosition	= FormStartPosition.CenterParent;
			AcceptButton	= _btnOk;
			CancelButton	= _btnCancel;

			ResumeLayout(false);
		}

		private Button NewButton(string key, int left)
		{
			Button button = new Button();
			button.Text = Resource.GetString(key);
			button.SetBounds(left, 356, 100, 26);
			return button;
		}

		private static void AddLabel(Control parent, string key, Point location, int width)
		{
			Label label		= new Label();
			label.Text		= Resource.GetString(key);
			label.Location	= location;
			label.Width		= width;
			parent.Controls.Add(label);
		}

		private static void AddLabeled(Control parent, string key, Control control, int top, int width)
		{
			AddLabel(parent, key, new Point(12, top + 3), 104);
			control.Location = new Point(120, top);
			control.Width	 = width;
			parent.Controls.Add(control);
		}

		private static DataGridViewColumn NewTextColumn(string key, int width, bool readOnly)
		{
			DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
			column.HeaderText	= Resource.GetString(key);
			column.Width		= width;
			column.ReadOnly		= readOnly;
			column.SortMode		= DataGridViewColumnSortMode.NotSortable;
			return column;
		}

		private static DataGridViewColumn NewCheckColumn(string key)
		{
			DataGridViewCheckBoxColumn column = new DataGridViewCheckBoxColumn();
			column.HeaderText	= Resource.GetString(key);
			column.Width		= 60;
			return column;
		}

		#endregion

		#region event-handler(s)...

		private void _btnOk_Click(object sender, EventArgs e)
		{
			// A value still being edited in the rule grid is taken over first.
			_gridRules.EndEdit();
			SaveProfile();
			// A read-only dialog changes nothing, so its OK answers as Cancel does.
			DialogResult = _editingEnabled ? DialogResult.OK : DialogResult.Cancel;
		}

		private void _btnOkStart_Click(object sender, EventArgs e)
		{
			_gridRules.EndEdit();
			SaveProfile();
			DialogResult = DialogResult.Yes;
		}

		private void _btnAddColumn_Click(object sender, EventArgs e)
		{
			AddSelectedColumn();
		}

		private void _btnRemoveColumn_Click(object sender, EventArgs e)
		{
			RemoveSelectedColumn();
		}

		private void _lstColumns_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateColumnButtons();
		}

		private void _chkRollOver_CheckedChanged(object sender, EventArgs e)
		{
			_numRollOverLimit.Enabled = _chkRollOver.Checked && _editingEnabled;
		}

		private void _gridRules_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			if(e.ColumnIndex != ColValue || _profile == null || e.RowIndex >= _profile.FilterSettings.FilterRules.Count)
				return;

			IFilterRule rule = (IFilterRule) _profile.FilterSettings.FilterRules[e.RowIndex];
			string text		 = Convert.ToString(e.FormattedValue, CultureInfo.CurrentCulture);

			// A value that does not fit the rule's kind is refused, and the cell stays in edit mode.
			if(TrySetRuleValue(rule, text, false) == false)
			{
				_gridRules.Rows[e.RowIndex].ErrorText = Resource.GetString("TP_Error_Invalid_Value");
				e.Cancel = true;
			}
			else
				_gridRules.Rows[e.RowIndex].ErrorText = "";
		}

		#endregion
	}
}
