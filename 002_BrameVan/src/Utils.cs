using System;
using System.IO;
using System.Xml.Serialization;

namespace BrameVan
{
	/// <summary>
	/// Utility methods
	/// </summary>
	internal static class Utils
	{
		/// <summary>
		/// Deserializes an object in memory from binary data
		/// </summary>
		/// <param name="objectType">Type of deserialized object</param>
		/// <param name="data">Input data</param>
		/// <returns>Returns object deserialized from data</returns>
		internal static object XmlDeserializeObjectFromBytes(Type objectType, byte[] data)
		{
			// Create memory stream
			MemoryStream ms = new MemoryStream(data, false);

			// The finally block releases the stream even when Deserialize throws on malformed XML.
			try
			{
				// Prepare deserializer
				XmlSerializer serializer = new XmlSerializer(objectType);

				// Return deserialized object
				return serializer.Deserialize(ms);
			}
			finally
			{
				// For a stream, Close and Dispose release the same resource, so calling both is
				// harmless.
				ms.Close();
				ms.Dispose();
			}
		}

		/// <summary>
		/// Serializes object into disk file
		/// </summary>
		/// <param name="obj">Object to serialize</param>
		/// <param name="fullFilePath">File name where data will be serialized</param>
		internal static void XmlSerializeObjectToFile(object obj, string fullFilePath)
		{
			// Open data file
			FileStream fs = new FileStream(fullFilePath, FileMode.Create);

			// FileMode.Create overwrites an existing file, so a failed Serialize leaves it empty
			// or partial.
			try
			{
				// Prepare serializer                                
				XmlSerializer serializer = new XmlSerializer(obj.GetType());
				// Retrieve Xml code 
				serializer.Serialize(fs, obj);
			}
			finally
			{
				// Close data file
				fs.Close();
				fs.Dispose();
			}
		}

		/// <summary>
		/// Deserializes an object from disk file
		/// </summary>
		/// <param name="objectType">Type of object to deserialize</param>
		/// <param name="fullFilePath">full file path of serialization data</param>
		/// <returns>Object deserialized from disk file</returns>
		internal static object XmlDeserializeObjectFromFile(Type objectType, string fullFilePath)
		{
			// Open data file
			FileStream fs = new FileStream(fullFilePath, FileMode.Open);

			// FileMode.Open throws when the file is missing. That happens before this try block,
			// when there is no stream yet to close.
			try
			{
				// Prepare serializer         
				XmlSerializer serializer = new XmlSerializer(objectType);
				// Deserialize object from disk file
				return serializer.Deserialize(fs);
			}
			finally
			{
				// Close data file
				fs.Close();
				fs.Dispose();
			}
		}

		/// <summary>
		/// Writes message to the specified file
		/// </summary>
		/// <param name="msg">Messafe</param>
		/// <param name="fullFilePath">Full file path</param>
		internal static void WriteFileErrorMsg(string msg, string fullFilePath)
		{
			// This overwrites any earlier content, so the file always holds a single message with
			// no newline or timestamp added.
			System.IO.File.WriteAllText(fullFilePath, msg);
		}
	}
}
