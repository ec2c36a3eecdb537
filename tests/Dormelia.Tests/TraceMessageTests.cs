/*
 * Tests how TraceMessage is serialized and copied. It covers XML through the message's own
 * ToXmlString and ReadXml, XML through XmlSerializer (including a message nested in another type),
 * clear-text output, a binary round trip and Clone. AssertSameMessage compares the clear text and
 * adds separate checks on ID, timestamp and version.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;
using Dormelia.Diagnostics;
using Xunit;
using TraceLevel = Dormelia.Diagnostics.TraceLevel;

namespace Dormelia.Tests
{
	/// <summary>
	/// Holds a message under an element name of its own, as a caller's serialized type does.
	/// </summary>
	public class Envelope
	{
		public TraceMessage Message;
		public string After;
	}

	public class TraceMessageTests
	{
		private static void AssertSameMessage(TraceMessage expected, TraceMessage actual)
		{
			Assert.Equal(expected.ToClearTextString(), actual.ToClearTextString());
			Assert.Equal(expected.MessageID, actual.MessageID);
			Assert.Equal(expected.TimeStamp, actual.TimeStamp);
			Assert.Equal(expected.Version, actual.Version);
		}

		[Fact]
		public void Xml_RoundTripsThroughReadXmlAndXmlSerializer()
		{
			// The body contains XML markup characters, to check that escaping survives the round
			// trip.
			TraceMessage msg = Helpers.Message("a <b> & c", TraceLevel.Warning);

			// ReadXml fills an existing, empty instance.
			TraceMessage read = new TraceMessage();
			using (XmlReader reader = XmlReader.Create(new StringReader(msg.ToXmlString())))
				read.ReadXml(reader);
			AssertSameMessage(msg, read);

			XmlSerializer serializer = new XmlSerializer(typeof(TraceMessage));
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, msg);
			AssertSameMessage(msg, (TraceMessage)serializer.Deserialize(new StringReader(writer.ToString())));

			// A message without additional information is written with an empty list.
			msg.AdditionalInformation = null;
			Assert.Contains("<AdditionalInformation />", msg.ToXmlString());
		}

		[Fact]
		public void XmlSerializer_ReadsAMessageUnderAnotherNameOrEmpty_AndWhatFollowsIt()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(Envelope));
			StringWriter writer = new StringWriter();
			// The message is written under <Message> with a sibling after it, so reading must stop
			// at the message's end tag for After to come back.
			serializer.Serialize(writer, new Envelope { Message = Helpers.Message("inside"), After = "tail" });
			Envelope read = (Envelope)serializer.Deserialize(new StringReader(writer.ToString()));
			Assert.Equal(new[] { "inside", "tail" }, new[] { read.Message.Body, read.After });

			// An empty <Message /> element must not consume the <After> element that follows it.
			read = (Envelope)serializer.Deserialize(new StringReader("<Envelope><Message /><After>tail</After></Envelope>"));
			Assert.Equal("tail", read.After);
		}

		[Fact]
		public void ReadXml_SkipsUnknownElementsAndKeepsDefaultsForMissingOnes()
		{
			// Body is found even inside the unknown Extra element, and the lowercase "error" still
			// maps to Error. Category is absent, so it keeps its empty default.
			TraceMessage read = new TraceMessage();
			using (XmlReader reader = XmlReader.Create(new StringReader(
				"<TraceMessage><Extra><Body>inner</Body></Extra><Level>error</Level><AdditionalInformation /></TraceMessage>")))
				read.ReadXml(reader);

			Assert.Equal("inner", read.Body);
			Assert.Equal(TraceLevel.Error, read.Level);
			Assert.Equal("", read.Category);
			Assert.Empty(read.AdditionalInformation);
		}

		[Fact]
		public void ClearText_ListsFieldsAndAdditionalInformation()
		{
			TraceMessage msg = Helpers.Message("hello", TraceLevel.Error);
			string text = msg.ToClearTextString();

			// The ID is upper-case and the fields appear in a fixed order. Additional information
			// is written as "key: value; " pairs, including a trailing separator.
			Assert.StartsWith("ID: '" + msg.MessageID.ToString().ToUpper() + "', Level: 'Error', Body: 'hello', Category: 'Orders', Type Name: 'Shop.Cart'", text);
			Assert.EndsWith("Additional Information: 'user: alice; order: 42; '", text);
		}

		[Fact]
		public void BinarySerialization_RoundTrips()
		{
			TraceMessage msg = Helpers.Message("binary", TraceLevel.Verbose);
			BinaryFormatter formatter = new BinaryFormatter();
			MemoryStream stream = new MemoryStream();
			formatter.Serialize(stream, msg);
			// Rewinds the stream so that Deserialize reads from the start.
			stream.Position = 0;

			AssertSameMessage(msg, (TraceMessage)formatter.Deserialize(stream));
		}

		[Fact]
		public void Clone_CopiesValuesButNotTheAdditionalInformationCollection()
		{
			TraceMessage msg = Helpers.Message("original");
			TraceMessage copy = (TraceMessage)msg.Clone();
			// Changing the copy leaves the original's "alice", so Clone gives the copy a
			// collection of its own.
			copy.AdditionalInformation["user"] = "bob";

			Assert.Equal(msg.MessageID, copy.MessageID);
			Assert.Equal("original", copy.Body);
			Assert.Equal("alice", msg.AdditionalInformation["user"]);
		}
	}
}
