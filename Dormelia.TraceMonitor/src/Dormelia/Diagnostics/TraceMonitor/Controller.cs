/*
 * Coordinates the trace monitor's sessions. Each open tab hosts a list view, and the session
 * collection maps that list view to a TraceSession that bundles a server connection, a message
 * store, a filter, the list view and a profile. Sessions are built from a clone of the default
 * profile, a template, a saved trace or a raw-message file. Stores and connections come from the
 * two manager objects and are returned to them when the tab closes. Most commands act on the
 * selected tab through SelectedTraceSession. DoApplicationInitialization must run first, because
 * it loads the default profile, the recent settings and the docked detail view.
 */
namespace Dormelia.Diagnostics.TraceMonitor
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Xml.XPath;
	using System.Data;
	using System.Configuration;
	using System.ComponentModel;

	using System.Collections;

	using System.Diagnostics;
	using System.Runtime.InteropServices;

	using System.Windows.Forms;
	using System.Drawing;
	using System.Threading;
	using System.Runtime.Remoting;
	using System.Runtime.Remoting.Channels;
	using System.Runtime.Remoting.Messaging;

	using System.Reflection;

	using Crownwood.Magic.Controls;
	using Crownwood.Magic.Docking;

	using Dormelia.Diagnostics.TraceMonitor.Messaging;
	using Dormelia.Diagnostics.TraceMonitor.Filtering;
	using Dormelia.Diagnostics.TraceMonitor.StateManagement;
	using Dormelia.Diagnostics.TraceMonitor.UI;
	using Dormelia.Diagnostics.TraceMonitor.Connectivity;

	using TabPage = Crownwood.Magic.Controls.TabPage;

	/// <summary>
	/// Attempts to do as much of the controller functionality as possible without 
	/// referring to any controls or resources of the main form.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class Controller 
	{
		#region private data members

		/// <summary>
		/// Creates each session's message store; CloseTrace hands stores back by StoreID.
		/// </summary>
		private MessageStoreMan	_storeMan;
		/// <summary>
		/// Creates each session's connection; its ActiveConnectionsChanged event drives the
		/// connection count in the status bar.
		/// </summary>
		private TraceSvrConMan	_conMan;
		/// <summary>
		/// Owns the tab control, docking manager, cursor and status bar that every command here
		/// works through.
		/// </summary>
		private FrmMain			_mainForm;
		/// <summary>
		/// Stays null until InitializeComponents runs, so ShowMessageDetails does nothing before
		/// initialization.
		/// </summary>
		private CtrlDetails		_ctrlDetailView;
		/// <summary>
		/// Built once in InitializeComponents; CreateFindContent later wraps this same instance in
		/// a docking content.
		/// </summary>
		private FrmFind			_frmFind;

		/// <summary>
		/// Created hidden during initialization; ShowDetailView and HideDetailView only toggle its
		/// visibility and never recreate it.
		/// </summary>
		private Content			_dockContentDetail;
		/// <summary>
		/// Stays null until the first ShowFindText, FindNext or FindPrev, each of which calls
		/// CreateFindContent.
		/// </summary>
		private Content			_dockContentFind;


		/// <summary>
		/// Holds one entry per open tab: NewTrace adds it and CloseTrace removes it. It answers
		/// lookups both by list view and by connection.
		/// </summary>
		TraceSessionCollection	_traceSessions;
		/// <summary>
		/// Null until DoApplicationInitialization loads it; NewTrace() and OpenRawMessages clone
		/// it, so they need initialization to have run.
		/// </summary>
		TraceProfile			_defaultProfile		         =	null;
		/// <summary>
		/// Supplies and persists the running number used in raw-message session titles.
		/// </summary>
		RecentSettings			_recentSettings		         =	null;

		/// <summary>
		/// Polled between messages by the refill loop and the raw-message worker thread.
		/// OpenRawMessages resets it before the worker starts and the callback resets it after the
		/// worker ends.
		/// </summary>
		private bool			_cancelOperation			 =	false;

		#endregion

		#region constructor(s)...

		/// <summary>
		/// Returns an instance of the controller.
		/// </summary>
		public Controller( FrmMain mainForm )
		{
			// Validate license.
			LicenseManager.Validate(typeof(Controller));
			// Both license checks run before anything is built, so a failed check throws and no
			// controller exists.
			Licensing.MonitorLicenseProvider.VerifyLicenseFile();

			// Only the UI-independent parts are created here; the detail and find views wait for
			// DoApplicationInitialization.
			_storeMan					 = new MessageStoreMan();
			_conMan						 = new TraceSvrConMan();
			_traceSessions				 = new TraceSessionCollection();

			_mainForm					 = mainForm;
			// The handler may be raised off the UI thread, which is why it re-invokes itself
			// through the form.
			_conMan.ActiveConnectionsChanged += new ActiveConnectionsChangedEventHandler(_conMan_ActiveConnectionsChanged);
		}

		#endregion

		#region public properties...

		#region public TraceProfile DefaultProfile { get; }...

		/// <summary>
		/// Shared template that new sessions clone; callers must not change it directly.
		/// </summary>
		public TraceProfile DefaultProfile
		{
			get { return _defaultProfile; }
		}

		#endregion

		#region public TraceSession SelectedTraceSession { get; }...

		public TraceSession SelectedTraceSession
		{
			get 
			{
				// Resolves the active tab to its session through GetTraceSession. The result is
				// null when no tab is selected or the tab's control has been detached.
				TabPage tabPage = _mainForm.TabControl.SelectedTab;

				if(tabPage == null)
					return null;

				return GetTraceSession(tabPage);
			}
		}

		#endregion

		#region public bool CancelOperation...

		/// <summary>
		/// Used for attempting to cancel an operation... otherwise may not be fully supported.
		/// </summary>
		public bool CancelOperation 
		{
			get
			{ return _cancelOperation; }
			set
			{ _cancelOperation = value; }
		}

		#endregion

		#region public string TemplateFileDirectory { get; }...

		/// <summary>
		/// Returns the current directory's template folder.
		/// </summary>
		public string TemplateFileDirectory
		{
			// Used as the save dialog's start folder, the search folder for recent templates and
			// the home of the default template.
			get { return Path.Combine(Application.StartupPath, "AT_Template_Directory"); }
		}

		#endregion

		#region public RecentSettings RecentSettings { get/set }...

		public RecentSettings RecentSettings 
		{
			// Assigned during initialization from the saved settings, or a fresh instance if
			// loading fails.
			get { return _recentSettings; }
			set { _recentSettings = value; }
		}

		#endregion

		#region public string AssemblyVersion...

		public string AssemblyVersion 
		{
			get
			{
				string assemblyVersion = "";
				try
				{
					// GetCallingAssembly returns the assembly of the method that called this
					// getter, so the result depends on the caller. Any failure leaves the empty
					// string.
					Assembly assembly = Assembly.GetCallingAssembly();
					AssemblyName assemblyName = assembly.GetName();
					assemblyVersion = assemblyName.Version.ToString();
				}
				catch{}

				return assemblyVersion;
			}
		}

		#endregion

		#region public static string AssemblyFileVersion...

		public static string AssemblyFileVersion
		{
			get
			{
				try
				{
					// Reads the Win32 file version from the executing assembly's file on disk,
					// which can differ from AssemblyVersion. Any failure returns an empty string.
					Assembly assembly		  = Assembly.GetExecutingAssembly();
					FileVersionInfo fvInfo    = FileVersionInfo.GetVersionInfo(assembly.Location);

					return fvInfo.FileVersion;
				}
				catch
				{
					return string.Empty;
				}
			}
		}

		#endregion

		#region public bool WaitCursor...

		public bool WaitCursor 
		{
			get 
			{
				// Reads the form's cursor directly, so a cursor set by other code also counts.
				return (_mainForm.Cursor == Cursors.WaitCursor);
			}
			set 
			{
				// Setting false gives the arrow cursor, whereas StartCurrentTrace restores
				// Cursors.Default itself.
				if(value == true)
					_mainForm.ChangeCursor(Cursors.WaitCursor);
				else
					_mainForm.ChangeCursor(Cursors.Arrow);
			}
		}

		#endregion

		#endregion

		#region public void ShowAboutView()...

		public void ShowAboutView()
		{
			// Shown modally with the main form as owner; the controller is passed in so the dialog
			// can query version details.
			FrmAbout aboutForm = new FrmAbout(this);
			aboutForm.ShowDialog(_mainForm);
		}

		#endregion

		#region public void ShowHelp()...

		public void ShowHelp()
		{
			// Three candidate files are tried in order and the first one that exists wins. If none
			// exists, the method does nothing and reports no error.
			string path = Path.Combine(Application.StartupPath, "AT_Help_File");
			if(File.Exists(path) == false)
				path = Path.Combine(Application.StartupPath, "AT_Help_File2");
			if(File.Exists(path) == false)
				path = Path.Combine(Application.StartupPath, "AT_Help_File5");

			if(File.Exists(path) == true)
				Help.ShowHelp(_mainForm, path, HelpNavigator.TableOfContents, "AT_Help_Keyword");
		}

		#endregion

		#region public void ShowMessageDetails(Guid messageID)...

		/// <summary>
		/// Display message details based on the selected message...
		/// </summary>
		public void ShowMessageDetails(System.Guid messageID)
		{
			TraceSession session	 = null;
			TraceMessage message	 = null;

			// No detail view exists before initialization.
			if(_ctrlDetailView == null)
				return;

			session = SelectedTraceSession;
			if(session == null)
				return;

			// Locking the store keeps the membership check and the read consistent while other
			// threads add messages. An unknown ID leaves message null, and null is what the detail
			// view receives.
			lock (session.SessionStore)
			{
				if(session.SessionStore.Contains(messageID))
					message = (TraceMessage) session.SessionStore[messageID];
			}
			_ctrlDetailView.DisplayMessageDetails(message);	
		}

		#endregion

		#region public void ShowDetailView()...

		/// <summary>
		/// Turn on message detail view visibility.
		/// </summary>
		public void ShowDetailView()
		{
			// Works only after InitializeComponents has created the content.
			_mainForm.DockingManager.ShowContent(_dockContentDetail);
		}

		#endregion

		#region public void HideDetailView()...

		/// <summary>
		/// Turn off message detail view visibility.
		/// </summary>
		public void HideDetailView()
		{
			_mainForm.DockingManager.HideContent(_dockContentDetail);
		}

		#endregion

		#region public void ShowFindText()...

		/// <summary>
		/// Turn on find text view visibility.
		/// </summary>
		public void ShowFindText()
		{
			// On first use, creating the content adds it in a floating state, which already shows
			// it, so ShowContent is skipped.
			if(_dockContentFind == null)
			{
				CreateFindContent();
				return;
			}
			_mainForm.DockingManager.ShowContent(_dockContentFind);
		}

		#endregion

		#region public void HideFindText()...

		/// <summary>
		/// Turn off find text view visibility.
		/// </summary>
		public void HideFindText()
		{
			_mainForm.DockingManager.HideContent(_dockContentFind);
		}

		#endregion

		#region public void ShowTraceProperties()...

		/// <summary>
		/// Trace properties dialog.
		/// </summary>
		public void ShowTraceProperties()
		{
			// Nothing happens without a selected tab.
			TraceSession session					   = SelectedTraceSession;	
			if(session == null)
				return;

			// The dialog edits a clone, so Cancel leaves the live session untouched.
			TraceProfile profile					   = (TraceProfile) session.SessionProfile.Clone();
			if(profile == null)
				return;

			TraceSvrCon  recentConnection			   = session.SessionConnection;
			if(recentConnection == null)
				return;

			bool		 columnChangesMade			   = false;
			bool		 connectionChangesMade		   = false;
			bool		 filterChangesMade			   = false;
			bool		 messageStoreChangesMade	   = false;

			FrmTraceProperties frmTraceProperties	   = new FrmTraceProperties(this);

			frmTraceProperties.Profile  			   = profile;

			// While the session is connected or in any state other than Disconnected, the dialog
			// opens with editing turned off.
			if(recentConnection.ConnectionStatus != ConnectionStatus.Disconnected)
				frmTraceProperties.EditingEnabled		   = false;

			// OK applies the changes. Yes applies them and then starts the trace. Any other result
			// discards the clone.
			DialogResult result		   = frmTraceProperties.ShowDialog(_mainForm);
			if(result == DialogResult.OK || result == DialogResult.Yes)
			{
				/// Determine if changes are made before we wipe it out
				/// So we can signal to save later if needed...
				columnChangesMade		 = profile.ColumnSettings.Dirty;
				connectionChangesMade	 = profile.ConnectionSettings.Dirty;
				filterChangesMade		 = profile.FilterSettings.Dirty;
				messageStoreChangesMade	 = profile.MessageStoreSettings.Dirty;

				// The dialog may hand back a different profile object, which replaces the clone
				// from here on.
				profile        							  = frmTraceProperties.Profile;
	
				_mainForm.TabControl.SelectedTab.Title    = profile.ProfileName;
				// Each component receives its section of the profile, and the session's own
				// profile is replaced last.
				session.SessionConnection.Settings		  = profile.ConnectionSettings;
				session.SessionFilter.Settings			  = profile.FilterSettings;
				session.SessionStore.Settings			  = profile.MessageStoreSettings;
				session.SessionListView.Profile			  = profile;
				session.SessionProfile					  = profile;

				// Routing is re-applied after the new filter, connection and store settings are in
				// place.
				session.ImplementRouting();
				
				// Auto-scroll is suspended during the refill and restored afterwards, with one
				// scroll to the end if it was on.
				bool autoScroll							  = session.SessionProfile.AutoScroll;
				session.SessionProfile.AutoScroll		  = false;
				
				if(session.SessionProfile.ColumnSettings.Dirty == true)
				{
					session.SessionListView.RefreshColumns();
				}

				// The && binds tighter than ||. The refill therefore runs when the filter changed
				// under SoftFiltered routing, or the columns changed, or ApplyOnExisting was
				// ticked. For example, a filter change under HardFiltered routing alone triggers
				// no refill.
				if(session.SessionProfile.FilterSettings.Dirty == true &&
					session.ActiveRouting == MessageRouting.SoftFiltered ||
					session.SessionProfile.ColumnSettings.Dirty == true ||
					frmTraceProperties.ApplyOnExisting == true)
				{
					// This overload finds the session through the selected tab, which is still
					// this session.
					RefillMessages(frmTraceProperties.ApplyOnExisting);
				}

				if(session.SessionProfile.MessageStoreSettings.Dirty == true)
				{
					// Changed store settings are checked against the store right away through
					// CheckRollOver.
					session.SessionStore.CheckRollOver();
				}

				if(autoScroll == true)
					session.SessionListView.EnsureLastMessageVisible();
				
				session.SessionProfile.AutoScroll = autoScroll;

				if(session.SessionProfile.ConnectionSettings.Dirty == true)
				{
					session.SessionListView.UpdateStatus(session);
				}

				// StartCurrentTrace acts on the selected tab, which is this session.
				if(result == DialogResult.Yes)
				{
					StartCurrentTrace();
				}

				// The flags captured before the swap are ORed back in, so changes stay marked for
				// the save prompt in CloseTrace until SaveTrace clears them.
				profile.ColumnSettings.Dirty		= (columnChangesMade     || profile.ColumnSettings.Dirty);
				profile.ConnectionSettings.Dirty	= (connectionChangesMade || profile.ConnectionSettings.Dirty);
				profile.FilterSettings.Dirty		= (filterChangesMade     || profile.FilterSettings.Dirty);
				profile.MessageStoreSettings.Dirty  = (messageStoreChangesMade || profile.MessageStoreSettings.Dirty);
			}
		}

			#endregion

		#region public void UpdateState()...

		public void UpdateState()
		{
			// Both overloads lock the controller, so a status refresh from a connection event
			// cannot interleave with one from a UI command.
			lock(this)
			{
				TraceSession session  = SelectedTraceSession;

				// The main form is updated even when no session is selected and null is passed.
				_mainForm.UpdateStatus(session);

				if(session != null)
				{
					if(session.SessionConnection != null)
					{
						if(session.SessionListView != null)
							session.SessionListView.UpdateStatus(session);
					}
				}
			}
		}

		#endregion

		#region public void UpdateState(TraceSession session)...

		public void UpdateState(TraceSession session)
		{
			lock(this)
			{
				// The main form's status reflects only the visible session; the session's own list
				// view is refreshed in every case.
				if(session == SelectedTraceSession)
				{
					_mainForm.UpdateStatus(session);
				}

				if(session != null)
				{
					if(session.SessionConnection != null)
					{
						if(session.SessionListView != null)
							session.SessionListView.UpdateStatus(session);
					}
				}
			}
		}

		#endregion

		#region public void StartCurrentTrace()...

		public void StartCurrentTrace()
		{
			TraceSession session = null;
			string host = "";
			string port = "";

			try
			{
				// The cursor is set directly and reset to Default in finally, even when the early
				// returns below are taken.
				_mainForm.Cursor = Cursors.WaitCursor;

				session = SelectedTraceSession;
				if(session == null)
					return;

				// Only Connected stops here; every other status proceeds to Connect.
				if(session.SessionConnection.ConnectionStatus == ConnectionStatus.Connected)
					return;

				// Host and port are captured before connecting so that the error text can name
				// them.
				host		   = session.SessionProfile.ConnectionSettings.Host;
				port		   = session.SessionProfile.ConnectionSettings.Port;

				session.SessionConnection.Connect();
			}
			catch(ConnectionException e)
			{
				string errorHeading;
				string errorDetail;

				// Connection failures are shown as a warning naming host and port. Any other
				// exception is shown as an error. Neither is rethrown.
				errorHeading = Resource.GetString("MSG_Error_Connection_Heading");
				errorDetail	 = Resource.FormatString("MSG_Error_Connection_Detail", host, port);

				ShowCustomMessageBox(errorHeading, errorDetail, e.ToString(), DialogButtons.OK, DialogIcon.Warning);
			}
			catch(Exception e)
			{
				string errorHeading;
				string errorDetail;

				errorHeading = Resource.GetString("MSG_Error_Abnormal_Heading");
				errorDetail	 = Resource.GetString("MSG_Error_Abnormal_Detail");

				ShowCustomMessageBox(errorHeading, errorDetail, e.ToString(), DialogButtons.OK, DialogIcon.Error);
			}
			finally
			{
				_mainForm.Cursor = Cursors.Default;
				// Status is refreshed whatever the outcome.
				UpdateState();
			}
		}

		#endregion

		#region public void ClearCurrentTrace()...

		public void ClearCurrentTrace()
		{	
			TraceSession session	  = null;		

			session = SelectedTraceSession;
			if(session == null)
				return;

			if(session.SessionStore == null)
				return;
			
			// The cursor is restored only after the clear finishes, with no finally block.
			WaitCursor = true;
			
			// The list view is not cleared directly; NewTrace subscribed it to the store's
			// MessageStoreCleared event.
			session.SessionStore.Clear();

			// The detail views are emptied because the message they showed is gone from the store.
			_ctrlDetailView.ClearViews();

			WaitCursor = false;
		}

		#endregion

		#region public void StopCurrentTrace()...

		public void StopCurrentTrace()
		{
			TraceSession session = null;

			session = SelectedTraceSession;
			if(session == null)
				return;

			// A session that is already disconnected returns without refreshing status.
			if(session.SessionConnection.ConnectionStatus == ConnectionStatus.Disconnected)
				return;

			session.SessionConnection.Disconnect();
			
			UpdateState();
		}

		#endregion

		#region public bool RefillMessages()...

		public bool RefillMessages()
		{
			// Uses the selected tab and leaves the store untouched; filtered-out messages are only
			// hidden.
			return RefillMessages(false);
		}

		#endregion

		#region public bool RefillMessages(TraceSession session, bool applyOnExisting)...

		public bool RefillMessages(TraceSession session, bool applyOnExisting)
		{
			bool successful = false;

			try
			{
				WaitCursor = true;
				// The list is emptied first and then rebuilt in the order returned by
				// GetSortedMessages.
				session.SessionListView.Clear();

				_mainForm.UpdateStatusBarText(Resource.GetString("SB_Refilling"));

				// This variable is true when routing is SoftFiltered. In that mode, messages that
				// fail the rules are still listed unless the filter is being applied to existing
				// messages.
				bool softFiltered	  = (session.ActiveRouting == MessageRouting.SoftFiltered);
				// Both flags are read once, so a settings change during the loop has no effect.
				bool filteringEnabled = (session.SessionFilter.Settings.FilteringEnabled);

				SortedList sortedStore = session.SessionStore.GetSortedMessages();
				
				// A message is listed if filtering is off or it satisfies the rules. A failing
				// message is listed only when routing is not SoftFiltered and applyOnExisting is
				// false. With applyOnExisting true, a failing message is removed from the store.
				// For example, with 3 messages, 1 of them failing under SoftFiltered and
				// applyOnExisting false, the list shows 2 and the store keeps 3.
				for(int messageIndex = 0; messageIndex < sortedStore.Count; messageIndex++)
				{
					// A cancel stops the loop and leaves the list partly filled, yet the method
					// still reports success.
					if(_cancelOperation == true)
					{
						break;
					}

					// Progress is passed 1-based, so the last message reports Count of Count.
					_mainForm.UpdateStatusBarText(Resource.FormatString("SB_Refilling_Progress", messageIndex + 1, sortedStore.Count));
					TraceMessage message = (TraceMessage) sortedStore.GetByIndex(messageIndex);

					if (filteringEnabled == false)
						session.SessionListView.InsertMessage(message, false);
					else
						if(session.SessionFilter.Settings.FilterRules.RulesSatisfied(message) == false)
					{
						if (softFiltered == false && applyOnExisting == false)
							session.SessionListView.InsertMessage(message, false);
						else
							if(applyOnExisting == true)
								session.SessionStore.Remove(message.MessageID);
					}
					else
						session.SessionListView.InsertMessage(message, false);

				}

				// Also reached after a cancel.
				successful = true;
			}
			catch (Exception e)
			{
				// Errors are shown rather than thrown, and the caller sees false.
				successful = false;
				ShowCustomMessageBox(Resource.GetString("MSG_Error_Abnormal_Heading"), Resource.GetString("MSG_Error_Abnormal_Detail"), e.ToString(), DialogButtons.OK, DialogIcon.Error);
			}
			finally
			{
				// The count and status are refreshed and the cursor reset even after a failure.
				session.SessionListView.UpdateMessageCount();
				UpdateState(session);
				WaitCursor = false;
			}

			return successful;
		}

		#endregion

		#region public bool RefillMessages(bool applyOnExisting)...

		public bool RefillMessages(bool applyOnExisting)
		{
			TraceSession session = SelectedTraceSession;
			
			if(session == null)
				return false;

			// A session lacking a view or store returns false and shows nothing.
			if(session.SessionListView == null || session.SessionStore == null)
				return false;

			return RefillMessages(session, applyOnExisting);
		}

		#endregion

		#region public TraceSession NewTrace()...

		/// <summary>
		/// Creates a new trace from the default profile.
		/// </summary>
		public TraceSession NewTrace()
		{
			TraceProfile profile		   = null; 

			// The default profile itself stays unchanged; this throws if initialization has not
			// loaded it.
			profile						   = (TraceProfile) DefaultProfile.Clone();
			
			// Marking every section dirty makes CloseTrace prompt to save a session that has never
			// been saved.
			profile.ColumnSettings.Dirty	= true;
			profile.ConnectionSettings.Dirty= true;
			profile.FilterSettings.Dirty    = true;
			profile.MessageStoreSettings.Dirty = true;

			return NewTrace(profile, true);
		}

		#endregion

		#region public TraceSession NewTrace(TraceProfile profile, bool openPropertyDialog)...

		/// <summary>
		/// Trace properties dialog.
		/// </summary>
		public TraceSession NewTrace(TraceProfile profile, bool openPropertyDialog)
		{
			bool runTraceAfterDialog			= false;
			TraceProfile resultProfile			= profile;

			// Since we are allowing changes to the profile during open...
			// We will need to give the user an opportunity to cancel the operation...

			if(openPropertyDialog)
			{
				FrmTraceProperties properties = new FrmTraceProperties(this);
				properties.Profile = profile;
				DialogResult result = properties.ShowDialog(_mainForm);

				// Yes creates the session and connects it. OK creates it without connecting. Any
				// other result returns null with no tab or store created.
				if(result == DialogResult.Yes)
				{
					runTraceAfterDialog	  = true;
				}
				else if(result != DialogResult.OK)
					return null;

				// The dialog's profile, which may be a new object, is used for everything below.
				resultProfile = properties.Profile;
			}

			// The store takes the store settings as the dialog left them.
			MessageStore store				    = _storeMan.Create(resultProfile.MessageStoreSettings);

			// A new session gets an empty file name. Because File.Exists on it is false, the first
			// SaveTrace(false) shows the save dialog.
			return NewTrace(resultProfile, store, "", true, runTraceAfterDialog);
		}

		#endregion

		#region public TraceSession NewTrace(TraceProfile profile, MessageStore store, string traceFileName, bool emptyTrace, bool runTrace)...

		/// <summary>
		/// Creates the trace session and its tab page.
		/// </summary>
		public TraceSession NewTrace(TraceProfile profile, MessageStore store, string traceFileName, bool emptyTrace, bool runTrace)
		{
			TabPage tabPage						= null;
			CtrlListView ctrlListView			= null;
			Filter listFilter					= null;


			TraceSvrCon recentConnection		= null;
			TraceSession session				= null;

			WaitCursor							= true;

			try
			{
				// The connection is created first, so if this throws, no tab is added.
				recentConnection				= _conMan.Create(profile.ConnectionSettings);

				listFilter						= new Filter(profile.FilterSettings);
				// The list view receives the controller so that it can call back into it.
				ctrlListView					= new CtrlListView(profile, this);

				tabPage							= new TabPage();
				tabPage.Title					= profile.ProfileName; 
				tabPage.Control					= ctrlListView;
        
				// The page returned by Add is the one kept and selected.
				tabPage							= _mainForm.TabControl.TabPages.Add(tabPage);
				_mainForm.TabControl.SelectedTab = tabPage;
				_mainForm.TabControl.Refresh();
				// Pending window messages are pumped so the new tab is drawn before the possibly
				// long refill below.
				Application.DoEvents();

				// The session must be in the collection before RefillMessages runs, because that
				// call finds it through the selected tab's list view.
				session							= new TraceSession(recentConnection, store, 
					listFilter, ctrlListView, profile, traceFileName); 

				_traceSessions.Add(session);

				// These three subscriptions are undone one for one in CloseTrace.
				recentConnection.ConnectionStatusChanged += new ConnectionStatusChangedEventHandler(recentConnection_ConnectionStatusChanged);
				store.MessageStoreCleared			     += new EventHandler(ctrlListView.MessageStoreCleared);
				store.MessageCountChanged			     += new MessageCountChangedEventHandler(ctrlListView.MessageStoreCountChanged);

				// Routing is set up before the count event is raised, so the list view shows the
				// store's current count from the start.
				session.ImplementRouting();
				store.OnMessageCountChanged();				

				// Only traces opened with content (emptyTrace false) refill the list from the
				// store.
				if(emptyTrace == false)
					RefillMessages();

				if (profile.AutoScroll == true)
					session.SessionListView.EnsureLastMessageVisible();

				// The connection starts last, after the view is fully built.
				if(runTrace == true)
					recentConnection.Connect();

			}
			catch(ConnectionException e)
			{
				string errorHeading;
				string errorDetail;

				errorHeading = Resource.GetString("MSG_Error_Connection_Heading");
				errorDetail	 = Resource.FormatString("MSG_Error_Connection_Detail", 
					profile.ConnectionSettings.Host, 
					profile.ConnectionSettings.Port);

				ShowCustomMessageBox(errorHeading, errorDetail, e.ToString(), DialogButtons.OK, DialogIcon.Warning);
			}
			catch(Exception e)
			{
				string errorHeading;
				string errorDetail;

				errorHeading = Resource.GetString("MSG_Error_Abnormal_Heading");
				errorDetail	 = Resource.GetString("MSG_Error_Abnormal_Detail");

				ShowCustomMessageBox(errorHeading, errorDetail, e.ToString(), DialogButtons.OK, DialogIcon.Error);
			}
			finally
			{
				WaitCursor		= false;
				UpdateState();
			}			

			return session;
		}

		#endregion
	
		#region public bool SaveTrace(bool)...

		public bool SaveTrace(bool showFileDialog)
		{
			TraceSession session = SelectedTraceSession;
			if(session == null)
				return false;

			// A null file name returns false without showing a dialog.
			if(session.SessionFileName == null)
				return false;

			// The dialog appears when requested or when the current file does not exist yet, as
			// with a new session's empty name.
			if(showFileDialog == true || File.Exists(session.SessionFileName) == false)
			{
				SaveFileDialog dlgSave   = new SaveFileDialog();

				dlgSave.Filter			 = Resource.GetString("AT_File_Open_Filter");
				dlgSave.RestoreDirectory = true;

				if(dlgSave.ShowDialog() == DialogResult.OK)
				{
					return SaveTrace(dlgSave.FileName);	
				}
				else
					return false;
			}

			// Saves silently over the existing file.
			return SaveTrace(session.SessionFileName);
		}

		#endregion
	
		#region public bool SaveTrace(string)...

		public bool SaveTrace(string fileName)
		{
			TraceSession session = SelectedTraceSession;
			if(session == null)
				return false;

			if(session.SessionProfile != null && session.SessionStore != null)
			{
				WaitCursor		 = true;

				try
				{
					// Profile and store are written together into one trace file.
					FileContainerTrace doc = new FileContainerTrace(session.SessionProfile, session.SessionStore);
					doc.SaveToFile(fileName);

					TraceProfile profile        = session.SessionProfile;
					// The flags are cleared and the file name stored only after a successful
					// write, so a failed save still triggers the close prompt.
					profile.ColumnSettings.Dirty = false;
					profile.ConnectionSettings.Dirty = false;
					profile.FilterSettings.Dirty = false;
					profile.MessageStoreSettings.Dirty = false;
					session.SessionStore.Dirty	 = false;
					session.SessionFileName		 = fileName;

					return true;
				}
				catch (Exception e)
				{
					string errorDetail  = Resource.GetString("MSG_Error_SaveTrace_Detail");
					string errorHeading = Resource.GetString("MSG_Error_SaveTrace_Heading");
					ShowCustomMessageBox(errorHeading, errorDetail, e.ToString(), DialogButtons.OK, DialogIcon.Error);
				}
				finally
				{
					WaitCursor	= false;
				}
			}

			// Reached when the profile or store is missing, or after a reported error.
			return false;
		}

		#endregion

		#region public bool SaveTemplate()...

		public bool SaveTemplate()
		{
			SaveFileDialog dlgSave   = new SaveFileDialog();

			dlgSave.Filter			 = Resource.GetString("AT_Template_Save_Filter");
			// Opens in the template folder each time rather than the last folder used.
			dlgSave.RestoreDirectory = false;
			dlgSave.InitialDirectory = TemplateFileDirectory;

			if(dlgSave.ShowDialog() == DialogResult.OK)
			{
				// The session is checked only after the user picks a file; with no tab the choice
				// is dropped and false returned.
				TraceSession session = SelectedTraceSession;
				if(session == null)
					return false;

				// The template should not be dirty...
				if(session.SessionProfile != null)
				{
					TraceProfile profile         = session.SessionProfile;
					// The flags are cleared on the live session profile, so afterwards the close
					// prompt counts only store changes. Exceptions from SaveToFile below are not
					// caught here and reach the caller.
					profile.ColumnSettings.Dirty		= false;
					profile.ConnectionSettings.Dirty	= false;
					profile.FilterSettings.Dirty		= false;
					profile.MessageStoreSettings.Dirty  = false;

					WaitCursor = true;

					FileContainerTemplate file = new FileContainerTemplate(session.SessionProfile);
					file.SaveToFile(dlgSave.FileName);

					WaitCursor = false;

					return true;
				}
			}

			return false;
		}

		#endregion

		#region public void OpenFile()...

		public void OpenFile()
		{
			OpenFileDialog dlgOpen = new OpenFileDialog();

			dlgOpen.Filter			= Resource.GetString("AT_File_Open_Filter");
			dlgOpen.RestoreDirectory = true;

			// A cancelled dialog does nothing.
			if(dlgOpen.ShowDialog() == DialogResult.OK)
				OpenFile(dlgOpen.FileName);		
		}

		#endregion

		#region public void OpenFile(string fileName)...

		public void OpenFile(string fileName)
		{
			// Names without a dot or ending in a dot, such as "name.", fall through silently.
			int lastDot = fileName.LastIndexOf(".");

			if(lastDot > -1 && lastDot < fileName.Length - 1)
			{
				string extension = fileName.Substring(lastDot + 1);
				// Extensions are compared case-insensitively against three resource values, and
				// each match dispatches to its own loader.
				if(extension.ToLower() == Resource.GetString("AT_Trace_File_Extension").ToLower())
				{
					OpenTrace(fileName);
					return;
				}
				else if(extension.ToLower() == Resource.GetString("AT_Template_File_Extension").ToLower())
				{
					OpenTemplate(fileName);
					return;
				}
				else if(extension.ToLower() == Resource.GetString("AT_RawMessage_File_Extension").ToLower())
				{
					OpenRawMessages(fileName);
					return;
				}
				else
				{
					string errorDetail;
					string errorHeading;

					errorDetail  = Resource.GetString("MSG_Error_OpenFileExtension_Detail");
					errorHeading = Resource.GetString("MSG_Error_OpenFileExtension_Heading");

					// Unknown extensions get a plain MessageBox rather than the custom dialog.
					MessageBox.Show(errorDetail, errorHeading, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
		}

		#endregion

		#region public bool OpenTrace(string)...

		public bool OpenTrace(string fileName)
		{
			try
			{
				WaitCursor = true;

				// A null container is turned into an exception so that it produces the same error
				// dialog as a read failure.
				FileContainerTrace container = FileContainerTrace.FromFile(fileName);

				if(container != null)
				{
					// The loaded store is refilled into the list and not connected. NewTrace
					// reports its own errors, so OpenTrace still returns true in that case.
					NewTrace(container.Profile, container.Store, fileName, false, false);
					UpdateState();
				}
				else
					throw new Exception();
			}
			catch(Exception e)
			{
				// The cursor is reset both here and in finally.
				WaitCursor = false;

				string errorDetail  = Resource.GetString("MSG_Error_OpenTrace_Detail");
				string errorHeading = Resource.GetString("MSG_Error_OpenTrace_Heading");

				ShowCustomMessageBox(errorHeading, errorDetail, e.ToString(), DialogButtons.OK, DialogIcon.Error);
				return false;
			}
			finally
			{
				WaitCursor = false;
			}
			return true;
		}

		#endregion

		#region public bool OpenRawMessages(string)...

		public bool OpenRawMessages(string fileName)
		{
			/// Prepare the trace profile...
			string errorMessage					= null;

			// The profile name is a fixed string with the current number appended; for example,
			// number 3 is used and then the counter advances to 4 and is saved at once.
			TraceProfile profile				    = (TraceProfile) DefaultProfile.Clone();
			profile.ProfileName						= "AT_Session_Raw_Title" + RecentSettings.RecentSequentialNumber;
			RecentSettings.RecentSequentialNumber  += 1;
			RecentSettings.Save();
			 
			// Creates an empty, unconnected session without the properties dialog, using the
			// default store settings.
			TraceSession session					= NewTrace(profile, false);

			UpdateState();

			try
			{
				// Cleared here so that a cancel left over from an earlier operation does not stop
				// this one.
				_cancelOperation			    = false;

				WaitCursor					    = true;
				// The cancel button shows, commands are disabled and the list is hidden while the
				// worker fills the store. The callback undoes all three.
				_mainForm.ShowStatusBarCancelButton();
				_mainForm.DisableAllFunctions();
				session.SessionListView.HideListView();

				// Place call into new thread...
				ProcessRawMessagesDelegate processRawMessagesDelegate = new ProcessRawMessagesDelegate(ProcessRawMessages);
				// ProcessRawMessages runs on a thread-pool thread. Its ref values come back only
				// through EndInvoke in the callback, so returning true below means only that the
				// work started.
				processRawMessagesDelegate.BeginInvoke(ref fileName, ref session, ref errorMessage, new AsyncCallback(ProcessRawMessagesCallBack), null);
			}
			catch(Exception e)
			{
				WaitCursor		  = false;

				string errorDetail  = Resource.GetString("MSG_Error_OpenTrace_Detail");
				string errorHeading = Resource.GetString("MSG_Error_OpenTrace_Heading");
				ShowCustomMessageBox(errorHeading, errorDetail, e.ToString(), DialogButtons.OK, DialogIcon.Error);
				return false;
			}

			return true;
		}

		#endregion

		#region private bool ProcessRawMessages(ref string fileName, ref TraceSession session, ref string errorMessage)...

		/// <summary>
		/// Starts the async processing of raw messages.
		/// </summary>
		private bool ProcessRawMessages(ref string fileName, ref TraceSession session, ref string errorMessage)
		{
			bool successful				  = true;

			FileStream fStream			  = null;
			
			XmlValidatingReader vReader	  = null;

			try
			{
				// The file is opened read-only and closed in finally whatever happens.
				fStream								  = File.Open(fileName, FileMode.Open, FileAccess.Read);

				// Parsing in Element fragment mode accepts a sequence of top-level elements. With
				// no resolver, no external resources are fetched, and there is no validation.
				vReader								  = new XmlValidatingReader(fStream, XmlNodeType.Element, null);
				vReader.XmlResolver					  = null;
				vReader.ValidationType				  = ValidationType.None;
				vReader.EntityHandling				  = EntityHandling.ExpandEntities;

				int messageCount					  = 0;
				string statusString					  = Resource.GetString("SB_Refilling_File");
				// The loop depends on ReadXml moving the reader forward, and it stops at end of
				// file or on a cancel.
				while(!vReader.EOF && _cancelOperation == false)
				{
					try
					{
						TraceMessage message		  = new TraceMessage();
						message.ReadXml(vReader);

						// Messages are added to the store from this worker thread.
						session.SessionStore.Add(message);
						messageCount++;

						_mainForm.UpdateStatusBarText(string.Format(statusString, messageCount, fileName));
					}
					catch (XmlException xmlException)
					{
						// The first malformed element stops reading. Messages already added stay
						// in the store, and the error text names the file.
						successful					  = false;
						errorMessage				  = Resource.FormatString("MSG_Failure_Load_RawMessage_SpecificError", fileName, xmlException.Message);

						break;
					}
				}

				// Runs after a parse error too, so the messages read before it are listed; the
				// refill itself runs on this worker thread.
				if(_cancelOperation == false)
					RefillMessages(session, false);
			}
			catch (ThreadAbortException)
			{
				// OperationHalted...
				successful						  = false;
				errorMessage					  = Resource.GetString("MSG_Failure_Load_RawMessage_OperationHalted");
			}
			catch (ThreadInterruptedException)
			{
				// ThreadInterruptedException...
				successful						  = false;
				errorMessage					  = Resource.GetString("MSG_Failure_Load_RawMessage_ThreadInterruption");
			}
			catch (Exception e)
			{
				successful						  = false;
				errorMessage					  = Resource.FormatString("MSG_Failure_Load_RawMessage_AbnormalError", e.Message);
			}
			finally
			{
				// The reader is closed before the stream it reads from.
				if(vReader != null)
				{
					vReader.Close();
					vReader								  = null;
				}
				if(fStream != null)
				{
					fStream.Close();
					fStream								  = null;
				}
			}

			return successful;
		}
		#endregion

		#region private void ProcessRawMessagesCallBack(IAsyncResult ar)...

		/// <summary>
		/// Process results of sending messages...
		/// </summary>
		[OneWay]
		private void ProcessRawMessagesCallBack(IAsyncResult ar)
		{
			TraceSession session							  = null;
			string traceFileName							  = null;
			string errorMessage								  = null;

			// The delegate is recovered from the AsyncResult so that EndInvoke can return the
			// result and the ref values.
			ProcessRawMessagesDelegate caller       = (ProcessRawMessagesDelegate) ((AsyncResult) ar).AsyncDelegate;
			
			// The callback runs on the worker's thread, not the UI thread, so every UI call from
			// here on goes through a method of the main form or list view that hands it to the UI
			// thread.
			if(caller.EndInvoke(ref traceFileName, ref session, ref errorMessage, ar) == false)
				ShowCustomMessageBox(Resource.GetString("DIALOG_Warning"), errorMessage, DialogButtons.OK, DialogIcon.Error);

			// This cleanup runs whether the worker succeeded or not.
			WaitCursor										  = false;
			_mainForm.EnableAllFunctions();
			_mainForm.HideStatusBarCancelButton();

			// The session comes back through EndInvoke's ref parameter and is the same one passed
			// to BeginInvoke.
			session.SessionListView.ShowListView();
			_mainForm.UpdateStatusBarText("");

			// Reset so that the next long operation starts uncancelled.
			_cancelOperation			= false;
		}

		#endregion

		#region public bool OpenTemplate(string)...

		public bool OpenTemplate(string fileName)
		{
			try
			{
				WaitCursor = true;
				// A null container is turned into an exception so that it shows the template error
				// dialog.
				FileContainerTemplate container = FileContainerTemplate.FromFile(fileName);

				if(container != null)
				{
					// The template's profile goes through the properties dialog. Cancelling there
					// yields no session, but OpenTemplate still returns true.
					NewTrace(container.Profile, true);
					UpdateState();
				}
				else
					throw new Exception();
			}
			catch(Exception e)
			{
				string errorDetail  = Resource.GetString("MSG_Error_OpenTemplate_Detail");
				string errorHeading = Resource.GetString("MSG_Error_OpenTemplate_Heading");

				ShowCustomMessageBox(errorHeading, errorDetail, e.ToString(), DialogButtons.OK, DialogIcon.Error);
				return false;
			}
			finally
			{
				WaitCursor = false;
			}
			return true;
		}

		#endregion

		#region public bool CloseAllTraces()...

		public bool CloseAllTraces()
		{
			bool noToAll						  = false;
			bool dontSaveAny				  	  = false;

			do
			{
				// Each pass closes the selected tab, and the tab control moves the selection to a
				// remaining page.
				TabPage tabPage					 = _mainForm.TabControl.SelectedTab;
				if(tabPage != null)
				{
					/// Return Yes/No for no to all...
					if(CloseTrace(tabPage, true, dontSaveAny, out noToAll) == false)
						return false;
				
					// After the first prompt, the "no to all" choice suppresses every later prompt.
					dontSaveAny				  = noToAll;
				}

			} while(_mainForm.TabControl.TabPages.Count > 0);

			// Reached only once every tab has closed.
			return true;
		}

		#endregion

		#region public bool CloseTrace()...

		public bool CloseTrace()
		{
			TabPage tabPage	   = _mainForm.TabControl.SelectedTab;
			bool noToAll	   = false;

			if(tabPage != null)
			{
				// No No-to-all button is offered, and the out value is discarded.
				return CloseTrace(tabPage, false, false, out noToAll);
			}
			return false;
		}

		#endregion

		#region public bool CloseTrace(TabPage tabPage, bool showNoToAllButton, bool skipSaving, out bool dontSaveAny)...

		/// <summary>
		/// Closes the tab page with save prompt if necessary.
		/// </summary>
		/// <param name="tabPage">Specified tabpage to close.</param>
		/// <param name="showNoToAllButton">Allows the prompt dialog to contain a no to all button.</param>
		/// <param name="skipSaving">Used after the first occurrence of a save prompt is Yes/No to all...</param>
		/// <returns>True if tabPage closed; false otherwise.</returns>
		public bool CloseTrace(TabPage tabPage, bool showNoToAllButton, bool skipSaving, out bool dontSaveAny)
		{
			// The session is found through the tab's list view.
			TraceSession session		  = GetTraceSession(tabPage);

			dontSaveAny					  = skipSaving;

			TraceProfile profile		  = session.SessionProfile;
			// Any dirty profile section or a dirty store counts as unsaved work.
			bool changes				  = (profile.ColumnSettings.Dirty || 
											 profile.ConnectionSettings.Dirty ||
											 profile.FilterSettings.Dirty || 
											 profile.MessageStoreSettings.Dirty ||
											 session.SessionStore.Dirty);


			// With skipSaving set, the tab closes without any prompt and unsaved work is dropped.
			if(changes == true && skipSaving == false)
			{
				DialogButtons buttons		  = DialogButtons.YesNoCancel;
				if(showNoToAllButton == true)
					buttons					  = DialogButtons.YesNoCancelNoAll;

				FrmMessage promptSave         = new FrmMessage();
				promptSave.Title		      = Resource.GetString("DIALOG_Warning");
				promptSave.Message		      = Resource.GetString("MSG_SaveBeforeCloseTrace");
				promptSave.DialogButtons      = buttons;
				promptSave.DialogIcon	      = DialogIcon.Warning;
				promptSave.EnableDetail		  = false;

				DialogResult resultSave       = promptSave.ShowDialog(_mainForm);
				// NoToAll is read whatever button was pressed; CloseAllTraces uses it to skip
				// later prompts.
				dontSaveAny				      = promptSave.NoToAll;

				if(resultSave == DialogResult.Yes)
				{
					// SaveTrace works on the selected tab; both callers pass the selected tab
					// here. A failed or cancelled save aborts the close. No proceeds without
					// saving.
					if(SaveTrace(false) == false)
						return false;
				}
				else if(resultSave == DialogResult.Cancel)
					return false;
			}
			// At this point we must wait around until the thread has finished...
			WaitCursor = true;
			TraceSvrCon recentConnection		= session.SessionConnection;

			if(recentConnection != null)
				recentConnection.Disconnect();

			// Fresh delegates remove the earlier subscriptions, because delegates compare equal by
			// target and method.
			session.SessionStore.MessageCountChanged -= new MessageCountChangedEventHandler(session.SessionListView.MessageStoreCountChanged);
			session.SessionStore.MessageStoreCleared -= new EventHandler(session.SessionListView.MessageStoreCleared);

			session.SessionConnection.ConnectionStatusChanged -= new ConnectionStatusChangedEventHandler(recentConnection_ConnectionStatusChanged);

			// Routing is set to Disabled and applied before the session is dropped.
			session.SessionProfile.Routing		 = MessageRouting.Disabled;
			session.ImplementRouting();

			_traceSessions.Remove(session);

			// The control is detached first, so GetTraceSession on this page now returns null.
			tabPage.Control						 = null;
			_mainForm.TabControl.TabPages.Remove(tabPage);
			_mainForm.TabControl.Refresh();
			Application.DoEvents();

			// Store and connection are returned to their managers by ID.
			if(session.SessionStore != null)
				_storeMan.Remove(session.SessionStore.StoreID);

			_conMan.Remove(recentConnection.ConID);
			recentConnection				= null;

			// The status is refreshed for whatever tab is now selected.
			UpdateState();
			WaitCursor						= false;

			return true;
		}

		#endregion

		#region SetAutoScroll(bool autoScroll)...

		public void SetAutoScroll(bool autoScroll)
		{
			TraceSession session = SelectedTraceSession;

			if(session != null)
			{
				// Turning auto-scroll on or off also scrolls to the last message once.
				session.SessionProfile.AutoScroll = autoScroll;
				session.SessionListView.EnsureLastMessageVisible();
				return;
			}
		}

		#endregion

		#region FindNext()...

		public void FindNext()
		{
			// Creating the content also shows the floating find window; the search options are
			// then read from the find form.
			if(_dockContentFind == null)
				CreateFindContent();

			FrmFind findDlg   = _dockContentFind.Control as FrmFind;
			
			// Searches downward; FindPrev passes true instead.
			FindText(findDlg.SearchText, findDlg.MatchCase, findDlg.MatchWholeWord, false);
		}

		#endregion

		#region FindPrev()...

		public void FindPrev()
		{
			if(_dockContentFind == null)
				CreateFindContent();

			FrmFind findDlg   = _dockContentFind.Control as FrmFind;

			FindText(findDlg.SearchText, findDlg.MatchCase, findDlg.MatchWholeWord, true);
		}

		#endregion

		#region public void FindText(string, bool, bool, bool)...

		public void FindText(string text, bool matchCase, bool wholeWord, bool searchUp)
		{
			TraceSession session				= SelectedTraceSession;
			if(session != null)
			{
				CtrlListView listView			= session.SessionListView;
				if(listView != null)
					if(listView.FindText(text, matchCase, wholeWord, searchUp) == false)
					{
						string messageTitle     = Resource.GetString("DIALOG_Notice");
						string messageDetail	= Resource.GetString("MSG_EndOf_Search");
						ShowCustomMessageBox(messageTitle, messageDetail, DialogButtons.OK, DialogIcon.Info);
					}
			}
		}

		#endregion

		#region CopyToClipboard()...

		public void CopyToClipboard()
		{
			TraceSession session				= SelectedTraceSession;
			if(session != null)
			{
				CtrlListView listView			= session.SessionListView;
				// The list view wins when it has focus; the details are copied only when the list
				// view lacks focus. A selected session is needed even to copy details.
				CtrlDetails detailsView		    = (CtrlDetails) _dockContentDetail.Control;

				if(listView != null)
				{
					if(listView.IsFocused)
					{
						listView.CopyToClipboard();
						return;
					}
					else if(detailsView != null && detailsView.IsFocused)
					{
						detailsView.CopyToClipboard();
						return;
					}
				}
			}
		}

		#endregion

		#region public DialogResult ShowCustomMessageBox(string title, string message, DialogButtons buttons, DialogIcon icon)...

		public DialogResult ShowCustomMessageBox(string title, string message, DialogButtons buttons, DialogIcon icon)
		{
			// No detail text is passed, so the dialog gets a null detail.
			return ShowCustomMessageBox(title, message, null, buttons, icon);
		}

		#endregion

		#region public DialogResult ShowCustomMessageBox(string title, string message, string detail, DialogButtons buttons, DialogIcon icon)
		public DialogResult ShowCustomMessageBox(string title, string message, string detail, DialogButtons buttons, DialogIcon icon)
		{
			// Every dialog raised by this class goes through the main form's method.
			return _mainForm.ShowCustomMessageBox(title, message, detail, buttons, icon);
		}

		#endregion

		#region public void DoApplicationInitialization(bool showSplash)...

		public void DoApplicationInitialization(bool showSplash)
		{
			FrmSplash frmSplash = null;

			// The splash is optional, and every status update below checks for it.
			if(showSplash == true)
			{
				frmSplash		  = new FrmSplash(this); 
				frmSplash.Show();
			}
			
			// Lets the splash paint before the blocking work starts.
			Application.DoEvents();
			string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AT_RemotingConfig_File");
			
			if(showSplash == true)
				frmSplash.Status  = string.Format(Resource.GetString("SPLASH_Loading_Settings"), fileName);
			// Remoting is configured from a fixed file name in the application base directory,
			// with ensureSecurity set to false.
			RemotingConfiguration.Configure(fileName, false);

			if(showSplash == true)
				frmSplash.Status  = Resource.GetString("SPLASH_Loading_Profile1");

			string profilePath	  = TemplateFileDirectory;
			// A failure to create the folder is ignored; LoadDefaultProfile then tries to write
			// into it.
			if(Directory.Exists(profilePath) == false)
			{
				try
				{
					Directory.CreateDirectory(profilePath);
				}
				catch{}
			}

			if(showSplash == true)
				frmSplash.Status  = Resource.GetString("SPLASH_Loading_Profile");

			// An ArgumentException from LoadDefaultProfile is not caught here and ends
			// initialization.
			_defaultProfile		  = LoadDefaultProfile();

			if(showSplash == true)
				frmSplash.Status  = Resource.GetString("SPLASH_Preparing_First");

			try
			{
				// Unreadable settings are replaced by a fresh instance.
				_recentSettings	   = RecentSettings.Load();
			}
			catch
			{
				_recentSettings	 = new RecentSettings();
			}

			if(_recentSettings != null)
			{
				// The raw-message counter restarts at 1 on every start and is saved immediately.
				_recentSettings.RecentSequentialNumber = 1;
				_recentSettings.Save();
			}

			if(showSplash == true)
				frmSplash.Status  = Resource.GetString("SPLASH_Preparing_Second");

			// Creates the detail view, which ShowMessageDetails and ShowDetailView need.
			InitializeComponents();

			if(showSplash == true)
				frmSplash.Status  = Resource.GetString("SPLASH_Preparing_Completion");
			
			// Pauses 700 ms with the splash still showing.
			Thread.Sleep(700);

			if(showSplash == true)
				frmSplash.Close();

			// The final status refresh runs once initialization is complete.
			UpdateState();
		}
		#endregion

		#region public TraceMessage GetTraceMessage(Guid messageID)...

		public TraceMessage GetTraceMessage(Guid messageID)
		{
			TraceSession session = SelectedTraceSession;
			if(session != null)
			{
				MessageStore store = session.SessionStore;
				// Returns null when no tab or store exists, or when the stored object is not a
				// TraceMessage.
				if(store != null)
					return store[messageID] as TraceMessage;
			}

			return null;
		}

		#endregion

		#region public TraceSession GetTraceSession(TabPage tabPage)

		/// <summary>
		/// Gets the trace session associated with the specified tab.
		/// </summary>
		/// <param name="tabPage">Tab to reference.</param>
		/// <returns>TraceSession object</returns>
		public TraceSession GetTraceSession(TabPage tabPage)
		{
			// Pages detached by CloseTrace have no control and map to no session.
			if(tabPage.Control == null)
				return null;

			// The cast relies on every tab hosting a CtrlListView, as NewTrace sets up.
			CtrlListView listView  = (CtrlListView) tabPage.Control;
			return _traceSessions.GetTraceSession(listView);
		}

		#endregion
		
		#region public string[] GetRecentTemplateFiles()...

		/// <summary>
		/// Gets the recent template files from the template side folder if exists...
		/// </summary>
		/// <returns>String of files path.</returns>
		public string[] GetRecentTemplateFiles()
		{
			string path = TemplateFileDirectory;

			// Only files with the template extension in the template folder are listed.
			if(Directory.Exists(path))
                return Directory.GetFiles(path, "*." + Resource.GetString("AT_Template_File_Extension"));

			// An absent folder yields an empty array, not null.
			return new string[0];
		}

		#endregion

		#region public TraceProfile LoadDefaultProfile()...

		public TraceProfile LoadDefaultProfile()
		{
			TraceProfile defaultProfile;

			// The template file name comes from the DefaultTraceTemplate app setting.
			string path					= Path.Combine(TemplateFileDirectory, ConfigurationManager.AppSettings["DefaultTraceTemplate"]);
			// A readable existing template wins; a null result falls through and the file is
			// rebuilt and overwritten.
			if(File.Exists(path))
			{
				FileContainerTemplate file = FileContainerTemplate.FromFile(path);
				if(file != null)
					return file.Profile;
			}
			
			// The built profile is written out so that the next start loads it from disk.
			defaultProfile		       = BuildNewProfile();

			try
			{
				FileContainerTemplate file = new FileContainerTemplate(defaultProfile);
				file.SaveToFile(path);	
			}
			catch
			{
				// Any write failure is replaced by an ArgumentException, and the original
				// exception is not kept.
				throw new System.ArgumentException("Cannot create new default template.", "Trace Profile");
			}

			return defaultProfile;
		}

		#endregion
		
		#region public TraceProfile BuildNewProfile()...

		public TraceProfile BuildNewProfile()
		{
			TraceProfile profile = new TraceProfile();
			// These are the connection defaults used when no default template exists.
			profile.ConnectionSettings.Host				  =	"localhost";
			profile.ConnectionSettings.Port				  =	"8090";

			// Populate selected columns....
			profile.ColumnSettings.SelectedColumns.Add(Resource.GetString("DG_LV_Header_Message_ID"), TraceMessageItemType.Id, 100);
			profile.ColumnSettings.SelectedColumns.Add(Resource.GetString("DG_LV_Header_Level"), TraceMessageItemType.Level, 100);
			profile.ColumnSettings.SelectedColumns.Add(Resource.GetString("DG_LV_Header_Category"), TraceMessageItemType.Category, 200);
			profile.ColumnSettings.SelectedColumns.Add(Resource.GetString("DG_LV_Header_Time_Received"), TraceMessageItemType.TimeReceived, 100);
			profile.ColumnSettings.SelectedColumns.Add(Resource.GetString("DG_LV_Header_Thread_ID"), TraceMessageItemType.ThreadId, 100);
			profile.ColumnSettings.SelectedColumns.Add(Resource.GetString("DG_LV_Header_Priority"), TraceMessageItemType.Priority, 50);
			profile.ColumnSettings.SelectedColumns.Add(Resource.GetString("DG_LV_Header_Message"), TraceMessageItemType.Body, 100);

			// Populate available columns...
			profile.ColumnSettings.AvailableColumns.Add(Resource.GetString("DG_LV_Header_Title"), TraceMessageItemType.Title, 100);
			profile.ColumnSettings.AvailableColumns.Add(Resource.GetString("DG_LV_Header_Time_Logged"), TraceMessageItemType.TimeStamp, 100);
			profile.ColumnSettings.AvailableColumns.Add(Resource.GetString("DG_LV_Header_Machine_Name"), TraceMessageItemType.MachineName, 100);
			profile.ColumnSettings.AvailableColumns.Add(Resource.GetString("DG_LV_Header_Application_Domain"), TraceMessageItemType.AppDomainName, 100);
			profile.ColumnSettings.AvailableColumns.Add(Resource.GetString("DG_LV_Header_Process_ID"), TraceMessageItemType.ProcessId, 100);

			// Roll-over starts disabled, with a limit of 1000 preset for when it is turned on.
			profile.MessageStoreSettings.RollOverEnabled		= false;
			profile.MessageStoreSettings.RollOverLimit		= 1000;
			profile.FilterSettings.FilterRules.FillStandardRules();
			// New profiles default to HardFiltered routing.
			profile.Routing				= MessageRouting.HardFiltered;

			return profile;
		}

		#endregion

		#region private void InitializeComponents()...

		private void InitializeComponents()
		{
			// Create and Customize the detail view...
			_ctrlDetailView = new CtrlDetails();

			// Create the find text view...
			_frmFind				 = new FrmFind(this);

			// Create the detail content...
			_dockContentDetail       = new Content(_mainForm.DockingManager);

			// Create the detail content...
			_dockContentDetail       = new Content(_mainForm.DockingManager);

			// The detail control is placed inside the docking content.
			_dockContentDetail.Control   = _ctrlDetailView;

			_dockContentDetail.Title     = Resource.GetString("WC_Message_Detail");
			_dockContentDetail.FullTitle = Resource.GetString("WC_Message_Details_Formatted");
			_dockContentDetail.FloatingSize = _frmFind.Size;
			_dockContentDetail.Icon      = Resource.GetIcon("MI_DETAIL");

			_mainForm.DockingManager.Contents.Add(_dockContentDetail);
			// Added docked at the bottom and then hidden, so ShowDetailView only has to reveal it.
			_mainForm.DockingManager.AddContentWithState(_dockContentDetail, State.DockBottom);
			_mainForm.DockingManager.HideContent(_dockContentDetail);
		}

		#endregion

		#region private void CreateFindContent()...

		private void CreateFindContent()
		{
			// Create the find content...
			_dockContentFind         = new Content(_mainForm.DockingManager);

			// Reuses the find form built in InitializeComponents, so that method must have run.
			_dockContentFind.Control   = _frmFind;

			_dockContentFind.Title     = Resource.GetString("WC_Find_Text");
			_dockContentFind.FullTitle = Resource.GetString("WC_Find_Text");
			_dockContentFind.FloatingSize = _frmFind.Size;
			_dockContentFind.Icon      = Resource.GetIcon("MI_TOOL_FIND_TEXT");

			_mainForm.DockingManager.Contents.Add(_dockContentFind);
			// Adding the content in the Floating state makes it visible immediately.
			_mainForm.DockingManager.AddContentWithState(_dockContentFind, State.Floating);
		}

		#endregion

		#region event-handler(s)...
		
		private void _conMan_ActiveConnectionsChanged(object sender, ActiveConnectionsChangedEventArgs e)
		{
			// When raised off the UI thread, the handler re-invokes itself synchronously on the
			// form's thread and returns, and the second pass sets the text.
			if(_mainForm.InvokeRequired)
			{
				_mainForm.Invoke(
					new ActiveConnectionsChangedEventHandler(this._conMan_ActiveConnectionsChanged), 
					new object[] { sender, e });		

				return;
			}

			// The count comes straight from the event arguments.
			_mainForm.StatusBarPanelConnections.Text =	Resource.FormatString("SB_Connection_Count", e.Count);
		}

		private void recentConnection_ConnectionStatusChanged(object sender, ConnectionStatusChangedEventArgs e)
		{
			// Senders that are not connections, or whose session has already closed, are ignored.
			if(sender == null)
				return;

			if(!(sender is TraceSvrCon))
				return;

			TraceSession session = _traceSessions.GetTraceSession((TraceSvrCon) sender);
			if(session == null)
				return;

			// UpdateState refreshes the main status only if this session is the visible one.
			UpdateState(session);
		}


		#endregion
		
		#region restart support...
		
		internal void Restart()
		{
			// Restarts only if every tab closed; a Cancel at any save prompt keeps the application
			// running.
			if(CloseAllTraces())
			{
				// Registered remoting channels are released, and then a 300 ms pause precedes the
				// restart.
				UnregisterChannels();

				Thread.Sleep(300);

				Application.Restart();
			}
		}

		#endregion
		
		#region internal void UnregisterChannels()...

		internal void UnregisterChannels()
		{
			// Unregister all the registered channels.
			IChannel[] registeredChannels = ChannelServices.RegisteredChannels;
			// Unregisters each channel from the array snapshot returned by RegisteredChannels.
			foreach (IChannel channel in registeredChannels)
				ChannelServices.UnregisterChannel(channel);
		}

		#endregion

		/// <summary>
		/// Matches ProcessRawMessages. Its ref parameters appear in both BeginInvoke and EndInvoke,
		/// so the values the worker writes are read back in the callback.
		/// </summary>
		private delegate bool ProcessRawMessagesDelegate(ref string fileName, ref TraceSession session, ref string errorMessage);
	}
}
