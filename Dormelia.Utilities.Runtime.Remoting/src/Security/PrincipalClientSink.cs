/*
 * A client channel sink that sits before the formatter and decides, for each outgoing message,
 * whether the current thread's principal goes with the call. If the target type carries
 * SecurityContextAttribute, it stores Thread.CurrentPrincipal in the message's logical call
 * context; otherwise it clears any principal stored there. The message then goes on to the next
 * message sink. The stream-level channel methods only throw, because they run after the formatter.
 */
using System;
using System.IO;
using System.Configuration;
using System.Diagnostics;
using System.Threading;
using System.Security.Principal;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;


namespace Dormelia.Utilities.Runtime.Remoting.Security
{
	public class PrincipalClientSink : BaseChannelObjectWithProperties, IMessageSink, IClientChannelSink
	{
		private IClientChannelSink _nextChannelSink;
		private IMessageSink _nextMsgSink;

		public PrincipalClientSink(object next) 
		{
			// The next sink is kept under both interfaces, but the message paths call only the
			// IMessageSink view, so the next sink must implement that.
			_nextMsgSink = next as IMessageSink;
			_nextChannelSink = next as IClientChannelSink;
		}
		#region IMessageSink Members

		public IMessageSink NextSink 
		{
			get { return _nextMsgSink; }
		}

		public IClientChannelSink NextChannelSink 
		{
			get { return _nextChannelSink; }
		}

		public IMessageCtrl AsyncProcessMessage( IMessage msg, IMessageSink replySink )
		{
			try
			{
				if( IsSecurityContextRequired(msg) )
				{
					AddPrincipalToCall(ref msg);
				}
				else
				{
					RemovePrinicpalFromCall(ref msg);
				}
			}
			catch(Exception ex)
			{
				// A failure while adding or removing the principal is only traced; the message is
				// still forwarded and may go out without the principal.
				Trace.WriteLine(string.Format("{0}:\n{1}", GetType().FullName, ex));
			}

			return _nextMsgSink.AsyncProcessMessage(msg,replySink);
		}

		public IMessage SyncProcessMessage( IMessage msg )
		{
			try
			{
				if( IsSecurityContextRequired(msg) )
				{
					AddPrincipalToCall(ref msg);
				}
				else
				{
					RemovePrinicpalFromCall(ref msg);
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(string.Format("{0}:\n{1}", GetType().FullName, ex));
			}

			return _nextMsgSink.SyncProcessMessage(msg);
		}
		#endregion

		private	bool IsSecurityContextRequired( IMessage msg )
		{
			// If the name cannot be resolved, Type.GetType returns null, the attribute lookup
			// throws, and the method answers false.
			string typeName = (string)msg.Properties["__TypeName"];
			 object [] arrCA = null;

			try
			{ 
				Type type = Type.GetType(typeName);
				// Inherit is true, so a class counts as marked when one of its base classes
				// carries the attribute.
				arrCA = type.GetCustomAttributes(typeof(SecurityContextAttribute), true);
				
			}
			catch(Exception ex)
			{
				Trace.WriteLine(string.Format("{0}:\n{1}", GetType().FullName, ex));
			} 

			if( arrCA == null )
			{
				return false;
			}
			else
			{
				return (arrCA.Length > 0);
			}

		}

		private void RemovePrinicpalFromCall(ref IMessage msg)
		{
			LogicalCallContext cc = (LogicalCallContext)msg.Properties["__CallContext"];
			// Any principal already in the slot is dropped, so calls to unmarked types do not send
			// a principal stored earlier.
			if( cc.GetData("Remoting.SecurityContext") != null )
			{
				cc.FreeNamedDataSlot("Remoting.SecurityContext");
				Trace.WriteLine(string.Format("removing principal from call for type {0} in appdomain {1}",
					msg.Properties["__TypeName"],AppDomain.CurrentDomain.FriendlyName));
			}

		}

		private void AddPrincipalToCall(ref IMessage msg)
		{
			LogicalCallContext cc = (LogicalCallContext)msg.Properties["__CallContext"];
			// A null Thread.CurrentPrincipal makes PrincipalStorage throw. The caller catches and
			// traces that, and the call goes out without a principal.
			PrincipalStorage ps = new PrincipalStorage(Thread.CurrentPrincipal);

			cc.SetData("Remoting.SecurityContext", ps);

			Trace.WriteLine(string.Format("adding principal to call for type {0} in appdomain {1}",
				msg.Properties["__TypeName"],AppDomain.CurrentDomain.FriendlyName));
		}

		#region IClientChannelSink Members

		/// <summary>
		/// These stream-level methods only run after the formatter. Reaching one means the sink is
		/// placed wrongly in the chain, so each throws a configuration error.
		/// </summary>
		public void AsyncProcessRequest(
			IClientChannelSinkStack sinkStack, IMessage msg, 
			ITransportHeaders headers, Stream stream)
		{
			throw new ConfigurationErrorsException("This sink must come before the formatter");
		}


		public void AsyncProcessResponse(
			IClientResponseChannelSinkStack sinkStack, 
			object state, 
			ITransportHeaders headers, 
			Stream stream)
		{
			throw new ConfigurationErrorsException("This sink must come before the formatter ");
		}

		public Stream GetRequestStream(IMessage msg, 
			ITransportHeaders headers)
		{
			throw new ConfigurationErrorsException("This sink must come before the formatter ");
		}

		public void ProcessMessage(IMessage msg, 
			ITransportHeaders requestHeaders, 
			Stream requestStream, 
			out ITransportHeaders responseHeaders, 
			out Stream responseStream)
		{
			throw new ConfigurationErrorsException("This sink must come before the formatter ");
		}
		#endregion
	}
}
