using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using System.Threading;
using System.Security.Policy;
using System.Security.Permissions;
using System.Diagnostics;

namespace Dormelia.Diagnostics
{
    /// <summary>
	/// An instance of PublisherWorker represents a single publisher thread.
	/// </summary>
	class PublisherWorker
	{
		// Default constructor
		public PublisherWorker():this(new PublisherSettings(), null,10000,6000)
		{}

		/// <summary>
		/// One per publisher; it owns the outbox queue and the thread that drains it.
		/// </summary>
		private TypeFilter _typeFilter;
		// the publishers outbox queue
		private Queue<TraceMessage> _outBoxQueue;
		// reflection loaded interface instance
		private ITracePublisher _publisher;
		private PublisherSettings _publisherSettings;
		private Thread _workerThread;

		//The publishers outbox queue lock object
		private Object _queueSyncRoot = new Object();
		// the publisher workers queue event we wait for a not empty message queue
		private AutoResetEvent _dequeueEvent = new AutoResetEvent(false);

		//Minimum and Maximum Queue size.
		private int _maxQueueSize=10000;
		private int _resumeQueueSize=6000;
		NameValueCollection _pulisherAttributes;

		bool _queueSizeLimitReached;

		// public constructor
		public PublisherWorker( PublisherSettings PublisherSettings, ITracePublisher Publisher, int maxQueueSize, int resumeQueueSize)
		{
			_resumeQueueSize = resumeQueueSize;
			_maxQueueSize = maxQueueSize;

			_publisher = Publisher;
			_publisherSettings = PublisherSettings;

			_pulisherAttributes = new NameValueCollection();
			// PublisherSettings must not be null here. Attributes are copied once, so every
			// Publish call gets this same collection.
			foreach (PublisherAttribute a in _publisherSettings.Attributes)
			{
				_pulisherAttributes.Add(a.Name,a.Value);
			}

			_typeFilter = new TypeFilter(PublisherSettings.Filters); 
			_outBoxQueue = new Queue<TraceMessage>();
			// Created here, but runs only after StartProcessing.
			_workerThread = new Thread(new ThreadStart(Run)); 
			_workerThread.IsBackground = true;
			_workerThread.Priority = ThreadPriority.Normal;


			
		}
		// start the publishing thread
		public void StartProcessing()
		{
			// Start is skipped while the thread is already running; one that has ended, as after
			// StopProcessing, cannot start again, so a new one takes its place.
			if (!_workerThread.IsAlive && (_workerThread.ThreadState & System.Threading.ThreadState.Unstarted) == 0)
			{
				_workerThread = new Thread(new ThreadStart(Run));
				_workerThread.IsBackground = true;
			}
			if (!_workerThread.IsAlive) _workerThread.Start();
		}

		// stop the publishing thread
		public void StopProcessing()
		{
			if (_workerThread.IsAlive) _workerThread.Abort();
		}


		public PublisherSettings Settings
		{
			get
			{
				return _publisherSettings;
			}
			set
			{
				_publisherSettings = value;
			}
		}

		// Filter Methods for entries
		public bool IsValidToPublish(string typeName, TraceLevel level)
		{
			// Without a filter nothing is published.
			if (_typeFilter == null) return false;
			return _typeFilter.IsValidToPublish(typeName, level);
		}

		// enqueue a message in the publishers outbox queue for further publishing by the publisher thread...
		public void Enqueue(TraceMessage NewTraceMessage)
		{
			if (NewTraceMessage == null) return;
			

			// Same hysteresis as TraceManager.Write, per publisher. With 10000/6000, at most 10001
			// messages queue; dropping continues until the queue drains to 6000 or fewer.
			lock (_queueSyncRoot)
			{

				// check if size of inbox queue is growing too large?
				if (_outBoxQueue.Count <= _resumeQueueSize &&  _queueSizeLimitReached)
				{
					_queueSizeLimitReached = false;
					try 
					{

						EventLogHelper.WriteEntry(this.GetType().FullName, 
							String.Format("Resume queue size limit {0} of publisher {1} reached. Resumed qeueing further trace messages!", _resumeQueueSize, _publisherSettings.Key), 
							EventLogEntryType.Information);	
						
						
					} catch (Exception) {}

				}

				if (_outBoxQueue.Count > _maxQueueSize && !_queueSizeLimitReached)
				{
					_queueSizeLimitReached = true;
					try 
					{
						EventLogHelper.WriteEntry(this.GetType().FullName, 
							String.Format("Queue size limit {0} of publisher {1} reached. Stopped qeueing further trace messages!", _maxQueueSize,  _publisherSettings.Key), 
							EventLogEntryType.Error);	
					} 
					catch (Exception) {}
				}

				// The message that sets the flag is dropped too.
				if (_queueSizeLimitReached) return;
				

				// ok queue it is..
				_outBoxQueue.Enqueue(NewTraceMessage);	
			}
			// signal the dequeue event - we have a new kid on the block!
			_dequeueEvent.Set();

		}

		// the publisher threads actual work and live is defined here...
		private void Run()
		{

			try
			{
				while (true)
				{
					int queueCount=0;
					lock (_queueSyncRoot) 
					{
						queueCount = _outBoxQueue.Count;
					}
					while (queueCount > 0)
					{
						try
						{
							TraceMessage msg = null;
							// Only the dequeue holds the lock, so a slow publisher does not block
							// Enqueue on the filter thread.
							lock (_queueSyncRoot) msg = _outBoxQueue.Dequeue();
							// do the publishing here
							if (msg !=null && _publisher !=null) 
								_publisher.Publish(msg, _pulisherAttributes);
						}
						catch (System.Threading.ThreadAbortException) { return; }
						catch(Exception ex) 
						{
							// Logging failures are swallowed so the thread keeps publishing.
							try {EventLog.WriteEntry(this.GetType().FullName,ex.ToString(), EventLogEntryType.Error);	}
							catch(Exception) {}
						}
						finally
						{
							// Refreshed in finally so a failing publisher does not end the drain
							// loop while messages remain.
							lock (_queueSyncRoot) 
							{
								queueCount = _outBoxQueue.Count;
							}
						}
						
					}
					// no new messages in outbox queue ? - wait for signal
					_dequeueEvent.WaitOne();
				}
			}
			catch (System.Threading.ThreadAbortException) 
			{

				// done here..
			}
		}
	}
}
