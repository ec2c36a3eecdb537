/*
 * Builds client sinks by wrapping whatever sink the next provider creates in a
 * PrincipalClientSink. Next must be set before CreateSink is called. The constructor's
 * configuration arguments are ignored.
 */
using System.Collections;
using System.Runtime.Remoting.Channels;

namespace Dormelia.Utilities.Runtime.Remoting.Security
{
	public class PrincipalClientSinkProvider : IClientChannelSinkProvider
	{
		private IClientChannelSinkProvider nextProvider = null;

		public PrincipalClientSinkProvider()
		{
		}

		public PrincipalClientSinkProvider(
			IDictionary properties, 
			ICollection providerData)
		{
		}

		#region IClientChannelSinkProvider Members

		public IClientChannelSink CreateSink(IChannelSender channel, string url, 
													object remoteChannelData)
		{
			return new PrincipalClientSink(nextProvider.CreateSink(channel, url, 
																remoteChannelData));
		}

		public IClientChannelSinkProvider Next
		{
			get{return nextProvider;}
			set{nextProvider = value;}
		}

		#endregion

	}
}
