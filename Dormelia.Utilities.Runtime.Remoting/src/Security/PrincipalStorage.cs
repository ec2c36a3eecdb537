/*
 * Holds a non-null principal in a serializable object marked ILogicalThreadAffinative, so a
 * logical call context slot holding it travels with remoting calls.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Security.Principal;

namespace Dormelia.Utilities.Runtime.Remoting.Security
{
	[Serializable]//you CAN NOT register this one!
	public class PrincipalStorage : ILogicalThreadAffinative 
	{
		private IPrincipal _principal;

		public PrincipalStorage(IPrincipal principal)
		{
			if( principal == null )
				throw new ArgumentNullException("principal","The argument cannot be null.");
			_principal = principal;
		}

		public IPrincipal Principal
		{
			get { return _principal; }
		}

	}
}
