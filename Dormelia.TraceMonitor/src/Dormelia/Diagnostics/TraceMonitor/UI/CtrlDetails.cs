/*
 * Shows the fields of one TraceMessage in two interchangeable views: a two-column grid and a
 * read-only rich text block, chosen through a combo box. DisplayMessageDetails fills both views on
 * every call, so switching views never needs a refill. A right-click popup menu and Ctrl key
 * combinations both lead to the same copy, clear, select-all and word-wrap actions. Select-all and
 * word-wrap act only while the text view (combo index 1) is selected. The constructor must run
 * InitializeComponent before MyInitializeComponent, because the latter uses the controls and image
 * list the former creates.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Configuration;

using Crownwood.Magic.Menus;
using ProtectedStrings;


namespace Dormelia.Diagnostics.TraceMonitor.UI
{
	/// <summary>
	/// Licensing is checked through MonitorLicenseProvider when the constructor calls
	/// LicenseManager.Validate.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class CtrlDetails : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;

		#region instance variables
		
		private System.Windows.Forms.ListView	_lstDetails;
		private MenuCommand						_menuCopy;
		private MenuCommand						_menuSelectAll;
		private MenuCommand						_menuClear;
		private MenuCommand						_menuWordwrapOn;
		private MenuCommand						_menuSep1;
		private PopupMenu						_contextMenu;

		/// <summary>
		/// Row labels shared by the grid and the text view, loaded once in the constructor so both
		/// views show the same names.
		/// </summary>
		private readonly string _messageItemLevel;
		private readonly string _messageItemBody;
		private readonly string _messageItemMachine;
		private readonly string _messageItemCategory;
		private readonly string _messageItemWindowsIdentity;
		private readonly string _messageItemType;
		private readonly string _messageItemId;
		private readonly string _messageItemAdditionaInfo;
		private readonly string _messageItemAppDomain;
		private readonly string _messageItemMethod;
		private readonly string _messageItemThreadIdentity;
		private readonly string _messageItemTimeStamp;
		private System.Windows.Forms.ComboBox _cmbView;
		private System.Windows.Forms.RichTextBox _txtDetails;
		private System.Windows.Forms.ImageList _imageListMenu;
		/// <summary>
		/// Read from the application settings; if the key is absent this is null, and
		/// DateTime.ToString(null) then falls back to the general "G" format.
		/// </summary>
		private readonly string _dateTimeFormat;
		#endregion

		#region public interface
		/// <summary>
		/// LicenseManager.Validate throws when no valid license is granted, so nothing after it
		/// runs for an unlicensed control.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CtrlDetails()
		{
			// Validate license at the start of the control's constructor
			System.ComponentModel.LicenseManager.Validate( typeof ( CtrlDetails ) );
			
			global::Licensing.Bootstrap.Initializer.EnsureInitialized();
			
			this._messageItemLevel = Resource.GetString(StringTable.Get(13396));

			this._messageItemBody = Resource.GetString(StringTable.Get(13486));

			this._messageItemMachine = Resource.GetString(StringTable.Get(13574));

			this._messageItemCategory = Resource.GetString(StringTable.Get(13676));

			this._messageItemWindowsIdentity = Resource.GetString(StringTable.Get(13772));

			this._messageItemType = Resource.GetString(StringTable.Get(13890));

			this._messageItemId = Resource.GetString(StringTable.Get(13986));

			this._messageItemAdditionaInfo = Resource.GetString(StringTable.Get(14070));

			this._messageItemAppDomain = Resource.GetString(StringTable.Get(14178));

			this._messageItemMethod = Resource.GetString(StringTable.Get(14284));

			this._messageItemThreadIdentity = Resource.GetString(StringTable.Get(14384));

			this._messageItemTimeStamp = Resource.GetString(StringTable.Get(14500));

			this._dateTimeFormat = ConfigurationManager.AppSettings[StringTable.Get(14598)];


			// The order matters: MyInitializeComponent adds columns, combo items and menu images
			// to objects that only exist once InitializeComponent has run.
			InitializeComponent();
			MyInitializeComponent();
		}

		/// <summary>
		/// The Copy and Clear commands take images 0 and 1 from _imageListMenu. The second column
		/// starts at the full control width and is narrowed by CtrlDetails_Resize. Setting
		/// SelectedIndex to 1 raises SelectedIndexChanged, which makes the text view the visible
		/// one.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void MyInitializeComponent()
		{
			// Context Menu 
			this._contextMenu		= new PopupMenu();
			
			this._menuCopy			= new MenuCommand(Resource.GetString(StringTable.Get(12078)), this._imageListMenu, 0, Shortcut.CtrlC);
			
			this._menuClear			= new MenuCommand(Resource.GetString(StringTable.Get(12146)), this._imageListMenu, 1, Shortcut.CtrlD);
			
			this._menuWordwrapOn			= new MenuCommand(Resource.GetString(StringTable.Get(12212)), Shortcut.CtrlW);
			
			this._menuSelectAll		= new MenuCommand(Resource.GetString(StringTable.Get(12288)), Shortcut.CtrlA);
			this._menuSep1				= new MenuCommand(StringTable.Get(12362));
			
			this._contextMenu.MenuCommands.AddRange(new MenuCommand[] { this._menuCopy, this._menuClear, this._menuSelectAll, this._menuSep1, this._menuWordwrapOn});
			
			
			this._lstDetails.Columns.Add(Resource.GetString(StringTable.Get(12368)), 150, HorizontalAlignment.Left);
			
			this._lstDetails.Columns.Add(Resource.GetString(StringTable.Get(12462)), base.Width, HorizontalAlignment.Left);
			
			this._cmbView.Items.Add(Resource.GetString(StringTable.Get(12558)));
			
			this._cmbView.Items.Add(Resource.GetString(StringTable.Get(12636)));
			this._cmbView.SelectedIndex = 1;
			this.EnableDisableContextMenuItems();

		}
		#endregion

		#region public properties
		/// <summary>
		/// Only the grid and the text box count; focus on the view combo box yields false.
		/// </summary>
		public bool IsFocused
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{
				if (this._lstDetails.Focused || this._txtDetails.Focused)
					return true;

				return false;
			}
		}

		#endregion
		
		#region protected methods 
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region private methods

		/// <summary>
		/// Builds the text view with the same fields and order as the grid. Unlike the grid, the
		/// body is appended with its line breaks intact. The box is emptied first, so if a format
		/// call throws, the box is left blank instead of showing the previous message.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void FillTextBox(TraceMessage message)
		{
			this._txtDetails.Text = "";
			StringBuilder messageSb = new StringBuilder(512);

			messageSb.AppendFormat(StringTable.Get(12714), this._messageItemTimeStamp, message.TimeStamp.ToString(this._dateTimeFormat));

			messageSb.AppendFormat(StringTable.Get(12738), this._messageItemLevel, message.Level);

			messageSb.AppendFormat(StringTable.Get(12764), this._messageItemMachine, message.MachineName);

			messageSb.AppendFormat(StringTable.Get(12790), this._messageItemAppDomain, message.AppDomainName);

			messageSb.AppendFormat(StringTable.Get(12816), this._messageItemType, message.TypeName);

			messageSb.AppendFormat(StringTable.Get(12842), this._messageItemMethod, message.MethodName);

			messageSb.AppendFormat(StringTable.Get(12868), this._messageItemWindowsIdentity, message.WindowsIdentityName);

			messageSb.AppendFormat(StringTable.Get(12894), this._messageItemThreadIdentity, message.ThreadIdentityName);

			messageSb.AppendFormat(StringTable.Get(12920), this._messageItemCategory, message.Category);

			messageSb.AppendFormat(StringTable.Get(12946), this._messageItemBody);
			messageSb.Append(StringTable.Get(12962));
			messageSb.Append(message.Body);
			messageSb.Append(StringTable.Get(13044));

			// With no additional information, the whole section, its heading included, is left
			// out.
			if (message.AdditionalInformation != null)
			{

				messageSb.AppendFormat(StringTable.Get(13124), this._messageItemAdditionaInfo);
				foreach (string key in message.AdditionalInformation)
					messageSb.AppendFormat(StringTable.Get(13142), key, message.AdditionalInformation[key]);
			}
			this._txtDetails.Text = messageSb.ToString();

		}

		/// <summary>
		/// WordWrap and the menu check mark are always flipped together so they stay in step. In
		/// the grid view (index 0) the call does nothing.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void HandleWordWrapToggleEvent()
		{
			if (this._cmbView.SelectedIndex == 1)
			{
				if (this._menuWordwrapOn.Checked == true)
				{
					this._txtDetails.WordWrap = false;
					this._menuWordwrapOn.Checked = false;
				}
				else
				{
					this._txtDetails.WordWrap = true;
					this._menuWordwrapOn.Checked	= true;
				}
			}

		}
		/// <summary>
		/// Does nothing while the grid view is shown; the menu item is also disabled there.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void HandleSelectAllEvent()
		{
			if (this._cmbView.SelectedIndex == 1)
				this._txtDetails.SelectAll();
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void HandleClearEvent()
		{
			this.ClearViews();
		}

		/// <summary>
		/// Public so a host can empty the display; the chosen view and the word-wrap state are left
		/// as they are.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ClearViews()
		{
			this._lstDetails.Items.Clear();
			this._txtDetails.Text = "";
		}


		/// <summary>
		/// Rebuilds the grid from scratch, one label/value row per field, reusing the same
		/// two-element array for every row. The body passes through Resource.RemoveCRLF so it stays
		/// on one row.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void FillListBox(TraceMessage message)
		{
			string[] subItems = new string[ 2 ];
			ListViewItem Item = null;

			this._lstDetails.Items.Clear();

			subItems[0] = this._messageItemTimeStamp;
			subItems[1] = message.TimeStamp.ToString(this._dateTimeFormat);
			Item = new ListViewItem(subItems);
			this._lstDetails.Items.Add(Item);

			
			subItems[0] = this._messageItemLevel;
			subItems[1] = message.Level.ToString();
			Item = new ListViewItem(subItems);
			this._lstDetails.Items.Add(Item);

			subItems[0] = this._messageItemMachine;
			subItems[1] = message.MachineName;
			Item = new ListViewItem(subItems);
			this._lstDetails.Items.Add(Item);

			subItems[0] = this._messageItemAppDomain;
			subItems[1] = message.AppDomainName;
			Item = new ListViewItem(subItems);
			this._lstDetails.Items.Add(Item);

			subItems[0] = this._messageItemType;
			subItems[1] = message.TypeName;
			Item = new ListViewItem(subItems);
			this._lstDetails.Items.Add(Item);

			subItems[0] = this._messageItemMethod;
			subItems[1] = message.MethodName;
			Item = new ListViewItem(subItems);
			this._lstDetails.Items.Add(Item);

			
			subItems[0] = this._messageItemWindowsIdentity;
			subItems[1] = message.WindowsIdentityName;
			Item = new ListViewItem(subItems);
			this._lstDetails.Items.Add(Item);

			subItems[0] = this._messageItemThreadIdentity;
			subItems[1] = message.ThreadIdentityName;
			Item = new ListViewItem(subItems);
			this._lstDetails.Items.Add(Item);

			subItems[0] = this._messageItemCategory;
			subItems[1] = message.Category;
			Item = new ListViewItem(subItems);
			this._lstDetails.Items.Add(Item);

			subItems[0] = this._messageItemBody;
			subItems[1] = Resource.RemoveCRLF(message.Body);
			Item = new ListViewItem(subItems);
			this._lstDetails.Items.Add(Item);
			
			// A light-gray row with an empty value marks the start of the extra key/value rows,
			// one row per key.
			if (message.AdditionalInformation != null)
			{
				subItems[0] = this._messageItemAdditionaInfo;
				subItems[1] = "";
				Item = new ListViewItem(subItems);
				Item.BackColor = System.Drawing.Color.LightGray;
				this._lstDetails.Items.Add(Item);
				foreach (string key in message.AdditionalInformation)
				{
					subItems[0] = key;
					subItems[1] = message.AdditionalInformation[key];
					Item = new ListViewItem(subItems);
					this._lstDetails.Items.Add(Item);
				}
			}
			
		}
	
		/// <summary>
		/// Index 0 (grid) disables the text-only commands. Any other index, including -1 for no
		/// selection, enables them.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void EnableDisableContextMenuItems()
		{
			if (this._cmbView.SelectedIndex == 0)
			{
				this._menuWordwrapOn.Enabled		= false;
				this._menuSelectAll.Enabled		= false;
			}
			else
			{
				this._menuWordwrapOn.Enabled		= true;
				this._menuSelectAll.Enabled		= true;
			}
		}
		#endregion

		#region PUBLIC METHODS
		/// <summary>
		/// A null message is ignored and whatever was displayed before stays visible.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void DisplayMessageDetails(TraceMessage message)
		{
			if (message == null)
				return;

			this.FillListBox(message);
			this.FillTextBox(message);
		}

		
		/// <summary>
		/// In the text view only the current selection is copied. Otherwise, since the grid allows
		/// a single selection, the first selected row is copied as its label and value joined by a
		/// separator. With no row selected, the clipboard is left untouched.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void CopyToClipboard()
		{
			if (this._txtDetails.Visible)
			{
				Clipboard.SetDataObject(this._txtDetails.SelectedText);
				return;
			}
			
			if (this._lstDetails.SelectedIndices.Count > 0)
			{
				ListViewItem item = this._lstDetails.SelectedItems[0];
				string message = item.SubItems[0].Text + StringTable.Get(13164) + item.SubItems[1].Text;
				Clipboard.SetDataObject(message);
			}
		}
		
		#endregion

		#region Windows Form Gnerated Code
		/// <summary>
		/// The grid and the text box share the same location and size and overlap. Only the combo
		/// handler's visibility switch decides which one is seen. Both controls send MouseUp and
		/// KeyUp to the same handlers.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlDetails));
			this._lstDetails = new System.Windows.Forms.ListView();
			this._cmbView = new System.Windows.Forms.ComboBox();
			this._txtDetails = new System.Windows.Forms.RichTextBox();
			this._imageListMenu = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// _lstDetails
			// 
			this._lstDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this._lstDetails.AutoArrange = false;
			this._lstDetails.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._lstDetails.FullRowSelect = true;
			this._lstDetails.GridLines = true;
			this._lstDetails.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._lstDetails.HideSelection = false;
			this._lstDetails.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this._lstDetails.Location = new System.Drawing.Point(0, 24);
			this._lstDetails.MultiSelect = false;
			this._lstDetails.Name = "_lstDetails";
			this._lstDetails.Size = new System.Drawing.Size(512, 376);
			this._lstDetails.TabIndex = 0;
			this._lstDetails.UseCompatibleStateImageBehavior = false;
			this._lstDetails.View = System.Windows.Forms.View.Details;
			this._lstDetails.MouseUp += new System.Windows.Forms.MouseEventHandler(this.HandleContextMenu);
			this._lstDetails.KeyUp += new System.Windows.Forms.KeyEventHandler(this.HandleKeyUp);
			// 
			// _cmbView
			// 
			this._cmbView.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this._cmbView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cmbView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._cmbView.Location = new System.Drawing.Point(0, 0);
			this._cmbView.Name = "_cmbView";
			this._cmbView.Size = new System.Drawing.Size(512, 21);
			this._cmbView.TabIndex = 5;
			this._cmbView.SelectedIndexChanged += new System.EventHandler(this._cmbView_SelectedIndexChanged);
			// 
			// _txtDetails
			// 
			this._txtDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this._txtDetails.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this._txtDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._txtDetails.Location = new System.Drawing.Point(0, 24);
			this._txtDetails.Name = "_txtDetails";
			this._txtDetails.ReadOnly = true;
			this._txtDetails.ShowSelectionMargin = true;
			this._txtDetails.Size = new System.Drawing.Size(512, 376);
			this._txtDetails.TabIndex = 6;
			this._txtDetails.Text = "";
			this._txtDetails.WordWrap = false;
			this._txtDetails.MouseUp += new System.Windows.Forms.MouseEventHandler(this.HandleContextMenu);
			this._txtDetails.KeyUp += new System.Windows.Forms.KeyEventHandler(this.HandleKeyUp);
			// 
			// _imageListMenu
			// 
			this._imageListMenu.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageListMenu.ImageStream")));
			this._imageListMenu.TransparentColor = System.Drawing.Color.Transparent;
			this._imageListMenu.Images.SetKeyName(0, "");
			this._imageListMenu.Images.SetKeyName(1, "");
			// 
			// CtrlDetails
			// 
			this.Controls.Add(this._txtDetails);
			this.Controls.Add(this._cmbView);
			this.Controls.Add(this._lstDetails);
			this.Name = "CtrlDetails";
			this.Size = new System.Drawing.Size(512, 400);
			this.Resize += new System.EventHandler(this.CtrlDetails_Resize);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Lets the value column fill the rest of the width. For example, a width of 512 and a
		/// first column of 150 give 512 - 150 - 5 = 357.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CtrlDetails_Resize(object sender, System.EventArgs e)
		{
			this._lstDetails.Columns[1].Width = this.Width - this._lstDetails.Columns[0].Width - 5;
		}

		/// <summary>
		/// Reacts only to the right button. The click point is converted to screen coordinates for
		/// TrackPopup, which returns the chosen command, or null if the menu was dismissed. The
		/// result is matched by reference against the stored commands.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void HandleContextMenu(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				Control control = sender as Control;

				MenuCommand command = this._contextMenu.TrackPopup(control.PointToScreen(new Point(e.X, e.Y)));
				if (command != null)
				{
					if (command == this._menuCopy)
						this.CopyToClipboard();

					else if (command == this._menuSelectAll)
						this.HandleSelectAllEvent();

					else if (command == this._menuWordwrapOn)
						this.HandleWordWrapToggleEvent();

					else if (command == this._menuClear)
						this.HandleClearEvent();
				}
			}
		}

		/// <summary>
		/// Index 1 shows the text view and any other index shows the grid. The menu state is then
		/// refreshed to match.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void _cmbView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this._cmbView.SelectedIndex == 1)
			{
				this._lstDetails.Visible	= false;
				this._txtDetails.Visible	= true;
			}
			else
			{
				this._lstDetails.Visible	= true;
				this._txtDetails.Visible	= false;
			}
			this.EnableDisableContextMenuItems();
		}

		/// <summary>
		/// Handles Ctrl+D, Ctrl+W and Ctrl+C on key release for both views. Each branch marks the
		/// event handled and returns, so at most one action runs per key.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void HandleKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.Control)
			{
				// handle Ctrl + D events
				if (e.KeyCode == Keys.D)
				{
					this.HandleClearEvent();
					e.Handled = true;
					return;
				}

				// handle Ctrl + W events
				if (e.KeyCode == Keys.W)
				{
					this.HandleWordWrapToggleEvent();
					e.Handled = true;
					return;
				}

				// handle Ctrl + C events
				if (e.KeyCode == Keys.C)
				{
					this.CopyToClipboard();
					e.Handled = true;
					return;
				}
			}
		}
	}
}
