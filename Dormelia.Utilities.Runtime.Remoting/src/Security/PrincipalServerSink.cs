/*
 * A server channel sink placed after the formatter that applies the caller's principal for the
 * length of one call. ProcessMessage first remembers the thread's principal. It then reads the
 * PrincipalStorage the client sink stored in the logical call context. If the target type carries
 * SecurityContextAttribute, that principal becomes Thread.CurrentPrincipal before the call goes to
 * the next sink. Afterwards the remembered principal is put back.
 */
using System;
using System.IO;
using System.Configuration;
using System.Threading;
using System.Diagnostics;
using System.Security.Principal;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Metadata;

namespace Dormelia.Utilities.Runtime.Remoting.Security
{
	public class PrincipalServerSink : BaseChannelObjectWithProperties, IServerChannelSink
	{
		private IServerChannelSink _nextChannelSink;

		public PrincipalServerSink(IServerChannelSink next)
		{
			this._nextChannelSink = next;
		}
		#region IServerChannelSink Members

		public IServerChannelSink NextChannelSink
		{
			get { return _nextChannelSink; }
			set { this._nextChannelSink = value; }
		}

		public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack,
			IMessage requestMsg,
			ITransportHeaders requestHeaders,
			Stream requestStream,
			out IMessage responseMsg,
			out ITransportHeaders responseHeaders,
			out Stream responseStream)
		{
			// With no next sink there is nothing to dispatch to, so the call ends here with null
			// response values.
			if( this._nextChannelSink == null )
			{
				responseMsg = null;
				responseHeaders = null;
				responseStream = null;
				return ServerProcessing.Complete;
			}

			// The caller's principal holds for this call only: the channel's thread gets its own back.
			IPrincipal previous = Thread.CurrentPrincipal;
			// This runs outside the try. A null message, meaning the sink sits before the
			// formatter, throws to the channel before the principal is changed.
			HandleSecurityContext(requestMsg);

			try
			{
				return _nextChannelSink.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestStream, out responseMsg, out responseHeaders, out responseStream);
			}
			finally
			{
				Thread.CurrentPrincipal = previous;
			}

		}

		public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack,
			object state,
			IMessage msg,
			ITransportHeaders headers,
			Stream stream)
		{
			HandleSecurityContext(msg);
		}

		
		public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack,
			object state,
			IMessage msg,
			ITransportHeaders headers)
		{
			return null;
		}

		private void HandleSecurityContext(IMessage requestMsg)
		{
			if( requestMsg == null )
			{
				throw new ConfigurationErrorsException("Check config File! The formater must come before this sink");
			}

			try
			{
				LogicalCallContext callContext = (LogicalCallContext)requestMsg.Properties["__CallContext"];
				if( callContext != null )
				{
					// A principal is applied only when the client sent one and the target type is
					// marked; otherwise the thread keeps the principal it already had.
					PrincipalStorage ps = callContext.GetData("Remoting.SecurityContext") as PrincipalStorage;
					if( ps != null )
					{
						if( IsSecurityContextRequired(requestMsg) )
						{
							if( Thread.CurrentPrincipal != ps.Principal )
							{
								Thread.CurrentPrincipal = ps.Principal;
								Debug.WriteLine(string.Format("Setting on Thread Id={0} Thread.CurrentPrincipal to {1}",
									Thread.CurrentThread.ManagedThreadId,
									ps.Principal.GetType().FullName));
							}
							else
							{
								Debug.WriteLine(string.Format("Thread Id={0} allready has a Thread.CurrentPrincipal {1}",
									Thread.CurrentThread.ManagedThreadId,
									ps.Principal.GetType().FullName));
							}
						}
					}
					// Whenever a call context is present, the slot is freed, whether or not the
					// principal was applied.
					callContext.FreeNamedDataSlot("Remoting.SecurityContext");

				}
			}
			catch(Exception ex)
			{
				//ignore errors from here, if it fails then the code shouldnt be running 
				//using security context in the first place which in most cases is returning the caller
				//in anotehr security context
				Trace.WriteLine(ex.ToString());
			}
		}

		private bool IsSecurityContextRequired(IMessage msg)
		{
			string typeName = (string)msg.Properties["__TypeName"];
			object [] arrCA = null;
			
			try
			{
				// This is the same check as on the client: a type name that cannot be resolved
				// makes the lookup throw, the error is traced, and the answer is false.
				Type type = Type.GetType(typeName);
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
		

		#endregion
	}
}
