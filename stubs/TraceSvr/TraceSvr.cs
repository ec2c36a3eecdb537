//***********************************************************************
// Stand-in for the maker's trace server (TraceSvr), which is not part of this source.
// It hosts an ITraceSvr over a TCP remoting channel on a loopback port and hands every
// published message to every subscribed handler. Start it with "mono TraceSvr.exe <port>",
// or from a test with TraceSvrHost.Start(port) and Stop().
//***********************************************************************

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;

namespace Dormelia.Diagnostics.TraceSvrStub
{
	/// <summary>
	/// The remoted trace server: keeps the subscribed handlers and calls each of them with every
	/// published message.
	/// </summary>
	public class TraceSvr : MarshalByRefObject, ITraceSvr
	{
		private readonly List<TraceHandler> _handlers = new List<TraceHandler>();

		/// <summary>
		/// The server object lives as long as it is hosted.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Hands the message to every subscribed handler; a handler that throws (its client is
		/// gone) is dropped.
		/// </summary>
		public void Publish(TraceMessage traceMsg)
		{
			TraceHandler[] handlers;
			lock (_handlers) handlers = _handlers.ToArray();
			TraceEventArgs args = new TraceEventArgs(traceMsg);
			foreach (TraceHandler handler in handlers)
			{
				try
				{
					handler(null, args);
				}
				catch (Exception)
				{
					lock (_handlers) _handlers.Remove(handler);
				}
			}
		}

		public void Subscribe(TraceHandler handler)
		{
			lock (_handlers)
			{
				if (!_handlers.Contains(handler))
					_handlers.Add(handler);
			}
		}

		public void Unsubscribe(TraceHandler handler)
		{
			lock (_handlers) _handlers.Remove(handler);
		}

		/// <summary>
		/// Answers whether the handler is subscribed.
		/// </summary>
		public bool Ping(TraceHandler handler)
		{
			lock (_handlers) return _handlers.Contains(handler);
		}
	}

	/// <summary>
	/// Hosts one TraceSvr at tcp://127.0.0.1:port/TraceSvr in the current AppDomain.
	/// </summary>
	public sealed class TraceSvrHost
	{
		/// <summary>
		/// The object URI the server is published under.
		/// </summary>
		public const string ObjectUri = "TraceSvr";

		private TcpChannel _channel;
		private TraceSvr _traceSvr;
		private int _port;

		private TraceSvrHost()
		{
		}

		/// <summary>
		/// The port the server listens on (the one chosen by the system when 0 was given).
		/// </summary>
		public int Port
		{
			get { return _port; }
		}

		/// <summary>
		/// The remoting url of the server.
		/// </summary>
		public string Url
		{
			get { return String.Format("tcp://127.0.0.1:{0}/{1}", _port, ObjectUri); }
		}

		/// <summary>
		/// Registers a TCP channel on the loopback port (0 picks a free one) with full type
		/// filtering, so subscribers can hand in callback delegates, and publishes a TraceSvr.
		/// </summary>
		public static TraceSvrHost Start(int port)
		{
			IDictionary props = new Hashtable();
			props["name"] = "TraceSvr:" + Guid.NewGuid().ToString("N");
			props["port"] = port;
			props["bindTo"] = "127.0.0.1";
			props["machineName"] = "127.0.0.1";
			BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
			serverProvider.TypeFilterLevel = TypeFilterLevel.Full;

			TraceSvrHost host = new TraceSvrHost();
			host._channel = new TcpChannel(props, new BinaryClientFormatterSinkProvider(), serverProvider);
			ChannelServices.RegisterChannel(host._channel, false);
			host._port = new Uri(((ChannelDataStore)host._channel.ChannelData).ChannelUris[0]).Port;
			host._traceSvr = new TraceSvr();
			RemotingServices.Marshal(host._traceSvr, ObjectUri, typeof(ITraceSvr));
			return host;
		}

		/// <summary>
		/// Withdraws the server and closes its channel.
		/// </summary>
		public void Stop()
		{
			RemotingServices.Disconnect(_traceSvr);
			_channel.StopListening(null);
			ChannelServices.UnregisterChannel(_channel);
		}
	}

	internal static class Program
	{
		private static int Main(string[] args)
		{
			int port;
			if (args.Length != 1 || !Int32.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: mono TraceSvr.exe <port>");
				return 2;
			}
			TraceSvrHost host = TraceSvrHost.Start(port);
			Console.WriteLine("TraceSvr listening at " + host.Url + " (Ctrl+C ends it)");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
