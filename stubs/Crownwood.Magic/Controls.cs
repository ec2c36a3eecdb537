// Stand-in for the third-party Crownwood.Magic library (Controls part): a tab control whose pages
// each show one control, built over the Windows Forms TabControl. Only the members the Trace
// Monitor calls are here.
namespace Crownwood.Magic.Controls
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// A tab page that shows one control filling the page, under a title.
	/// </summary>
	public class TabPage : System.Windows.Forms.TabPage
	{
		private System.Windows.Forms.Control _control;

		/// <summary>
		/// The text on the page's tab.
		/// </summary>
		public string Title
		{
			get { return Text; }
			set { Text = value; }
		}

		/// <summary>
		/// The control shown in the page; null leaves the page empty.
		/// </summary>
		public System.Windows.Forms.Control Control
		{
			get { return _control; }
			set
			{
				if(_control == value)
					return;

				if(_control != null)
					Controls.Remove(_control);

				_control = value;

				if(_control != null)
				{
					_control.Dock = DockStyle.Fill;
					Controls.Add(_control);
				}
			}
		}
	}

	/// <summary>
	/// The pages of a <see cref="TabControl"/>.
	/// </summary>
	public class TabPageCollection
	{
		private readonly System.Windows.Forms.TabControl _tabs;

		internal TabPageCollection(System.Windows.Forms.TabControl tabs)
		{
			_tabs = tabs;
		}

		/// <summary>
		/// Adds a page at the end and returns it.
		/// </summary>
		public TabPage Add(TabPage page)
		{
			_tabs.TabPages.Add(page);
			return page;
		}

		/// <summary>
		/// Removes a page; when it was the selected one, its neighbour is selected.
		/// </summary>
		public void Remove(TabPage page)
		{
			int index = _tabs.TabPages.IndexOf(page);
			if(index < 0)
				return;

			// The neighbour is selected before the page goes: under Mono a page that only moves
			// into the removed one's place is selected but not shown.
			if(_tabs.SelectedTab == page && _tabs.TabPages.Count > 1)
				_tabs.SelectedIndex = (index < _tabs.TabPages.Count - 1) ? index + 1 : index - 1;

			_tabs.TabPages.Remove(page);
		}

		/// <summary>
		/// The number of pages.
		/// </summary>
		public int Count
		{
			get { return _tabs.TabPages.Count; }
		}
	}

	/// <summary>
	/// A control that shows its pages as tabs.
	/// </summary>
	public class TabControl : System.Windows.Forms.Control
	{
		private readonly System.Windows.Forms.TabControl _tabs;
		private readonly TabPageCollection _pages;

		/// <summary>
		/// Raised when another page becomes the selected one.
		/// </summary>
		public event EventHandler SelectionChanged;

		public TabControl()
		{
			_tabs = new System.Windows.Forms.TabControl();
			_tabs.Dock = DockStyle.Fill;
			_tabs.SelectedIndexChanged += new EventHandler(Tabs_SelectedIndexChanged);
			Controls.Add(_tabs);

			_pages = new TabPageCollection(_tabs);
		}

		/// <summary>
		/// The pages shown.
		/// </summary>
		public TabPageCollection TabPages
		{
			get { return _pages; }
		}

		/// <summary>
		/// The page on view; null when there is none.
		/// </summary>
		public TabPage SelectedTab
		{
			get { return _tabs.SelectedTab as TabPage; }
			set { _tabs.SelectedTab = value; }
		}

		private void Tabs_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}
	}
}
