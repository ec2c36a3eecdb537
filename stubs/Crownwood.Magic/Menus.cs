// Stand-in for the third-party Crownwood.Magic library (Menus part): a popup menu of commands that
// is tracked until a command is chosen or the menu is dismissed, built over the Windows Forms
// ContextMenuStrip. Only the members the Trace Monitor calls are here.
namespace Crownwood.Magic.Menus
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Threading;
	using System.Windows.Forms;

	/// <summary>
	/// One command of a menu; the text "-" makes a separator.
	/// </summary>
	public class MenuCommand
	{
		private readonly string		_text;
		private readonly ImageList	_imageList;
		private readonly int		_imageIndex;
		private readonly Shortcut	_shortcut;

		private bool _enabled = true;
		private bool _checked;

		/// <summary>
		/// Raised when the command is chosen.
		/// </summary>
		public event EventHandler Click;

		public MenuCommand(string text) : this(text, null, -1, Shortcut.None)
		{
		}

		public MenuCommand(string text, Shortcut shortcut) : this(text, null, -1, shortcut)
		{
		}

		public MenuCommand(string text, ImageList imageList, int imageIndex, Shortcut shortcut)
		{
			_text		= text;
			_imageList	= imageList;
			_imageIndex	= imageIndex;
			_shortcut	= shortcut;
		}

		/// <summary>
		/// Whether the command can be chosen.
		/// </summary>
		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		/// <summary>
		/// Whether the command shows a check mark.
		/// </summary>
		public bool Checked
		{
			get { return _checked; }
			set { _checked = value; }
		}

		internal ToolStripItem CreateItem()
		{
			if(_text == "-")
				return new ToolStripSeparator();

			ToolStripMenuItem item = new ToolStripMenuItem(_text);
			item.Enabled	= _enabled;
			item.Checked	= _checked;

			if(_imageList != null && _imageIndex >= 0 && _imageIndex < _imageList.Images.Count)
				item.Image	= _imageList.Images[_imageIndex];

			if(_shortcut != Shortcut.None)
				item.ShortcutKeyDisplayString = ShortcutText((Keys) _shortcut);

			return item;
		}

		internal void OnClick(EventArgs e)
		{
			if(Click != null)
				Click(this, e);
		}

		private static string ShortcutText(Keys keys)
		{
			return System.ComponentModel.TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString(keys);
		}
	}

	/// <summary>
	/// The commands of a <see cref="PopupMenu"/>, in order.
	/// </summary>
	public class MenuCommandCollection
	{
		internal readonly List<MenuCommand> Items = new List<MenuCommand>();

		/// <summary>
		/// Appends the commands.
		/// </summary>
		public void AddRange(MenuCommand[] commands)
		{
			Items.AddRange(commands);
		}
	}

	/// <summary>
	/// A context menu that is popped up at a screen point.
	/// </summary>
	public class PopupMenu
	{
		private readonly MenuCommandCollection _commands = new MenuCommandCollection();

		/// <summary>
		/// The commands the menu shows.
		/// </summary>
		public MenuCommandCollection MenuCommands
		{
			get { return _commands; }
		}

		/// <summary>
		/// Pops the menu up at the screen point and waits until it closes. Returns the command
		/// chosen (after raising its Click event), or null when the menu was dismissed.
		/// </summary>
		public MenuCommand TrackPopup(Point screenPos)
		{
			MenuCommand chosen = null;
			bool closed		   = false;

			using(ContextMenuStrip strip = new ContextMenuStrip())
			{
				foreach(MenuCommand command in _commands.Items)
				{
					ToolStripItem item		= command.CreateItem();
					item.Click			   += delegate { chosen = command; };
					strip.Items.Add(item);
				}
				strip.Closed += delegate { closed = true; };

				strip.Show(screenPos);
				while(closed == false && strip.IsDisposed == false)
				{
					Application.DoEvents();
					Thread.Sleep(10);
				}
			}

			if(chosen != null)
				chosen.OnClick(EventArgs.Empty);

			return chosen;
		}
	}
}
