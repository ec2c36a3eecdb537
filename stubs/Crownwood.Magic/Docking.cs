// Stand-in for the third-party Crownwood.Magic library (Docking part): contents docked at the
// bottom of a host form, under a splitter, or shown in floating tool windows, built over plain
// Windows Forms. Only the members the Trace Monitor calls are here.
namespace Crownwood.Magic.Docking
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Where a content is placed.
	/// </summary>
	public enum State
	{
		/// <summary>Docked at the bottom edge of the host.</summary>
		DockBottom,
		/// <summary>In a tool window of its own.</summary>
		Floating
	}

	/// <summary>
	/// A control with the titles and size the docking manager shows it with.
	/// </summary>
	public class Content
	{
		private readonly DockingManager _manager;

		private System.Windows.Forms.Control _control;
		private string _title;
		private string _fullTitle;
		private Size _floatingSize = new Size(300, 250);
		private Icon _icon;

		// Set by the manager once the content is placed: its state and the pane or window holding it.
		internal State PlacedState;
		internal System.Windows.Forms.Control Holder;
		internal bool OnView;

		public Content(DockingManager manager)
		{
			_manager = manager;
		}

		/// <summary>
		/// The control shown.
		/// </summary>
		public System.Windows.Forms.Control Control
		{
			get { return _control; }
			set { _control = value; }
		}

		/// <summary>
		/// The short title.
		/// </summary>
		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}

		/// <summary>
		/// The title shown in the caption of the pane or window.
		/// </summary>
		public string FullTitle
		{
			get { return _fullTitle; }
			set { _fullTitle = value; }
		}

		/// <summary>
		/// The client size of the content's floating window.
		/// </summary>
		public Size FloatingSize
		{
			get { return _floatingSize; }
			set { _floatingSize = value; }
		}

		/// <summary>
		/// The icon of the content's floating window.
		/// </summary>
		public Icon Icon
		{
			get { return _icon; }
			set { _icon = value; }
		}

		internal string CaptionText
		{
			get { return (_fullTitle != null && _fullTitle.Length > 0) ? _fullTitle : _title; }
		}
	}

	/// <summary>
	/// The contents a docking manager knows.
	/// </summary>
	public class ContentCollection
	{
		internal readonly List<Content> Items = new List<Content>();

		/// <summary>
		/// Adds a content (once) and returns it.
		/// </summary>
		public Content Add(Content content)
		{
			if(content != null && Items.Contains(content) == false)
				Items.Add(content);
			return content;
		}
	}

	/// <summary>
	/// Docks contents in a host form: at the bottom, in a panel under a splitter, or floating in
	/// tool windows owned by the host.
	/// </summary>
	public class DockingManager
	{
		private const int DefaultDockHeight = 200;

		private readonly ContainerControl	_host;
		private readonly ContentCollection	_contents = new ContentCollection();
		private readonly Panel				_bottomPanel;
		private readonly Splitter			_bottomSplitter;

		/// <summary>
		/// Adds the bottom dock area to the host. The host's fill control is to be added before
		/// this call, and outer docked bars (status bar, menu) after it, so the area lies between.
		/// </summary>
		public DockingManager(ContainerControl host)
		{
			_host = host;

			_bottomSplitter			= new Splitter();
			_bottomSplitter.Dock	= DockStyle.Bottom;
			_bottomSplitter.Visible	= false;

			_bottomPanel			= new Panel();
			_bottomPanel.Dock		= DockStyle.Bottom;
			_bottomPanel.Height		= DefaultDockHeight;
			_bottomPanel.Visible	= false;

			_host.Controls.Add(_bottomSplitter);
			_host.Controls.Add(_bottomPanel);
		}

		/// <summary>
		/// The contents this manager knows.
		/// </summary>
		public ContentCollection Contents
		{
			get { return _contents; }
		}

		/// <summary>
		/// Places a content in the given state and shows it.
		/// </summary>
		public void AddContentWithState(Content content, State state)
		{
			if(content == null)
				return;

			_contents.Add(content);

			content.PlacedState	= state;
			if(state == State.DockBottom)
				content.Holder	= CreatePane(content);
			else
				content.Holder	= CreateFloatingWindow(content);

			ShowContent(content);
		}

		/// <summary>
		/// Shows a content where it was placed; one not placed yet is docked at the bottom.
		/// </summary>
		public void ShowContent(Content content)
		{
			if(content == null)
				return;

			if(content.Holder == null)
			{
				AddContentWithState(content, State.DockBottom);
				return;
			}

			content.OnView = true;
			if(content.PlacedState == State.DockBottom)
			{
				content.Holder.Visible	 = true;
				content.Holder.BringToFront();
				_bottomPanel.Visible	 = true;
				_bottomSplitter.Visible	 = true;
			}
			else
			{
				Form window = (Form) content.Holder;
				window.Show();
				window.Activate();
			}
		}

		/// <summary>
		/// Hides a content; the bottom area goes when no docked content is left on view.
		/// </summary>
		public void HideContent(Content content)
		{
			if(content == null || content.Holder == null)
				return;

			content.OnView = false;
			content.Holder.Hide();

			if(content.PlacedState == State.DockBottom)
			{
				bool anyVisible = false;
				foreach(Content other in _contents.Items)
					anyVisible |= (other.OnView && other.PlacedState == State.DockBottom);

				_bottomPanel.Visible	 = anyVisible;
				_bottomSplitter.Visible	 = anyVisible;
			}
		}

		private System.Windows.Forms.Control CreatePane(Content content)
		{
			Panel pane		 = new Panel();
			pane.Dock		 = DockStyle.Fill;
			pane.Visible	 = false;

			Panel header	 = new Panel();
			header.Dock		 = DockStyle.Top;
			header.Height	 = 20;
			header.BackColor = SystemColors.ActiveCaption;

			Label caption	 = new Label();
			caption.Dock	 = DockStyle.Fill;
			caption.Text	 = content.CaptionText;
			caption.ForeColor = SystemColors.ActiveCaptionText;
			caption.TextAlign = ContentAlignment.MiddleLeft;

			Label close		 = new Label();
			close.Dock		 = DockStyle.Right;
			close.Width		 = 20;
			close.Text		 = "x";
			close.TextAlign	 = ContentAlignment.MiddleCenter;
			close.ForeColor	 = SystemColors.ActiveCaptionText;
			close.Click		+= delegate { HideContent(content); };

			header.Controls.Add(caption);
			header.Controls.Add(close);

			if(content.Control != null)
			{
				content.Control.Dock = DockStyle.Fill;
				pane.Controls.Add(content.Control);
			}
			pane.Controls.Add(header);

			_bottomPanel.Controls.Add(pane);
			return pane;
		}

		private System.Windows.Forms.Control CreateFloatingWindow(Content content)
		{
			Form window				= new Form();
			window.FormBorderStyle	= FormBorderStyle.SizableToolWindow;
			window.ShowInTaskbar	= false;
			window.Text				= content.CaptionText;
			window.ClientSize		= content.FloatingSize;
			if(content.Icon != null)
				window.Icon			= content.Icon;

			Form owner = _host as Form;
			if(owner != null)
			{
				window.Owner		 = owner;
				window.StartPosition = FormStartPosition.Manual;
				window.Location		 = new Point(
					owner.Left + Math.Max(0, (owner.Width - window.Width) / 2),
					owner.Top + Math.Max(0, (owner.Height - window.Height) / 2));
			}

			if(content.Control != null)
			{
				content.Control.Dock = DockStyle.Fill;
				window.Controls.Add(content.Control);
			}

			// Closing the window by hand only hides it, so the content can be shown again.
			window.FormClosing += delegate(object sender, FormClosingEventArgs e)
			{
				if(e.CloseReason == CloseReason.UserClosing)
				{
					e.Cancel = true;
					HideContent(content);
				}
			};

			return window;
		}
	}
}
