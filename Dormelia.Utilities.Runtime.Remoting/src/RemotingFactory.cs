using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;

namespace Dormelia.Utilities.Runtime.Remoting
{
	public class RemotingFactory
	{

		private static bool _isInit = false;
		private static IDictionary _wellKnownTypes;

		/// <summary>Get a remote object</summary>
		/// <remarks>RemotingFactory object must be configured in config file</remarks>
		/// <param name="type">type of remote object to retrieve</param>
		/// <returns>The remote object</returns>
		public static object GetObject(Type type)
		{
			if( !_isInit ) InitTypeCache();
			WellKnownClientTypeEntry entry = (WellKnownClientTypeEntry)_wellKnownTypes[type];

			if( entry == null )
			{
				throw new RemotingException("Type " + type.Name + " not found!");
			}
			return Activator.GetObject(entry.ObjectType,entry.ObjectUrl);
		}

		/// <summary>Activate a remote object</summary>
		/// <remarks>RemotingFactory object must be configured in config file</remarks>
		/// <param name="type">typr of remote object to retrieve</param>
		public static object GetObject(Type type, object [] args)
		{
			if( !_isInit ) InitTypeCache();
			WellKnownClientTypeEntry entry = (WellKnownClientTypeEntry)_wellKnownTypes[type];

			if( entry == null )
			{
				throw new RemotingException("Type " + type.Name + " not found!");
			}

			return Activator.CreateInstance(entry.ObjectType, args, new object [] {new UrlAttribute(entry.ObjectUrl)});
		}


		public static void InitTypeCache()
		{
			// The cache is filled aside and published whole, so no caller sees it empty or half built.
			IDictionary wellKnownTypes = new System.Collections.Hashtable();

			foreach(WellKnownClientTypeEntry entry in RemotingConfiguration.GetRegisteredWellKnownClientTypes())
			{
				if( entry.ObjectType == null )
				{
					throw new RemotingException(string.Format("Configured type of objectUrl=[{0}] could not be found. Please check spelling", entry.ObjectUrl));
				}
				wellKnownTypes.Add(entry.ObjectType, entry);
			}
			_wellKnownTypes = wellKnownTypes;
			_isInit = true;
		}

	}
}
