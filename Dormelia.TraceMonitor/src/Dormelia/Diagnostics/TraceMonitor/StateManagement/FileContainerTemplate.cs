using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace Dormelia.Diagnostics.TraceMonitor.StateManagement
{
	/// <summary>
	/// A template file: one trace profile as XML.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class FileContainerTemplate
	{
		private TraceProfile _profile;

		public FileContainerTemplate()
		{
			LicenseManager.Validate(typeof(FileContainerTemplate));
		}

		public FileContainerTemplate(TraceProfile profile)
		{
			LicenseManager.Validate(typeof(FileContainerTemplate));
			_profile = profile;
		}

		public TraceProfile Profile
		{
			get { return _profile; }
			set { _profile = value; }
		}

		public void SaveToFile(string fileName)
		{
			Save(this, fileName);
		}

		public static FileContainerTemplate FromFile(string fileName)
		{
			return (FileContainerTemplate)Load(typeof(FileContainerTemplate), fileName);
		}

		/// <summary>
		/// Writes a container as XML; any failure becomes an XmlSerializationException.
		/// </summary>
		internal static void Save(object container, string fileName)
		{
			try
			{
				using (FileStream stream = File.Create(fileName))
					new XmlSerializer(container.GetType()).Serialize(stream, container);
			}
			catch (Exception e)
			{
				throw new XmlSerializationException(fileName, e);
			}
		}

		/// <summary>
		/// Reads a container from XML; any failure becomes an XmlDeserializationException.
		/// </summary>
		internal static object Load(Type type, string fileName)
		{
			try
			{
				using (FileStream stream = File.OpenRead(fileName))
					return new XmlSerializer(type).Deserialize(stream);
			}
			catch (Exception e)
			{
				throw new XmlDeserializationException(fileName, e);
			}
		}
	}
}
