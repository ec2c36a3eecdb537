using System;
using System.Runtime.Remoting.Lifetime;
using Dormelia.Diagnostics;
using System.Configuration;

namespace Dormelia.Diagnostics
{
	public delegate void MessageReceivedHandler(object sender, TraceMessage traceMsg);
	internal delegate void SubsriptionDelegate(TraceHandler handler);
	internal delegate bool PingDelegate(TraceHandler handler);

	/// <summary>
	/// TraceEventSink implements a remotable class which allows .Net applications to subscribe
	/// to TraceSvr tracing messages. Applications receive the messages
	/// through a MessageReceivedHandler callback.
	/// </summary>
	public sealed partial class TraceEventSink : MarshalByRefObject
	{
		private ITraceSvr _traceSvr;
		private MessageReceivedHandler _callback;
		private TraceHandler _myTraceHandler;
		private const int ASYNC_CALL_TIMEOUT_DEFAULT = 3000;
		private int _asyncCallTimeout = ASYNC_CALL_TIMEOUT_DEFAULT;   // 3 sec
		private bool _connected = false;

		/// <summary>
		/// Default construction, should only be call only once
		/// per lifetime
		/// </summary>
		public TraceEventSink()
		{
			_myTraceHandler = new TraceHandler(MyTraceHandler);
			string ctVal = ConfigurationManager.AppSettings["Dormelia.Diagnostics.TraceEventSink.AsynCallTimeout"];
			// A missing setting keeps the default; a present value that fails to parse also falls
			// back to it.
			if (ctVal == null)
			{
				_asyncCallTimeout = ASYNC_CALL_TIMEOUT_DEFAULT;
			}
			else
			{
				try
				{
					_asyncCallTimeout = Int32.Parse(ctVal);
				}
				catch (Exception ex)
				{
					_asyncCallTimeout = ASYNC_CALL_TIMEOUT_DEFAULT;
				}
			}
		}

		~TraceEventSink()
		{
			// The finalizer tries to drop the subscription when the sink is collected.
			Unsubscribe();
		}

		// Forces this component to live forever
		public override Object InitializeLifetimeService()
		{
			// A null lease means remoting never reclaims this object while clients hold it.
			return null;
		}

		/// <summary>
		/// Connected to TraceSvr.
		/// </summary>
		public bool Connected
		{
			get
			{
				return IsConnectedToTraceSvr();
			}
		}

		/// <summary>
		/// Central trace Sink movement
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="evArgs"></param>
		public void MyTraceHandler(Object sender, TraceEventArgs evArgs)
		{
			try
			{
				if (!_connected)
				{
					// While not connected, incoming messages still drop the subscription, yet the
					// message itself is still passed on below.
					Unsubscribe();
				}

				if (_callback != null && evArgs != null)
				{
					// BeginInvoke queues the callback on a thread-pool thread and returns at once,
					// so a slow application callback never holds up the server's call into this
					// handler.
					_callback.BeginInvoke(this, evArgs.Message, null, null);
				}
			}
			catch (Exception ex)
			{
			}
		}
	}
}
