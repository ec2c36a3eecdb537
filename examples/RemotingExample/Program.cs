using System;
using System.IO;
using System.Security.Principal;
using System.Threading;
using Dormelia.Utilities.Runtime.Remoting;
using Dormelia.Utilities.Runtime.Remoting.Security;

namespace RemotingExample
{
	/// <summary>
	/// A service that wants its caller's principal: the principal sinks carry it along.
	/// </summary>
	[SecurityContext]
	public class OrderService : MarshalByRefObject
	{
		public string PlaceOrder(string item)
		{
			string caller = Thread.CurrentPrincipal.Identity.Name;
			Console.WriteLine("Order for {0} placed by {1} (clerk: {2})", item, caller, Thread.CurrentPrincipal.IsInRole("Clerk"));
			return caller;
		}
	}

	/// <summary>
	/// "RemotingExample.exe server" hosts the OrderService as configured in server.config;
	/// "RemotingExample.exe" calls it as configured in RemotingExample.exe.config.
	/// </summary>
	internal static class Program
	{
		private static void Main(string[] args)
		{
			if (args.Length > 0 && args[0] == "server")
			{
				RemotingHelper.Configure(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server.config"));
				Console.WriteLine(RemotingHelper.GetRemotingConfigXML());
				Console.WriteLine("OrderService is running (Ctrl+C ends it)");
				Thread.Sleep(Timeout.Infinite);
			}

			RemotingHelper.Configure();
			Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("alice"), new string[] { "Clerk" });
			OrderService service = (OrderService)RemotingFactory.GetObject(typeof(OrderService));
			Console.WriteLine("The service saw the caller as: " + service.PlaceOrder("paper"));
			RemotingHelper.UnregisterChannels();
		}
	}
}
