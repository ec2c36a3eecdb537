/*
 * Builds the server sink chain: each PrincipalServerSink wraps the sink made by the next provider.
 * Without a next provider it gets a null next sink, and its calls then end with empty responses.
 * It adds no channel data.
 */
using System.Collections;
using System.Runtime.Remoting.Channels;

namespace Dormelia.Utilities.Runtime.Remoting.Security
{
	public class PrincipalServerSinkProvider : IServerChannelSinkProvider
	{
		private IServerChannelSinkProvider next = null;

		public PrincipalServerSinkProvider()
		{
		}

		public PrincipalServerSinkProvider(
			IDictionary properties, 
			ICollection providerData)
		{
		}

		#region IServerChannelSinkProvider Members

		public void GetChannelData( IChannelDataStore channelData)
		{
		}


		public IServerChannelSink CreateSink(IChannelReceiver channel)
		{
			IServerChannelSink nextSink = null;
			if (next != null)
			{
				nextSink = next .CreateSink(channel);
			}
			return new PrincipalServerSink(nextSink);
		}


		public IServerChannelSinkProvider Next
		{
			get	{	return next;	}
			set	{	next = value;	}
		}

		#endregion


	}
}
