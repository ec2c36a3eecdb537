using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.Remoting;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Xml.Serialization;
using Dormelia.Diagnostics;
using Dormelia.Diagnostics.Publishers;

namespace Dormelia.Diagnostics
{
	/// <summary>
	/// Singleton class that manages the publisher threads.
	/// </summary>
	public class TraceManager
	{
		
		/// <summary>
		/// Created in the constructor but started only by StartWork; EndWork sets it to null.
		/// </summary>
		private Thread _filterThread;
		private TypeFilter _globalTypeFilter;
        private TraceManagementSection _traceSettings = null;

		private bool _isActive = false;		
		private bool _queueSizeLimitReached;

        
		

		// the filter threads inbox queue containing new trace messages
		private Queue<TraceMessage> _inBoxQueue = new Queue<TraceMessage>();
		// the publisher worker threads  dictionary: (workers-key /  worker instance)
		private Hashtable _publishWorkers = new Hashtable();
		// the filter threads event we wait for a not empty message queue
		private AutoResetEvent _dequeueEvent = new AutoResetEvent(false);  
		//The lock object for accessing the queues
		private object _queueSyncRoot = new Object();

        #region Constructor Implementation
        /// <summary>
        /// Public constructor for the TraceManager class
        /// </summary>
		public TraceManager(TraceManagementSection traceSettings)
		{
			_traceSettings = traceSettings;
			// The global filter is checked in Write, before a message reaches the inbox. Each
			// publisher's filter is applied later, on the filter thread.
			_globalTypeFilter = new TypeFilter(_traceSettings.Filters); 
			CreateFilterThread();
			InitializePublishWorkersFromSettings();
				
		}   
        #endregion

		
	    #region Create Filter Thread
        /// <summary>
        /// Method to create lter thread that receives the messages sent from the InternalWrite method.
        /// Sets the parameters for the filter thread.
        /// </summary>
		private void CreateFilterThread()
		{
			// Background, so a running filter thread does not keep the process alive at shutdown.
			_filterThread = new Thread(new ThreadStart(FilterThreadWorker));
			_filterThread.IsBackground = true;
			_filterThread.Priority = ThreadPriority.Normal;	
		}
        #endregion

		#region Properties
		
        /// <summary>
        /// Get the current active settings.
        /// </summary>
        public TraceManagementSection TraceSettings
        {
            get
            {
                return _traceSettings;
            }
            set
            {
                // Ignored while active; call EndWork first for new settings to take effect.
                UpdateSettigs(value);
            }
        }

        /// <summary>
        /// Gets the current status of the TraceManager.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
        }

		#endregion

		#region Public methods

		#region End Work
		/// <summary>
		/// If we are currently running in an active state this method stops and kills the filter threads so that no new messages
		/// can be published.
		/// If the manager is in inactive state the method does nothing.
		/// </summary>
		public void EndWork()
		{
            // only close the filter and publish worker threads if the trace management is in active state

            if (!_isActive) return;

			// stop and kill the filter thread
			if (_filterThread !=null)
			{
				// FilterThreadWorker catches ThreadAbortException and returns. The field is
				// cleared because a Thread cannot be started twice, so StartWork has to build a
				// new one.
				_filterThread.Abort();
				_filterThread = null;
			}

			// Stop and kill the publish worker threads
			if (_publishWorkers != null)
			{
				PublisherWorker currentPublishWorker;
				foreach (DictionaryEntry entry in _publishWorkers)
				{
					currentPublishWorker = entry.Value as PublisherWorker ;
					if (currentPublishWorker != null) 
						currentPublishWorker.StopProcessing();
				}
				// Workers come back only through InitializePublishWorkersFromSettings, which runs
				// from the constructor, the TraceSettings setter and a StartWork that finds none.
				_publishWorkers.Clear();
			}

			_isActive = false;
		}
		#endregion

		#region Initialize Publish Worker threads from Settings
        /// <summary>
        /// Sets up the publish worker threads based on the current settings for this trace manager.
        /// Creates all the publisher worker threads from the setings and adds them to the workers list. 
        /// </summary>
		private void InitializePublishWorkersFromSettings()
		{
			// create all the publisher worker threads from the setings and add them to the workers list	
			_publishWorkers.Clear();
			ITracePublisher theTracePublisher;
			PublisherWorker publisherWorker;
			foreach(PublisherSettings  settings in _traceSettings.Publishers)
			{	
				try
				{
					// A type that does not implement ITracePublisher gives null here. The worker
					// is still added, and its Run skips every message.
					theTracePublisher = Activate(settings.AssemblyName, settings.TypeName) as ITracePublisher;
					publisherWorker = new PublisherWorker(settings, theTracePublisher, _traceSettings.MaxQueueSize, _traceSettings.ResumeQueueSize);
					// Only the first worker for a key is kept.
					if (!_publishWorkers.Contains(settings.Key))
						_publishWorkers.Add(settings.Key, publisherWorker);
				}
				catch(Exception ex) 
				{
					// A publisher that fails to load or construct is logged and skipped; the
					// remaining publishers are still created.
					EventLog.WriteEntry(this.GetType().FullName, ex.ToString(), EventLogEntryType.Error);	
				}
    
			}
		}
		#endregion

		#region Update Settings
		/// <summary>
		/// Applies the new settings. If the manager is currently in active state the settings are not applied
		/// </summary>
		/// <param name="newTraceSettings"></param>
		private void UpdateSettigs(TraceManagementSection newTraceSettings)
		{
			if (_isActive) return;
			_traceSettings = newTraceSettings;

			// Reinitialize the publisher worker threads according to the settings
			InitializePublishWorkersFromSettings();
		}
		#endregion

		#region Start Work
        /// <summary>
        /// Puts the tracemanager into active state and starts filter and publisher threads.
        /// </summary>
		public void StartWork()
		{
			// Calling it again while active does nothing.
			if (_isActive) return;

			// Start publisher worker threads, made again from the settings after an EndWork
			if (_publishWorkers.Count == 0) InitializePublishWorkersFromSettings();
			PublisherWorker p; 
			foreach(DictionaryEntry entry in _publishWorkers)
			{
				p = entry.Value as PublisherWorker;
				if (p != null) p.StartProcessing();
			}
			// Start filter thread
			if (_filterThread == null) CreateFilterThread();
			_filterThread.Start();


			_isActive = true;
		}
		#endregion

		#region Destructor
		//Destructor
		~TraceManager()
		{
			EndWork();
		}
		#endregion

		#region Filter Thread Worker		
		/// <summary>
		/// Worker method of the filter thread running in background.
		/// This thread reads the incoming messages from the global inbox queue and checks thier type and level.
		/// If both pass the types filter configured for a certain publisher the messages is enqueued to the 
		/// publishers outbox queue for further publishing.
		/// </summary>
		public void FilterThreadWorker()
		{
			// Drains the inbox until it is empty, then blocks on the auto-reset event that Write
			// sets after each enqueue.
			try
			{
				while (true)
				{
					int queueCount = 0;
					lock (_queueSyncRoot) 
					{
						// Count is read under the lock because Write enqueues from caller threads.
						queueCount = _inBoxQueue.Count;
					}
					while (queueCount > 0)
					{
						try
						{
							TraceMessage msg = null;
							// Only the dequeue holds the lock. Filtering runs outside it, so
							// callers of Write are not blocked by publisher checks.
							lock (_queueSyncRoot)  msg = _inBoxQueue.Dequeue();
							if (msg == null) continue;
							// Without settings or workers, dequeued messages are discarded.
							if (_traceSettings == null || _publishWorkers == null) continue;

							// check if the msg passes each filter
							foreach (PublisherSettings pubSettings in _traceSettings.Publishers)
							{
								
								// Publishers in Off mode or without a worker are skipped. One
								// message can be handed to several publishers.
								if (pubSettings != null && pubSettings.Mode != PublisherMode.Off && _publishWorkers.Contains(pubSettings.Key))	
								{
								
									PublisherWorker p = _publishWorkers[pubSettings.Key] as PublisherWorker;
									
									// pass the message to the apropriate publisher worker thread ...
									if ( p != null) 
									{
										// The worker's own filter decides. Enqueue may still drop
										// the message if that worker's queue is full.
										if (p.IsValidToPublish(msg.TypeName, msg.Level))
											p.Enqueue(msg);
									}
								} 	
							}

						}
						catch (ThreadAbortException){ return; } //abort here...
						catch(Exception ex) { EventLog.WriteEntry(this.GetType().FullName, ex.ToString(), EventLogEntryType.Error); }
						finally
						{
							// Refreshed in finally so a failed message does not end the drain loop
							// early; it ends only once the inbox is empty.
							lock (_queueSyncRoot) 
							{
								queueCount = _inBoxQueue.Count;
							}
						}
						
					}
					// no new messages in inbox queue ? - wait for signal
					_dequeueEvent.WaitOne();
				}
			}
			catch (ThreadAbortException) { /* done here */}
	

		}
		#endregion
		
		#region Write Method
		/// <summary>
		/// Writes a trace message to the inbox queue for further processing.
		/// </summary>
		/// <param name="traceMsg"></param>
		public void Write(TraceMessage traceMsg)
		{
			// Enqueue new tracebody to the queue
			try
			{	

				// Write never throws to the caller; every failure below is swallowed.
				if (traceMsg == null) return;

				// First check: if settings aren't set throw message away
				if (_traceSettings == null) return;

				// If tracing hasn't been enabled - throw message away
				if (_traceSettings.Mode== TraceMode.Off) return;
                
				// Check if the entry passes the global filter ...
				if ( _globalTypeFilter != null && _globalTypeFilter.IsValidToPublish(traceMsg.TypeName, traceMsg.Level))
				{

					// Hysteresis. With the defaults 10000/6000, the inbox grows to at most 10001
					// messages. The next Write sees the count above 10000 and starts dropping.
					// Queueing resumes on the first Write that finds 6000 or fewer queued.
					lock (_queueSyncRoot) 
					{
						// check if size of inbox queue is growing too large?
						if (_inBoxQueue.Count <= _traceSettings.ResumeQueueSize && _queueSizeLimitReached)
						{
							_queueSizeLimitReached = false;
							// Event log failures are swallowed so they cannot stop the queue logic
							// while the lock is held.
							try 
							{
								EventLog.WriteEntry(this.GetType().FullName, 
									String.Format("Resume queue size limit {0} of TraceManager Inbox Queue reached. Resumed qeueing further trace messages!", _traceSettings.ResumeQueueSize), 
									EventLogEntryType.Information);	
							} catch (Exception) {}

						}

						if (_inBoxQueue.Count > _traceSettings.MaxQueueSize && !_queueSizeLimitReached)
						{
							_queueSizeLimitReached = true;
							try 
							{
								EventLog.WriteEntry(this.GetType().FullName, 
									String.Format("Queue size limit {0} of TraceManager Inbox Queue reached. Stopped qeueing further trace messages!", _traceSettings.MaxQueueSize), 
									EventLogEntryType.Error);	
							} catch (Exception) {}
						}

						// Every message arriving while the flag is set is discarded, including the
						// one that set it.
						if (_queueSizeLimitReached) return;

						// ok queue it is..
						_inBoxQueue.Enqueue(traceMsg);	
					}

					// signal the dequeue event - we have a new kid on the block!
					_dequeueEvent.Set();
				}

			}
			catch(Exception){}

		}
		
		#endregion


		#endregion		
		
		
		#region Private Methods

		/// <summary>
		/// Creates the publisher in the current AppDomain through its public parameterless
		/// constructor, with case-sensitive type lookup. It throws if the assembly or type cannot
		/// be found.
		/// </summary>
		private object Activate(string assembly, string typeName) 
		{ 
			return AppDomain.CurrentDomain.CreateInstanceAndUnwrap( 
				assembly, typeName, false, BindingFlags.Default, null, null, CultureInfo.InvariantCulture, null); 
		} 

		#endregion
	}
}
