/*
 * Static helpers around .NET Remoting's process-wide setup: loading remoting settings from a
 * config file, removing the registered channels, and dumping the current registrations as XML.
 * Configure fills RemotingConfiguration and ChannelServices. GetRemotingConfigXML reads them back
 * from the same place, so its output shows whatever Configure or any other registration has set up
 * so far. UnregisterChannels undoes the channel part only, and the type registrations stay in
 * place.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Channels.Http;

namespace Dormelia.Utilities.Runtime.Remoting
{
	/// <summary>
	/// Summary description for RemotingHelper.
	/// </summary>
	public class RemotingHelper
	{


		/// <summary>
		/// Method Configure
		/// </summary>
		public static void Configure(string configFile)
		{
			// The false argument turns off ensureSecurity for the channels this file sets up.
			RemotingConfiguration.Configure(configFile, false);
	}


		/// <summary>
		/// Method Configure
		/// </summary>
		public static void Configure()
		{
			// Uses the app domain's own configuration file, so the remoting settings can sit
			// beside the application's other settings.
			RemotingConfiguration.Configure(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, false);
		}


		/// <summary>
		/// Method UnregisterChannels
		/// </summary>
		public static void UnregisterChannels()
		{
			// The channels are read into an array first, and then each one listed at that moment
			// is unregistered, client and server alike.
			IChannel[] external = ChannelServices.RegisteredChannels;

			foreach (IChannel c in external)
			{
				ChannelServices.UnregisterChannel(c);
			}
		}


		/// <summary>
		/// Method GetRemotingConfigXML
		/// </summary>
		public static string GetRemotingConfigXML()
		{
			// Any failure while building the XML returns this empty string instead of throwing.
			// Even with nothing registered, the root and section elements are still written, so an
			// empty string can only mean the dump failed.
			string blank = "";
			try
			{

				StringBuilder str = new StringBuilder(); 
				StringWriter stringWriter = new StringWriter(str);

				XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);
				xmlTextWriter.Formatting = Formatting.Indented;

				// The layout mirrors a remoting config section. The client element holds wellknown
				// entries (type, url) and activated entries. The service element holds wellknown
				// entries (type, objectUri, mode) and activated entries. Then channels lists each
				// channel by name with its URIs.
				xmlTextWriter.WriteStartElement("remotingConfig");

				//
				// write "client" tag
				//
				xmlTextWriter.WriteStartElement("client");

				//
				// write the individual client type entries
				//
				foreach (WellKnownClientTypeEntry wkc in RemotingConfiguration.GetRegisteredWellKnownClientTypes())
				{
					xmlTextWriter.WriteStartElement("wellknown");
					xmlTextWriter.WriteAttributeString("type", 
						string.Format("{0}, {1}",wkc.TypeName,wkc.AssemblyName));
					xmlTextWriter.WriteAttributeString("url", wkc.ObjectUrl);
					xmlTextWriter.WriteEndElement();
				}

				foreach (ActivatedClientTypeEntry ctentry in RemotingConfiguration.GetRegisteredActivatedClientTypes())
				{
					xmlTextWriter.WriteStartElement("activated");
					xmlTextWriter.WriteAttributeString("type", 
						string.Format("{0}, {1}",ctentry.TypeName,ctentry.AssemblyName));
					xmlTextWriter.WriteEndElement();
				}

				//
				//end -- client tag
				//
				xmlTextWriter.WriteEndElement();

				//
				// write "service" tag
				//
				xmlTextWriter.WriteStartElement("service");
				
				//
				// write the individual service type entries
				//
				foreach (WellKnownServiceTypeEntry sentry in RemotingConfiguration.GetRegisteredWellKnownServiceTypes())
				{
					xmlTextWriter.WriteStartElement("wellknown");
					xmlTextWriter.WriteAttributeString("type", 
						string.Format("{0}, {1}",sentry.TypeName,sentry.AssemblyName));
					xmlTextWriter.WriteAttributeString("objectUri", sentry.ObjectUri);
					xmlTextWriter.WriteAttributeString("mode", sentry.Mode.ToString());
					xmlTextWriter.WriteEndElement();
				}

				foreach (ActivatedServiceTypeEntry astentry in RemotingConfiguration.GetRegisteredActivatedServiceTypes())
				{
					xmlTextWriter.WriteStartElement("activated");
					xmlTextWriter.WriteAttributeString("type", 
						string.Format("{0}, {1}",astentry.TypeName,astentry.AssemblyName));
					xmlTextWriter.WriteEndElement();
				}

				//
				//end -- service tag
				//
				xmlTextWriter.WriteEndElement();


				//
				//channels
				//
				xmlTextWriter.WriteStartElement("channels");
				foreach(IChannel ch in ChannelServices.RegisteredChannels)
				{
					xmlTextWriter.WriteStartElement("channel");
					xmlTextWriter.WriteAttributeString("ref",ch.ChannelName);
					
					// Only TCP and HTTP channels get their URIs listed; any other kind of channel
					// gets an element with just its ref attribute.
					if( ch is TcpChannel)
					{
						TcpChannel channel = (TcpChannel)ch;
						if( channel.ChannelData is IChannelDataStore )
						{
							IChannelDataStore des = (IChannelDataStore)channel.ChannelData;
							foreach( string s in des.ChannelUris )
							{
								xmlTextWriter.WriteStartElement("uri");
								xmlTextWriter.WriteAttributeString("uri",s);
								xmlTextWriter.WriteEndElement();
							}
						}

					}
					if( ch is HttpChannel)
					{
						HttpChannel channel = (HttpChannel)ch;
						if( channel.ChannelData is IChannelDataStore )
						{
							IChannelDataStore des = (IChannelDataStore)channel.ChannelData;
							foreach( string s in des.ChannelUris )
							{
								xmlTextWriter.WriteStartElement("uri");
								xmlTextWriter.WriteAttributeString("uri",s);
								xmlTextWriter.WriteEndElement();
							}
						}

					}
					xmlTextWriter.WriteEndElement();
				}

				xmlTextWriter.WriteEndElement();

				// Closes the root element; the writers are closed before the builder is read so
				// that all buffered output has reached it.
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.Close();
				stringWriter.Close();

				return str.ToString();

			}
			catch (Exception)
			{
				blank = "";
			}

			return blank;
		}
		
	}
}
