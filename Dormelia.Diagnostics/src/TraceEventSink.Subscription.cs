using System;

namespace Dormelia.Diagnostics
{
	/// <summary>
	/// Subscription half of TraceEventSink: connects the sink's trace handler to a TraceSvr.
	/// </summary>
	public sealed partial class TraceEventSink
	{
		/// <summary>
		/// Subscribes the callback at the TraceSvr found at the given remoting url.
		/// </summary>
		public void Subscribe(MessageReceivedHandler callback, string url)
		{
			Unsubscribe();
			_callback = callback;
			_traceSvr = (ITraceSvr)Activator.GetObject(typeof(ITraceSvr), url);
			// Connected before the server knows the handler: MyTraceHandler drops the subscription
			// of a sink that is not connected, and a first message may come before EndInvoke returns.
			_connected = true;
			try
			{
				SubsriptionDelegate del = new SubsriptionDelegate(_traceSvr.Subscribe);
				IAsyncResult ar = del.BeginInvoke(_myTraceHandler, null, null);
				if (!ar.AsyncWaitHandle.WaitOne(_asyncCallTimeout, false))
					throw new TimeoutException("TraceSvr did not answer the subscription at " + url);
				del.EndInvoke(ar);
			}
			catch (Exception)
			{
				_connected = false;
				_traceSvr = null;
				throw;
			}
		}

		/// <summary>
		/// Drops the subscription at the TraceSvr, if any.
		/// </summary>
		public void Unsubscribe()
		{
			ITraceSvr traceSvr = _traceSvr;
			_traceSvr = null;
			_connected = false;
			if (traceSvr == null)
				return;
			try
			{
				SubsriptionDelegate del = new SubsriptionDelegate(traceSvr.Unsubscribe);
				IAsyncResult ar = del.BeginInvoke(_myTraceHandler, null, null);
				if (ar.AsyncWaitHandle.WaitOne(_asyncCallTimeout, false))
					del.EndInvoke(ar);
			}
			catch (Exception)
			{
				// the server is gone; there is nothing left to unsubscribe from
			}
		}

		/// <summary>
		/// Pings the TraceSvr; false when it is unreachable, does not answer in time or no
		/// longer knows this sink's handler.
		/// </summary>
		private bool IsConnectedToTraceSvr()
		{
			ITraceSvr traceSvr = _traceSvr;
			if (traceSvr == null || !_connected)
				return false;
			try
			{
				PingDelegate del = new PingDelegate(traceSvr.Ping);
				IAsyncResult ar = del.BeginInvoke(_myTraceHandler, null, null);
				if (!ar.AsyncWaitHandle.WaitOne(_asyncCallTimeout, false))
					return false;
				return del.EndInvoke(ar);
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
