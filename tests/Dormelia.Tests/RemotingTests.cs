/*
 * Tests the remoting helpers end to end over a loopback TCP channel. The fixture writes remoting
 * config files, configures the service side in a second AppDomain and the client side in this one,
 * and puts a principal sink provider on both ends. Tests get proxies through RemotingFactory, call
 * them under a temporary principal set by CallAs, and read back the configuration XML that
 * RemotingHelper reports. xUnit builds the fixture once and shares it across the class, so every
 * test uses the same registered channels. For that reason, a test that removes channels must
 * register them again before it ends.
 */
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Security.Principal;
using System.Threading;
using Dormelia.Utilities.Runtime.Remoting;
using Dormelia.Utilities.Runtime.Remoting.Security;
using Xunit;

namespace Dormelia.Tests
{
	/// <summary>
	/// A service that wants the caller's principal.
	/// </summary>
	[SecurityContext]
	public class SecuredService : MarshalByRefObject
	{
		/// <summary>
		/// With [SecurityContext], the tests expect this to report the principal set on the client
		/// thread.
		/// </summary>
		public string WhoAmI() { return Thread.CurrentPrincipal.Identity.Name; }
	}

	/// <summary>
	/// A service that does not ask for the caller's principal.
	/// </summary>
	public class PlainService : MarshalByRefObject
	{
		/// <summary>
		/// Same body as SecuredService; only the missing attribute differs, so the tests can
		/// compare the two.
		/// </summary>
		public string WhoAmI() { return Thread.CurrentPrincipal.Identity.Name; }
	}

	/// <summary>
	/// A client-activated service, created with constructor arguments.
	/// </summary>
	public class GreetingService : MarshalByRefObject
	{
		private readonly string _greeting;
		/// <summary>
		/// The argument comes from the client's activation request, as the object array passed to
		/// RemotingFactory.GetObject.
		/// </summary>
		public GreetingService(string greeting) { _greeting = greeting; }
		public string Greet(string name) { return _greeting + ", " + name; }
	}

	/// <summary>
	/// Configures the service side in an AppDomain of its own, as a server program would.
	/// </summary>
	public class ServiceDomain : MarshalByRefObject
	{
		/// <summary>
		/// Runs inside the second domain, so the server channel and service registrations live
		/// there and each call crosses a real TCP hop.
		/// </summary>
		public void Configure(string file) { RemotingHelper.Configure(file); }
	}

	/// <summary>
	/// Configures the service (in a second AppDomain) and the client (in this one) once, through
	/// RemotingHelper, each with its principal sink.
	/// </summary>
	public class RemotingFixture
	{
		/// <summary>
		/// Shared by the server channel, the client URLs and the XML assertion in the first test.
		/// </summary>
		public readonly int Port = Helpers.FreePort();
		public readonly string ClientChannelFile;

		/// <summary>
		/// Wraps an application fragment in a full remoting configuration document and returns the
		/// path of the file it wrote.
		/// </summary>
		private static string Config(string application)
		{
			string file = Path.Combine(Helpers.NewFolder(), "remoting.config");
			File.WriteAllText(file, "<configuration><system.runtime.remoting><application>" + application + "</application></system.runtime.remoting></configuration>");
			return file;
		}

		/// <summary>
		/// The client file passes 0 here; the service passes the fixture's port.
		/// </summary>
		private static string Channel(int port, string providers)
		{
			return "<channels><channel ref='tcp' name='remoting-tests' port='" + port + "' bindTo='127.0.0.1' machineName='127.0.0.1'>" + providers + "</channel></channels>";
		}

		public RemotingFixture()
		{
			// {0} becomes Server or Client, naming the two provider types.
			const string sinks = "Dormelia.Utilities.Runtime.Remoting.Security.Principal{0}SinkProvider, Dormelia.Utilities.Runtime.Remoting";
			string url = "tcp://127.0.0.1:" + Port;
			// The principal sink comes after the formatter on the server and before it on the
			// client, so on both ends it handles messages rather than serialized bytes.
			string service = Config("<service>" +
				"<wellknown mode='Singleton' type='Dormelia.Tests.SecuredService, Dormelia.Tests' objectUri='Secured.rem' />" +
				"<wellknown mode='Singleton' type='Dormelia.Tests.PlainService, Dormelia.Tests' objectUri='Plain.rem' />" +
				"<activated type='Dormelia.Tests.GreetingService, Dormelia.Tests' /></service>" +
				Channel(Port, "<serverProviders><formatter ref='binary' typeFilterLevel='Full' /><provider type='" + string.Format(sinks, "Server") + "' /></serverProviders>"));
			// GreetingService's entry carries only the base URL, with no object URI.
			string client = Config("<client>" +
				"<wellknown type='Dormelia.Tests.SecuredService, Dormelia.Tests' url='" + url + "/Secured.rem' />" +
				"<wellknown type='Dormelia.Tests.PlainService, Dormelia.Tests' url='" + url + "/Plain.rem' />" +
				"<wellknown type='Dormelia.Tests.GreetingService, Dormelia.Tests' url='" + url + "' /></client>");
			// Kept in a field so the channel test can register the client channel again after
			// removing every channel.
			ClientChannelFile = Config(Channel(0, "<clientProviders><provider type='" + string.Format(sinks, "Client") + "' /><formatter ref='binary' /></clientProviders>"));

			// The new domain reuses this domain's setup information so it can load the test
			// assembly.
			AppDomain domain = AppDomain.CreateDomain("remoting-service", null, AppDomain.CurrentDomain.SetupInformation);
			((ServiceDomain)domain.CreateInstanceAndUnwrap(typeof(ServiceDomain).Assembly.FullName, typeof(ServiceDomain).FullName)).Configure(service);
			// Type registrations and the client channel come from two separate files and two
			// separate calls.
			RemotingHelper.Configure(client);
			RemotingHelper.Configure(ClientChannelFile);
		}
	}

	public class RemotingTests : IClassFixture<RemotingFixture>
	{
		private readonly RemotingFixture _fixture;

		public RemotingTests(RemotingFixture fixture) { _fixture = fixture; }

		/// <summary>
		/// The finally block restores the earlier principal even if the call throws, so later tests
		/// on this thread keep it.
		/// </summary>
		private static string CallAs(string user, Func<string> call)
		{
			IPrincipal before = Thread.CurrentPrincipal;
			Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(user), new string[0]);
			try { return call(); }
			finally { Thread.CurrentPrincipal = before; }
		}

		[Fact]
		public void Factory_ReachesConfiguredServicesAndCallersPrincipalArrives()
		{
			SecuredService secured = (SecuredService)RemotingFactory.GetObject(typeof(SecuredService));
			// Shows that the factory returned a remote proxy rather than a local instance.
			Assert.True(RemotingServices.IsTransparentProxy(secured));
			Assert.Equal("alice", CallAs("alice", secured.WhoAmI));

			// The constructor receives "Hello", so Greet("bob") returns "Hello, bob".
			GreetingService greeting = (GreetingService)RemotingFactory.GetObject(typeof(GreetingService), new object[] { "Hello" });
			Assert.Equal("Hello, bob", greeting.Greet("bob"));

			string xml = RemotingHelper.GetRemotingConfigXML();
			Assert.Contains("url=\"tcp://127.0.0.1:" + _fixture.Port + "/Secured.rem\"", xml);
			Assert.Contains("<channel ref=\"remoting-tests\">", xml);
		}

		[Fact]
		public void PrincipalIsNotCarriedToServiceWithoutSecurityContext()
		{
			SecuredService secured = (SecuredService)RemotingFactory.GetObject(typeof(SecuredService));
			PlainService plain = (PlainService)RemotingFactory.GetObject(typeof(PlainService));
			// dave calls the secured service first, so if that principal lingered on the service
			// thread, the plain service would report dave.
			Assert.Equal("dave", CallAs("dave", secured.WhoAmI));
			// Nor does an earlier caller's principal stay on the service's thread.
			Assert.DoesNotContain(CallAs("carol", plain.WhoAmI), new[] { "carol", "dave" });
		}

		[Fact]
		public void Factory_RefusesUnconfiguredType()
		{
			// The message names the type by its short name.
			RemotingException ex = Assert.Throws<RemotingException>(() => RemotingFactory.GetObject(typeof(Uri)));
			Assert.Equal("Type Uri not found!", ex.Message);
			Assert.Throws<RemotingException>(() => RemotingFactory.GetObject(typeof(Uri), new object[0]));
		}

		[Fact]
		public void UnregisterChannels_RemovesEveryChannelUntilConfiguredAgain()
		{
			// This removes the client channel as well, which the fixture shares; the finally block
			// restores it.
			RemotingHelper.UnregisterChannels();
			try
			{
				Assert.Empty(ChannelServices.RegisteredChannels);
				Assert.DoesNotContain("<channel ", RemotingHelper.GetRemotingConfigXML());
			}
			finally
			{
				// Only the channel file is applied again, not the client type entries.
				RemotingHelper.Configure(_fixture.ClientChannelFile);
			}
			Assert.Contains("<channel ref=\"remoting-tests\">", RemotingHelper.GetRemotingConfigXML());
		}
	}
}
